/*
 * Loads a kitchen's shopping list over a cascaded hub whenever parameters are set, using optional
 * recipe or menu ids and an inventory flag, and derives sorted distinct ingredient categories.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace FoodApp.Frontend.Components;

public partial class ShoppingList : ComponentBase
{
    [CascadingParameter] Services.Hubs? hub { get; set; }
    [Inject] UserContext UserContext { get; set; }

    [Parameter] public int KitchenId { get; set; }
    [Parameter] public int? RecipeId { get; set; } = null;
    [Parameter] public int? MenuId { get; set; } = null;
    [Parameter] public bool TakeInventoryIntoAccount { get; set; } = true;

    private List<Ingredient> Ingredients { get; set; } = new ();
    private List<string> Categories => 
        Ingredients.Select(i => i.Category).Distinct().OrderBy(s => s).ToList();

    protected override async Task OnParametersSetAsync()
    {
        // If the hub is absent or its kitchen connection is down, no call is made and the
        // previously loaded Ingredients stay as they are.
        if (hub != null && hub.Kitchens.IsConnected == true)
            Ingredients = await hub.Kitchens.GetShoppingList(UserContext, KitchenId, RecipeId, MenuId, TakeInventoryIntoAccount);
    }
}

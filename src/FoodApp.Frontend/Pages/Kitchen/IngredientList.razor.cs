/*
 * Shows one kitchen's ingredient list: when parameters are set and a user is signed in, it loads
 * the kitchen through the cascaded hub and rebuilds the breadcrumb trail. OnIngredientSaved then
 * patches the in-memory ingredient list for each save result, or reloads the kitchen for imports,
 * and re-renders.
 */
using System.Net.Http.Json;
using FoodApp.Frontend.Components;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using FoodApp.Shared.Dto;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Microsoft.JSInterop;

namespace FoodApp.Frontend.Pages.Kitchen;
[Route("/Kitchen/{KitchenId:int}/Ingredients")]
public partial class IngredientList
{
    [Inject]
    private UserContext UserContext
    {
        get;
        set;
    }

    [Inject]
    private NavigationManager NavigationManager
    {
        get;
        set;
    }

    /// <summary>
    /// Supplied by an ancestor component rather than by dependency injection.
    /// </summary>
    [CascadingParameter]
    private Hubs Hubs
    {
        get;
        set;
    }

    [Inject]
    private IDialogService DialogService
    {
        get;
        set;
    }

    [Inject]
    private IJSRuntime JSRuntime
    {
        get;
        set;
    }

    [Parameter]
    public int KitchenId
    {
        get;
        set;
    }

    private FoodApp.Shared.Entities.Kitchen Kitchen
    {
        get;
        set;
    }

    /// <summary>
    /// Runs again whenever KitchenId changes. With no user, Kitchen is not loaded and keeps its
    /// previous value, which starts as null.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (UserContext.User != null)
        {
            // FirstOrDefault leaves Kitchen null when no kitchen with this id is returned for the
            // user.
            Kitchen = (await Hubs.Kitchens.GetKitchens(UserContext, this.KitchenId)).FirstOrDefault();
            RefreshBreadcrumb();
        }
    }

    private List<BreadcrumbItem> Breadcrumbs { get; set; } = new List<BreadcrumbItem>();

    /// <summary>
    /// Replaces the whole list with Home, Kitchen and Ingredients entries, with labels localised
    /// through Txt and icons given as SVG path markup.
    /// </summary>
    private void RefreshBreadcrumb()
    {
        this.Breadcrumbs = new List<BreadcrumbItem>
        {
            new BreadcrumbItem(
                "Home".Txt(UserContext),
                "/",
                icon:
                "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>"
            ),
            new BreadcrumbItem(
                "Kitchen".Txt(UserContext),
                $"/Kitchen/{this.KitchenId}",
                icon:
                "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11 9H9V2H7v7H5V2H3v7c0 2.12 1.66 3.84 3.75 3.97V22h2.5v-9.03C11.34 12.84 13 11.12 13 9V2h-2v7zm5-3v8h2.5v8H21V2c-2.76 0-5 2.24-5 4z\"/>"
            ),
            new BreadcrumbItem(
                "Ingredients".Txt(UserContext),
                $"/Kitchen/{this.KitchenId}/Ingredients",
                icon:
                "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h2v-2H3v2zm0 4h2v-2H3v2zm0-8h2V7H3v2zm4 4h14v-2H7v2zm0 4h14v-2H7v2zM7 7v2h14V7H7z\"/>"
            )
        };
    }
    
    private async Task OnIngredientSaved(Ingredient updatedIngredient, OperationType operationType)
    {
        switch (operationType)
        {
            case OperationType.Create:    
                var names = Kitchen.Ingredients.Select(i => i.Name).ToList();
                names.Add(updatedIngredient.Name);

                // Finds the new item's alphabetical slot. For existing ["Apple","Salt"] plus
                // "Flour", the sorted names are ["Apple","Flour","Salt"], so the index is 1. This
                // keeps order only if Ingredients is already sorted by name. With a duplicate
                // name, IndexOf picks the first match.
                var index = names.OrderBy(i => i).ToList().IndexOf(updatedIngredient.Name);
                Kitchen.Ingredients.Insert(index, updatedIngredient);
                break;
            case OperationType.Update:
                // The ingredient must already be in the list. Otherwise FindIndex returns -1 and
                // the indexer throws.
                var updateIndex = Kitchen.Ingredients.FindIndex(i => i.Id == updatedIngredient.Id);
                Kitchen.Ingredients[updateIndex] = updatedIngredient;
                break;
            case OperationType.Delete:
                var deleteIndex = Kitchen.Ingredients.FindIndex(i => i.Id == updatedIngredient.Id);
                Kitchen.Ingredients.RemoveAt(deleteIndex);
                break;
            case OperationType.Import:
                // An import can change many ingredients, so the whole kitchen is fetched again
                // instead of patched.
                this.Kitchen = (await Hubs.Kitchens.GetKitchens(UserContext, this.KitchenId)).FirstOrDefault();
                break;
        }
        // The list was changed in place, so a re-render must be requested explicitly.
        StateHasChanged();
    }
}

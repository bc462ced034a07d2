/*
 * Code-behind for a recipe card: the parent passes a recipe, an admin flag and three async
 * callbacks, each given a Recipe, for update, delete and view.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace FoodApp.Frontend.Components;

public partial class RecipeCard : ComponentBase
{
    [Parameter] public Recipe Recipe { get; set; }
    [Parameter] public bool IsAdmin { get; set; }
    [Inject] UserContext UserContext { get; set; }

    /// <summary>
    /// The nested delegate types below fix each callback's shape, so the parent can pass any method
    /// taking a Recipe and returning Task.
    /// </summary>
    [Parameter] public UpdateRecipeDelegate UpdateRecipe { get; set; }
    public delegate Task UpdateRecipeDelegate(Recipe recipe);

    [Parameter] public DeleteRecipeDelegate DeleteRecipe { get; set; }
    public delegate Task DeleteRecipeDelegate(Recipe recipe);

    [Parameter] public ViewRecipeDelegate ViewRecipe { get; set; }
    public delegate Task ViewRecipeDelegate(Recipe recipe);

}

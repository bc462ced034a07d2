/*
 * Links a recipe to a menu with optional portions and an info note.
 */
using System.Text.Json.Serialization;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Enums;

namespace FoodApp.Shared.Entities;

public class MenuRecipe
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("mid")]
    public int MenuId { get; set; }
    
    [JsonPropertyName("rid")]
    public int RecipeId { get; set; }
    
    [JsonPropertyName("inf")]
    public string? Info { get; set; }
    
    [JsonPropertyName("r")]
    public virtual Recipe Recipe { get; set; } = null!;
    
    [JsonPropertyName("p")]
    public decimal? Portions { get; set; }
    
    /// <summary>
    /// Scalar fields are copied, but Recipe is the same object, so changing the copy's recipe
    /// changes the original's.
    /// </summary>
    public MenuRecipe SpawnCopy()
    {
        return new MenuRecipe
        {
            Id = Id,
            MenuId = MenuId,
            RecipeId = RecipeId,
            Info = Info,
            Portions = Portions,
            
            Recipe = Recipe
        };
    }
}

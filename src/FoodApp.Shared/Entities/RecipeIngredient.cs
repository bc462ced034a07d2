/*
 * Links an ingredient to a recipe with a quantity, unit, position and section name. SpawnCopy
 * copies the link without its Ingredient object. The extension method scales the quantity to a
 * requested number of portions and delegates nutrition to the Ingredient.
 */
using System.Text.Json.Serialization;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Enums;

namespace FoodApp.Shared.Entities;

public class RecipeIngredient
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("rid")]
    public int RecipeId { get; set; }
    
    [JsonPropertyName("iid")]
    public int IngredientId { get; set; }
    
    [JsonPropertyName("q")]
    public decimal Quantity { get; set; }
    
    [JsonPropertyName("qt")]
    public QuantityType QuantityType { get; set; }
    
    [JsonPropertyName("oir")]
    public int OrderInRecipe { get; set; }
    
    [JsonPropertyName("sec")]
    public string Section { get; set; } = "";
    
    [JsonPropertyName("i")]
    public Ingredient? Ingredient { get; set; }

    /// <summary>
    /// Ingredient is left null in the copy; only IngredientId points to it.
    /// </summary>
    public RecipeIngredient SpawnCopy()
    {
        return new RecipeIngredient
        {
            Id = Id,
            RecipeId = RecipeId,
            IngredientId = IngredientId,
            Quantity = Quantity,
            QuantityType = QuantityType,
            OrderInRecipe = OrderInRecipe,
            Section = Section
        };
    }
}

public static class RecipeIngredientExtensions
{
    /// <returns> Nutritional values for this ingrdient taken into account the portion request </returns>
    public static NutritionnalValuesDto GetNutritionalValuesDto(this RecipeIngredient recipeIngredient, 
        decimal recipePortions, decimal requestPortions, UserContext userContext)
    {
        // Quantity 300 in a 4-portion recipe asked for 2 portions gives 300 × 2 / 4 = 150. A
        // recipePortions of 0 throws DivideByZeroException.
        var qt = recipeIngredient.Quantity * requestPortions / recipePortions;
        // With no Ingredient loaded, an empty DTO is returned, so this line adds nothing to a
        // recipe total.
        return recipeIngredient?.Ingredient?.GetNutritionalValuesDto(qt, recipeIngredient.QuantityType, userContext) ?? new NutritionnalValuesDto();
    }
}

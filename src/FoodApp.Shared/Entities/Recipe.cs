/*
 * Describes a recipe: times, portions, category, rating, preparation text and its ordered
 * ingredient lines. SpawnCopy copies the recipe and each line. The RecipeExtensions method totals
 * nutrition by asking each RecipeIngredient for its values, scaled from the recipe's own portion
 * count to the requested one, and adding them up.
 */
using System.Text.Json.Serialization;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Shared.Entities;

public class Recipe
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("kid")]
    public int? KitchenId { get; set; }
    
    [JsonPropertyName("nm")]
    public string? Name { get; set; }
    
    /**In Seconds*/
    [JsonPropertyName("pt")]
    public int? PrepTime { get; set; }
    
    /**In Seconds*/
    [JsonPropertyName("ct")]
    public int? CookTime { get; set; }
    
    [JsonPropertyName("nop")]
    public decimal? NumberOfPortions { get; set; }
    
    [JsonPropertyName("cat")]
    public string? Category { get; set; }
    
    [JsonPropertyName("pr")]
    public string? Preparation { get; set; } = "";
    
    [JsonPropertyName("rat")]
    public int? Rating { get; set; }
    
    [JsonPropertyName("el")]
    public string? ExternalLink { get; set; }
    
    [JsonPropertyName("ri")]
    public virtual List<RecipeIngredient> RecipeIngredients { get; set; } = new();

    /// <summary>
    /// Each line is copied through RecipeIngredient.SpawnCopy. The copied lines keep IngredientId
    /// but have no Ingredient object set, so nutrition computed on the copy gets no nutrient data
    /// from them.
    /// </summary>
    public Recipe SpawnCopy()
    {
        return new Recipe()
        {
            Id = Id,
            KitchenId = KitchenId,
            Name = Name,
            PrepTime = PrepTime,
            CookTime = CookTime,
            NumberOfPortions = NumberOfPortions,
            Category = Category,
            Preparation = Preparation,
            Rating = Rating,
            ExternalLink = ExternalLink,
            RecipeIngredients = RecipeIngredients.Select(ri => ri.SpawnCopy()).ToList()
        };
    }
}

public static class RecipeExtensions
{
    /// <summary>
    /// Requested portions fall back to NumberOfPortions, then to 1. Each ingredient's values are
    /// added into result with the DTO's + operator. For a 4-portion recipe asked for 2 portions,
    /// every ingredient quantity is halved before conversion.
    /// </summary>
    public static NutritionnalValuesDto GetNutritionnalValuesDto(this Recipe recipe, UserContext userContext, decimal? requestPortions = null)
    {
        var result = new NutritionnalValuesDto()
        {
            Title = recipe.Name,
            QuantityDescription = (requestPortions ?? recipe.NumberOfPortions ?? 1) + " " + "portions".Txt(userContext)
        };
        
        var requestedPortions = requestPortions ?? recipe.NumberOfPortions ?? 1;
        
        foreach (var ri in recipe.RecipeIngredients)
        {
            // The recipe's own portion count is the divisor in RecipeIngredient's scaling; a
            // stored NumberOfPortions of 0 makes that decimal division throw
            // DivideByZeroException.
            result += ri.GetNutritionalValuesDto(recipe.NumberOfPortions ?? 1, requestedPortions, userContext);
        }
        return result;
    }
}

/*
 * Describes an ingredient of a kitchen: unit, stock, cost, sourcing data and nutrient values, all
 * serialized under short JSON keys. The extension MapInput merges an edited copy into a stored one
 * field by field. GetNutritionalValuesDto converts a quantity in any unit to grams with the
 * per-cup factors, then scales every stored nutrient by grams / 100 into a NutritionnalValuesDto.
 * RecipeIngredient reaches that method through its Ingredient reference.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Entities;

namespace FoodApp.Shared.Entities;

public class Ingredient
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("kid")]
    public int? KitchenId { get; set; }
    
    [JsonPropertyName("nm")]
    public string? Name { get; set; } = null!;

    [JsonPropertyName("qt")]
    public QuantityType? QuantityType { get; set; }
    
    [JsonPropertyName("cat")]
    public string? Category { get; set; }
    
    /// <summary>
    /// GramsPerCup and UnitsPerCup are handed to QuantityConverterV2.Convert as the factors for
    /// turning other units into grams.
    /// </summary>
    [JsonPropertyName("gpc")]
    public decimal? GramsPerCup { get; set; }
    
    [JsonPropertyName("upc")]
    public decimal? UnitsPerCup { get; set; }
    
    [JsonPropertyName("qis")]
    public decimal? QuantityInStock { get; set; }
    
    [JsonPropertyName("n")]
    public string? Notes { get; set; }

    /// <summary>
    /// Not stored in the database, only carried in JSON.
    /// </summary>
    [NotMapped]
    [JsonPropertyName("rq")]
    public decimal? RequiredQuantity { get; set; }
    
    [JsonPropertyName("cpqt")]
    public decimal? CostPerQuantityType { get; set; }
    
    [JsonPropertyName("link")]
    public string? Link { get; set; }
    
    [JsonPropertyName("il")]
    public string? ImageUrl { get; set; }
    
    [JsonPropertyName("br")]
    public string? Brand { get; set; }
    
    /// <summary>
    /// d=day,w=week,m=month,q=quarter,h=half year, y=year
    /// </summary>
    [JsonPropertyName("sl")]
    public string? ShelfLife { get; set; }
    
    /// <summary>
    /// Not stored either; its value is set by whoever builds the response.
    /// </summary>
    [NotMapped]
    [JsonPropertyName("cdel")]
    public virtual bool CanDelete { get; set; }
    
    /// <summary>
    /// Name "Flour" with Category "Baking" gives "Flour (Baking)"; a null Category gives "Flour
    /// ()", since concatenating null adds nothing.
    /// </summary>
    [JsonIgnore]
    public string NameAndCategory => Name + " (" + Category + ")";
    
    //SPECIAL CODE FOR IMPORTER
    
    [JsonPropertyName("cal")]
    public decimal? NvCalories { get; set; } // kcal path="MacroNutrients/Calories"
    
    /// <summary>
    /// GetNutritionalValuesDto multiplies each of these nutrient fields by the gram ratio and
    /// counts null as zero, so a missing value shows as 0 rather than as unknown.
    /// </summary>
    [JsonPropertyName("prot")]
    public decimal? NvProtein { get; set; }
    
    [JsonPropertyName("carbs")]
    public decimal? NvCarbohydrates { get; set; }
    
    [JsonPropertyName("fats")]
    public decimal? NvFats { get; set; }
    
    [JsonPropertyName("fiber")]
    public decimal? NvFiber { get; set; }
    
    [JsonPropertyName("sugar")]
    public decimal? NvSugar { get; set; }
    
    [JsonPropertyName("sodium")]
    public decimal? NvSodium { get; set; }
    
    [JsonPropertyName("chol")]
    public decimal? NvCholesterol { get; set; }
    
    [JsonPropertyName("vitA")]
    public decimal? NvVitaminA { get; set; }
    
    [JsonPropertyName("vitC")]
    public decimal? NvVitaminC { get; set; }
    
    [JsonPropertyName("vitD")]
    public decimal? NvVitaminD { get; set; }
    
    [JsonPropertyName("vitE")]
    public decimal? NvVitaminE { get; set; }
    
    [JsonPropertyName("vitB6")]
    public decimal? NvVitaminB6 { get; set; }
    
    [JsonPropertyName("vitB12")]
    public decimal? NvVitaminB12 { get; set; }
    
    [JsonPropertyName("folate")]
    public decimal? NvFolate { get; set; }
    
    [JsonPropertyName("ss")]
    public string? SourceSite { get; set; }
    //the id on the site we scrape, to avoid duplicates
    [JsonPropertyName("spid")]
    public string? SiteProductId { get; set; }
}

/// <summary>
/// Merges input into a stored ingredient and computes nutrition for a given amount.
/// </summary>
public static class IngredientExtentions
{
    /// <summary>
    /// Every field except Id takes the input value only when it is not null, so a partial input
    /// keeps the stored values and a null can never clear a field. RequiredQuantity and CanDelete
    /// are not copied.
    /// </summary>
    public static void MapInput(this Ingredient ingredient, Ingredient input)
    {
        // Id is copied unconditionally, so an input with Id 0 sets the target's Id to 0.
        ingredient.Id = input.Id;
        ingredient.KitchenId = input.KitchenId ?? ingredient.KitchenId;
        ingredient.Name = input.Name ?? ingredient.Name;
        ingredient.QuantityType = input.QuantityType ?? ingredient.QuantityType;
        ingredient.GramsPerCup = input.GramsPerCup ?? ingredient.GramsPerCup;
        ingredient.Category = input.Category ?? ingredient.Category;
        ingredient.UnitsPerCup = input.UnitsPerCup ?? ingredient.UnitsPerCup;
        ingredient.QuantityInStock = input.QuantityInStock ?? ingredient.QuantityInStock;
        ingredient.Notes = input.Notes ?? ingredient.Notes;
        ingredient.CostPerQuantityType = input.CostPerQuantityType ?? ingredient.CostPerQuantityType;
        ingredient.Link = input.Link ?? ingredient.Link;
        ingredient.ImageUrl = input.ImageUrl ?? ingredient.ImageUrl;
        ingredient.Brand = input.Brand ?? ingredient.Brand;
        ingredient.ShelfLife = input.ShelfLife ?? ingredient.ShelfLife;
        ingredient.SourceSite = input.SourceSite ?? ingredient.SourceSite;
        ingredient.SiteProductId = input.SiteProductId ?? ingredient.SiteProductId;
        
        //Nut Values
        ingredient.NvCalories = input.NvCalories ?? ingredient.NvCalories;
        ingredient.NvProtein = input.NvProtein ?? ingredient.NvProtein;
        ingredient.NvCarbohydrates = input.NvCarbohydrates ?? ingredient.NvCarbohydrates;
        ingredient.NvFats = input.NvFats ?? ingredient.NvFats;
        ingredient.NvFiber = input.NvFiber ?? ingredient.NvFiber;
        ingredient.NvSugar = input.NvSugar ?? ingredient.NvSugar;
        ingredient.NvSodium = input.NvSodium ?? ingredient.NvSodium;
        ingredient.NvCholesterol = input.NvCholesterol ?? ingredient.NvCholesterol;
        ingredient.NvVitaminA = input.NvVitaminA ?? ingredient.NvVitaminA;
        ingredient.NvVitaminC = input.NvVitaminC ?? ingredient.NvVitaminC;
        ingredient.NvVitaminD = input.NvVitaminD ?? ingredient.NvVitaminD;
        ingredient.NvVitaminE = input.NvVitaminE ?? ingredient.NvVitaminE;
        ingredient.NvVitaminB6 = input.NvVitaminB6 ?? ingredient.NvVitaminB6;
        ingredient.NvVitaminB12 = input.NvVitaminB12 ?? ingredient.NvVitaminB12;
        ingredient.NvFolate = input.NvFolate ?? ingredient.NvFolate;
    }
    
    /// <summary>
    /// Converts quantity in quantityType into grams, then scales each nutrient by that weight.
    /// QuantityDescription is formatted from the original quantity and unit, not from grams.
    /// </summary>
    public static NutritionnalValuesDto GetNutritionalValuesDto(this Ingredient ingredient, decimal quantity, QuantityType quantityType, UserContext userContext)
    {
        // The ingredient's per-cup factors go to the converter so units such as cups or pieces can
        // be turned into grams.
        var convertedInGrams = QuantityConverterV2.Convert(userContext, quantity, quantityType, Enums.QuantityType.Gram, 
            ingredient.GramsPerCup, ingredient.UnitsPerCup);
        //Stored nutritional values are for 100g
        var ratio = convertedInGrams / 100;
        return new NutritionnalValuesDto
        {
            Title = ingredient.Name,
            QuantityDescription = quantityType.GetFormattedQuantity(quantity, userContext),
            Calories = (ingredient.NvCalories ?? 0m) * ratio,
            Protein = (ingredient.NvProtein ?? 0m) * ratio,
            Carbohydrates = (ingredient.NvCarbohydrates ?? 0m) * ratio,
            Fats = (ingredient.NvFats ?? 0m) * ratio,
            Fiber = (ingredient.NvFiber ?? 0m) * ratio,
            Sugar = (ingredient.NvSugar ?? 0m) * ratio,
            Sodium = (ingredient.NvSodium ?? 0m) * ratio,
            Cholesterol = (ingredient.NvCholesterol ?? 0m) * ratio,
            VitaminA = (ingredient.NvVitaminA ?? 0m) * ratio,
            VitaminC = (ingredient.NvVitaminC ?? 0m) * ratio,
            VitaminD = (ingredient.NvVitaminD ?? 0m) * ratio,
            VitaminE = (ingredient.NvVitaminE ?? 0m) * ratio,
            VitaminB6 = (ingredient.NvVitaminB6 ?? 0m) * ratio,
            VitaminB12 = (ingredient.NvVitaminB12 ?? 0m) * ratio,
            Folate = (ingredient.NvFolate ?? 0m) * ratio,
        };
    }
}

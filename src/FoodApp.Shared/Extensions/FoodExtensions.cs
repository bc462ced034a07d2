/*
 * Expresses a recipe line's quantity in the unit its ingredient is stocked in, through
 * QuantityConverterV2.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;

namespace FoodApp.Shared.Extensions
{
    public static class FoodExtensions
    {
        /// <returns>The recipe line's quantity in the unit its ingredient is stocked in</returns>
        public static (QuantityType QuantityType, decimal Quantity) GetIngredientQuantity(RecipeIngredient recipeIngredient, UserContext? userContext)
        {
            var ingredient = recipeIngredient.Ingredient;
            // With no ingredient, or one with no QuantityType, the line's own unit is used and
            // Convert returns the quantity unchanged. A cross-kind conversion with no density
            // gives 0 in the stock unit.
            var stockType = ingredient?.QuantityType ?? recipeIngredient.QuantityType;
            var quantity = QuantityConverterV2.Convert(userContext, recipeIngredient.Quantity, recipeIngredient.QuantityType, stockType,
                ingredient?.GramsPerCup, ingredient?.UnitsPerCup);
            return (stockType, quantity);
        }
    }
}

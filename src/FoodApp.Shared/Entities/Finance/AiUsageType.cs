/*
 * Names kinds of AI operation, such as image generation, recipe import or translation.
 */
namespace FoodApp.Shared.Entities.Finance
{
    public enum AiUsageType
    {
        ImageGeneration,
        RecipeGeneration,
        RecipeImportText,
        RecipeImportImage,
        UpdateNutritionnalValues,
        RecipeTranslate,
    }
}

/*
 * Declares the kitchen operations the app exposes, with the input and output shapes they use
 * nested inside the interface. It covers reading, saving and deleting kitchens, ingredients,
 * recipes and menus, sharing kitchens, and recipe import, generation, translation and
 * shopping-list requests. Every method takes the caller's UserContext as its first argument and
 * returns a Task, so callers await each call.
 */
using System.Collections.Generic;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using System.Text.Json;
using System.Threading.Tasks;

namespace FoodApp.Shared.Interfaces;

public interface IKitchenBff
{
    /// <summary>
    /// kitchenId is nullable here and the result is a collection. GetKitchenMaster below requires
    /// an id and returns a single Kitchen.
    /// </summary>
    Task<IEnumerable<Kitchen>> GetKitchens(UserContext authenticatedUser, int? kitchenId);
    Task<Kitchen> GetKitchenMaster(UserContext authenticatedUser, int kitchenId);
    Task<IEnumerable<Ingredient>> GetIngredients(UserContext authenticatedUser, int kitchenId);
    /// <summary>
    /// kitchenId is required but recipeId is optional, and the result is a collection either way.
    /// </summary>
    Task<IEnumerable<Recipe>> GetRecipes(UserContext authenticatedUser, int kitchenId, int? recipeId);
    Task<IEnumerable<Recipe>> GetRecipeMasters(UserContext authenticatedUser, int kitchenId);
    Task<IEnumerable<Menu>> GetMenus(UserContext authenticatedUser, int kitchenId, int? menuId);
    Task<Kitchen> SaveKitchen(UserContext authenticatedUser, KitchenSaveInput input);
    Task<Kitchen> ToggleShareKitchen(UserContext authenticatedUser, KitchenToggleShareInput input);
    /// <summary>
    /// Returns a KitchenShare, whose shared and admin users are held in two separate lists.
    /// </summary>
    Task<KitchenShare> GetKitchenShare(UserContext authenticatedUser, int kitchenId);
    Task<KitchenShare> SaveKitchenShare(UserContext authenticatedUser, KitchenShare input);
    Task<Kitchen> DeleteKitchen(UserContext authenticatedUser, int kitchenId);
    Task<Ingredient> SaveIngredient(UserContext authenticatedUser, Ingredient input);
    Task<Ingredient> DeleteIngredient(UserContext authenticatedUser, int ingredientId);
    Task<Recipe> SaveRecipe(UserContext authenticatedUser, Recipe input);
    Task<RecipeImage> GetRecipeImage(UserContext authenticatedUser, int recipeId);
    Task<Recipe> DeleteRecipe(UserContext authenticatedUser, int recipeId);
    Task<Menu> SaveMenu(UserContext authenticatedUser, Menu input);
    Task<Menu> DeleteMenu(UserContext authenticatedUser, int menuId);
    Task<Recipe> ImportRecipe(UserContext authenticatedUser, ImportRecipeInput input);
    Task<RecipeImage> GenerateRecipeThumbnail(UserContext authenticatedUser, int recipeId, string selectedStyle);
    Task<Recipe> TranslateRecipe(UserContext authenticatedUser, int recipeId, string destinationLanguage, bool translateIngredients);
    Task<IngredientFull> GetIngredientFull(UserContext userContext, int kitchenId, int ingredientId);
    Task<IngredientFull> FillNutritionalValues(UserContext userContext, int kitchenId, int ingredientId);
    /// <summary>
    /// site has a default value, so callers may omit it; it is passed as a plain string.
    /// </summary>
    Task<List<Ingredient>> SearchGroceriesSite(UserContext userContext, string search, string site = "iga");
    /// <summary>
    /// recipeId and menuId are both nullable, and takeInventoryInfoAccount is true when omitted.
    /// Unlike most reads here, the result is a List rather than an IEnumerable.
    /// </summary>
    Task<List<Ingredient>> GetShoppingList(UserContext userContext, int kitchenId, int? recipeId, int? menuId, bool takeInventoryInfoAccount = true);
    Task<List<AiAuditLog>> GetAiAuditLogs(UserContext userContext);
    Task<GenerateRecipeOutput> GenerateRecipe(UserContext authenticatedUser, GenerateRecipeInput input);
    Task<FixIngredientOutput> FixIngredient(UserContext authenticatedUser, FixIngredientInput input);

    /// <summary>
    /// Id is nullable while MemberIds and Name are always supplied positionally.
    /// </summary>
    public record KitchenSaveInput(int? Id, int[] MemberIds, string Name);
    public record KitchenToggleShareInput(int KitchenId, string UserEmail, bool IsShared, bool IsAdmin);
    public record ImportRecipeInput(int KitchenId, string Url);

    /// <summary>
    /// Both user lists are initialized, so a new share holds empty lists rather than null ones.
    /// </summary>
    public class KitchenShare
    {
        public int KitchenId { get; set; }
        public List<SharedUser> SharedUsers { get; set; } = new();
        public List<SharedUser> AdminUsers { get; set; } = new();
    }

    public class SharedUser
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Recipes has no initializer and stays null until assigned, unlike the lists in KitchenShare.
    /// </summary>
    public class IngredientFull
    {
        public Ingredient Ingredient { get; set; }
        public List<Recipe> Recipes { get; set; }
    }
    
    public class GenerateRecipeInput
    {
        public int KitchenId { get; set; }
        public string Ingredients { get; set; }
        public string AdditionnalInstructions { get; set; }
    }

    public class GenerateRecipeOutput
    {
        public string Recipe { get; set; }
    }

    public class FixIngredientInput
    {
        public int KitchenId { get; set; }
        public List<int> IngredientIdsToReplace { get; set; }
        public int IngredientIdToReplaceWith { get; set; }
    }

    /// <summary>
    /// UpdatedRecipes starts as an empty list and Error is a separate string, so one result can
    /// carry both.
    /// </summary>
    public class FixIngredientOutput
    {
        public List<Recipe> UpdatedRecipes { get; set; } = new();
        public string Error { get; set; }
    } 
    
}

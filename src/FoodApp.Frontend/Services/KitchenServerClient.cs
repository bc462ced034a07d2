/*
 * Client-side implementation of the kitchen back-end interface. Each method builds a relative path
 * from its own name through nameof, hands it to the inherited Get or Post, and returns that task.
 * Reads carry their parameters in the query string, while saves and deletes post an input object
 * or a bare id as the body. Recipe images are the only responses kept locally: GetRecipeImage
 * stores them in the injected memory cache under a key built from the recipe id.
 * RemoveRecipeFromCache and GenerateRecipeThumbnail drop that same key, so the next read fetches
 * the image again.
 */
using FoodApp.Shared.Entities;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using static FoodApp.Shared.Interfaces.IKitchenBff;
using MudBlazor;

namespace FoodApp.Frontend.Services
{
    public class KitchenServerClient : BaseServerClient, IKitchenBff
    {
        private readonly IMemoryCache _memoryCache;
        public KitchenServerClient(NavigationManager Navigation, UserContext userContext, IMemoryCache cache, ISnackbar snackbar)
            : base(Navigation, "Kitchens", userContext, snackbar)
        {
            _memoryCache = cache;
        }

        public Task<IEnumerable<Kitchen>> GetKitchens(UserContext authenticatedUser, int? kitchenId)
        {
            // A null kitchenId is interpolated as an empty string, so the path becomes
            // "GetKitchens?kitchenId=" rather than leaving the parameter out; with 4 it is
            // "GetKitchens?kitchenId=4".
            return Get<IEnumerable<Kitchen>>($"{nameof(GetKitchens)}?kitchenId={kitchenId}");
        }

        public Task<Kitchen> GetKitchenMaster(UserContext authenticatedUser, int kitchenId)
        {
            return Get<Kitchen>($"{nameof(GetKitchenMaster)}?kitchenId={kitchenId}");
        }

        public Task<IEnumerable<Ingredient>> GetIngredients(UserContext authenticatedUser, int kitchenId)
        {
            return Get<IEnumerable<Ingredient>>($"{nameof(GetIngredients)}?kitchenId={kitchenId}");
        }

        public Task<IEnumerable<Recipe>> GetRecipes(UserContext authenticatedUser, int kitchenId, int? recipeId)
        {
            // The optional recipeId follows the same empty-value rule: kitchen 3 with no recipe
            // gives "GetRecipes?kitchenId=3&recipeId=", and recipe 7 gives "...&recipeId=7".
            return Get<IEnumerable<Recipe>>($"{nameof(GetRecipes)}?kitchenId={kitchenId}&recipeId={recipeId}");
        }

        public Task<IEnumerable<Recipe>> GetRecipeMasters(UserContext authenticatedUser, int kitchenId)
        {
            return Get<IEnumerable<Recipe>>($"{nameof(GetRecipeMasters)}?kitchenId={kitchenId}");
        }

        public Task<IEnumerable<Menu>> GetMenus(UserContext authenticatedUser, int kitchenId, int? menuId)
        {
            return Get<IEnumerable<Menu>>($"{nameof(GetMenus)}?kitchenId={kitchenId}&menuId={menuId}");
        }

        public Task<Kitchen> SaveKitchen(UserContext authenticatedUser, KitchenSaveInput input)
        {
            return Post<Kitchen>(nameof(SaveKitchen), input);
        }

        public Task<Kitchen> ToggleShareKitchen(UserContext authenticatedUser, KitchenToggleShareInput input)
        {
            return Post<Kitchen>(nameof(ToggleShareKitchen), input);
        }

        public Task<KitchenShare> GetKitchenShare(UserContext authenticatedUser, int kitchenId)
        {
            return Get<KitchenShare>($"{nameof(GetKitchenShare)}?kitchenId={kitchenId}");
        }

        public Task<KitchenShare> SaveKitchenShare(UserContext authenticatedUser, KitchenShare input)
        {
            return Post<KitchenShare>(nameof(SaveKitchenShare), input);
        }

        public Task<Kitchen> DeleteKitchen(UserContext authenticatedUser, int kitchenId)
        {
            // The id alone is posted as the request body, not wrapped in an object;
            // DeleteIngredient, DeleteRecipe and DeleteMenu have the same shape.
            return Post<Kitchen>(nameof(DeleteKitchen), kitchenId);
        }
        public Task<Ingredient> SaveIngredient(UserContext authenticatedUser, Ingredient input)
        {
            return Post<Ingredient>(nameof(SaveIngredient), input);
        }

        public Task<Ingredient> DeleteIngredient(UserContext authenticatedUser, int ingredientId)
        {
            return Post<Ingredient>(nameof(DeleteIngredient), ingredientId);
        }

        public Task<Recipe> SaveRecipe(UserContext authenticatedUser, Recipe input)
        {
            return Post<Recipe>(nameof(SaveRecipe), input);
        }

        public void RemoveRecipeFromCache(int recipeId)
        {
            // The key must match the one built in GetRecipeImage exactly, e.g. "GetRecipeImage_12"
            // for recipe 12; removing a key that is absent does nothing.
            _memoryCache.Remove($"{nameof(GetRecipeImage)}_{recipeId}");
        }

        public async Task<RecipeImage> GetRecipeImage(UserContext authenticatedUser, int recipeId)
        {
            string cacheKey = $"{nameof(GetRecipeImage)}_{recipeId}";
            // A cached image for this recipe is returned without sending any request.
            if (_memoryCache.TryGetValue(cacheKey, out RecipeImage recipeImage))
            {
                return recipeImage;
            }
            recipeImage = await Get<RecipeImage>($"{nameof(GetRecipeImage)}?recipeId={recipeId}");
            // On a miss, the fetched image is stored with a 60-minute expiration counted from now.
            // Reads within that hour reuse it even if the server's image changes, unless
            // RemoveRecipeFromCache is called first.
            _memoryCache.Set(cacheKey, recipeImage, TimeSpan.FromMinutes(60));
            return recipeImage;
        }

        public Task<RecipeImage> SaveRecipeImage(UserContext authenticatedUser, MultipartFormDataContent content)
        {
            // Multipart form content is posted as the body unchanged, here and in
            // ImportRecipeFromImages.
            return Post<RecipeImage>(nameof(SaveRecipeImage), content);
        }

        public Task<Recipe> ImportRecipeFromImages(UserContext authenticatedUser, MultipartFormDataContent content)
        {
            return Post<Recipe>(nameof(ImportRecipeFromImages), content);
        }

        public Task<Recipe> DeleteRecipe(UserContext authenticatedUser, int recipeId)
        {
            return Post<Recipe>(nameof(DeleteRecipe), recipeId);
        }

        public Task<Menu> SaveMenu(UserContext authenticatedUser, Menu input)
        {
            return Post<Menu>(nameof(SaveMenu), input);
        }

        public Task<Menu> DeleteMenu(UserContext authenticatedUser, int menuId)
        {
            return Post<Menu>(nameof(DeleteMenu), menuId);
        }

        public Task<Recipe> ImportRecipe(UserContext authenticatedUser, ImportRecipeInput input)
        {
            return Post<Recipe>(nameof(ImportRecipe), input);
        }

        public Task<RecipeImage> GenerateRecipeThumbnail(UserContext authenticatedUser, int recipeId, string selectedStyle)
        {
            // The cached image is dropped before the request is sent, so the next GetRecipeImage
            // call fetches the newly generated thumbnail instead of returning the old one.
            RemoveRecipeFromCache(recipeId);
            return Get<RecipeImage>($"{nameof(GenerateRecipeThumbnail)}?recipeId={recipeId}&style={selectedStyle}");
        }

        public Task<Recipe> TranslateRecipe(UserContext authenticatedUser, int recipeId, string destinationLanguage, bool translateIngredients)
        {
            // The recipe id goes in the body while the options go in the query. A bool
            // interpolates as "True" or "False", e.g.
            // "TranslateRecipe?destinationLanguage=en&translateIngredients=True".
            return Post<Recipe>($"{nameof(TranslateRecipe)}?destinationLanguage={destinationLanguage}&translateIngredients={translateIngredients}", recipeId);
        }

        public Task<IngredientFull> GetIngredientFull(UserContext userContext, int kitchenId, int ingredientId)
        {
            return Get<IngredientFull>($"{nameof(GetIngredientFull)}?kitchenId={kitchenId}&ingredientId={ingredientId}");
        }

        public Task<IngredientFull> FillNutritionalValues(UserContext userContext, int kitchenId, int ingredientId)
        {
            return Get<IngredientFull>($"{nameof(FillNutritionalValues)}?kitchenId={kitchenId}&ingredientId={ingredientId}");
        }

        public Task<List<Ingredient>> SearchGroceriesSite(UserContext userContext, string search, string site = "iga")
        {
            // The search text is percent-encoded, so spaces and & stay inside the parameter: "salt
            // & pepper" becomes "salt%20%26%20pepper".
            return Get<List<Ingredient>>($"{nameof(SearchGroceriesSite)}?search={Uri.EscapeDataString(search)}&site={site}");
        }

        public Task<List<Ingredient>> GetShoppingList(UserContext userContext, int kitchenId, int? recipeId, int? menuId, bool takeInventoryInfoAccount = true)
        {
            // Recipe and menu ids are both optional and become empty values when null. With the
            // default flag, kitchen 2 and recipe 5 give
            // "...?kitchenId=2&recipeId=5&menuId=&takeInventoryInfoAccount=True".
            return Get<List<Ingredient>>($"{nameof(GetShoppingList)}?kitchenId={kitchenId}&recipeId={recipeId}&menuId={menuId}&takeInventoryInfoAccount={takeInventoryInfoAccount}");
        }
        public Task<List<AiAuditLog>> GetAiAuditLogs(UserContext userContext)
        {
            return Get<List<AiAuditLog>>($"{nameof(GetAiAuditLogs)}");
        }

        public Task<GenerateRecipeOutput> GenerateRecipe(UserContext authenticatedUser, GenerateRecipeInput input)
        {
            return Post<GenerateRecipeOutput>(nameof(GenerateRecipe), input);
        }

        public Task<FixIngredientOutput> FixIngredient(UserContext authenticatedUser, FixIngredientInput input)
        {
            return Post<FixIngredientOutput>(nameof(FixIngredient), input);
        }
    }
}

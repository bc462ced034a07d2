// Stand-in backend: kitchens, their ingredients, recipes and menus, sharing, images and shopping lists.
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Server;

public class KitchenBff(Store store, Texts texts, Session session, AiStandIn ai, GroceryStandIn grocery) : IKitchenBff
{
    private string T(string key, params object[] args) => texts.T(key, session.Language, args);

    // ---- reading, with the children filled

    public Kitchen FindKitchen(UserContext userContext, int kitchenId, bool asAdmin = false)
    {
        var kitchen = store.Kitchens.FirstOrDefault(k => k.Id == kitchenId && k.IsUser(userContext))
                      ?? throw new BffException(T("KitchenNotFound"), 404);
        if (asAdmin && !kitchen.IsAdminUser(userContext))
            throw new BffException(T("NotAllowed"), 403);
        return kitchen;
    }

    private Ingredient Fill(Ingredient ingredient)
    {
        ingredient.CanDelete = !store.Recipes.Any(r => r.RecipeIngredients.Any(ri => ri.IngredientId == ingredient.Id));
        return ingredient;
    }

    public Recipe Fill(Recipe recipe)
    {
        var copy = recipe.SpawnCopy();
        foreach (var line in copy.RecipeIngredients)
            line.Ingredient = Fill(store.Ingredients.First(i => i.Id == line.IngredientId));
        return copy;
    }

    private Menu Fill(Menu menu)
    {
        var copy = menu.SpawnCopy();
        foreach (var line in copy.MenuRecipes)
            line.Recipe = Fill(store.Recipes.First(r => r.Id == line.RecipeId));
        return copy;
    }

    private Kitchen Master(Kitchen kitchen) => new()
    {
        Id = kitchen.Id, Name = kitchen.Name, OwnerUserId = kitchen.OwnerUserId, AdminUserIds = kitchen.AdminUserIds, UserIds = kitchen.UserIds,
        HasAnActiveSubscription = store.Subscriptions.Any(s => s.UserId == kitchen.OwnerUserId && s.IsActive()),
    };

    private Kitchen Fill(Kitchen kitchen)
    {
        var filled = Master(kitchen);
        filled.Ingredients = store.Ingredients.Where(i => i.KitchenId == kitchen.Id).OrderBy(i => i.Name).Select(Fill).ToList();
        filled.Recipes = store.Recipes.Where(r => r.KitchenId == kitchen.Id).Select(Fill).ToList();
        filled.Menus = store.Menus.Where(m => m.KitchenId == kitchen.Id).Select(Fill).ToList();
        return filled;
    }

    public Task<IEnumerable<Kitchen>> GetKitchens(UserContext authenticatedUser, int? kitchenId) =>
        Task.FromResult<IEnumerable<Kitchen>>(store.Kitchens.Where(k => k.IsUser(authenticatedUser) && (kitchenId == null || k.Id == kitchenId))
            .Select(Fill).ToList());

    public Task<Kitchen> GetKitchenMaster(UserContext authenticatedUser, int kitchenId) =>
        Task.FromResult(Master(FindKitchen(authenticatedUser, kitchenId)));

    public Task<IEnumerable<Ingredient>> GetIngredients(UserContext authenticatedUser, int kitchenId) =>
        Task.FromResult<IEnumerable<Ingredient>>(Fill(FindKitchen(authenticatedUser, kitchenId)).Ingredients);

    public Task<IEnumerable<Recipe>> GetRecipes(UserContext authenticatedUser, int kitchenId, int? recipeId)
    {
        FindKitchen(authenticatedUser, kitchenId);
        return Task.FromResult<IEnumerable<Recipe>>(store.Recipes.Where(r => r.KitchenId == kitchenId && (recipeId == null || r.Id == recipeId))
            .Select(Fill).ToList());
    }

    public Task<IEnumerable<Recipe>> GetRecipeMasters(UserContext authenticatedUser, int kitchenId)
    {
        FindKitchen(authenticatedUser, kitchenId);
        return Task.FromResult<IEnumerable<Recipe>>(store.Recipes.Where(r => r.KitchenId == kitchenId)
            .Select(r => { var copy = r.SpawnCopy(); copy.RecipeIngredients = new(); return copy; }).ToList());
    }

    public Task<IEnumerable<Menu>> GetMenus(UserContext authenticatedUser, int kitchenId, int? menuId)
    {
        FindKitchen(authenticatedUser, kitchenId);
        return Task.FromResult<IEnumerable<Menu>>(store.Menus.Where(m => m.KitchenId == kitchenId && (menuId == null || m.Id == menuId))
            .Select(Fill).ToList());
    }

    // ---- kitchens and sharing

    public Task<Kitchen> SaveKitchen(UserContext authenticatedUser, IKitchenBff.KitchenSaveInput input)
    {
        if (string.IsNullOrWhiteSpace(input.Name))
            throw new BffException(T("KitchenNameCannotBeEmpty"));
        Kitchen kitchen;
        if (input.Id is null or 0)
        {
            kitchen = new Kitchen();
            kitchen.MapInput(input with { Id = store.NextId() }, authenticatedUser.User!);
            store.Kitchens.Add(kitchen);
        }
        else
        {
            kitchen = FindKitchen(authenticatedUser, input.Id.Value, asAdmin: true);
            kitchen.MapInput(input, store.Users.First(u => u.Id == kitchen.OwnerUserId).ToDto());
        }
        return Task.FromResult(Fill(kitchen));
    }

    public Task<Kitchen> ToggleShareKitchen(UserContext authenticatedUser, IKitchenBff.KitchenToggleShareInput input)
    {
        var kitchen = FindKitchen(authenticatedUser, input.KitchenId, asAdmin: true);
        var user = store.Users.FirstOrDefault(u => string.Equals(u.Email, input.UserEmail?.Trim(), StringComparison.OrdinalIgnoreCase))
                   ?? throw new BffException(T("UserNotFound"), 404);
        if (user.Id == kitchen.OwnerUserId)
            throw new BffException(T("NotAllowed"), 403);
        kitchen.AdminUserIds = kitchen.AdminUserIds.Where(id => id != user.Id).ToArray();
        kitchen.UserIds = kitchen.UserIds.Where(id => id != user.Id).ToArray();
        if (input.IsShared && input.IsAdmin)
            kitchen.AdminUserIds = kitchen.AdminUserIds.Append(user.Id).ToArray();
        else if (input.IsShared)
            kitchen.UserIds = kitchen.UserIds.Append(user.Id).ToArray();
        return Task.FromResult(Master(kitchen));
    }

    private IKitchenBff.SharedUser Shared(int userId)
    {
        var user = store.Users.First(u => u.Id == userId);
        return new IKitchenBff.SharedUser { Id = user.Id, Email = user.Email, Name = user.DisplayName ?? user.Email };
    }

    public Task<IKitchenBff.KitchenShare> GetKitchenShare(UserContext authenticatedUser, int kitchenId)
    {
        var kitchen = FindKitchen(authenticatedUser, kitchenId);
        return Task.FromResult(new IKitchenBff.KitchenShare
        {
            KitchenId = kitchen.Id,
            SharedUsers = kitchen.UserIds.Select(Shared).ToList(),
            AdminUsers = kitchen.AdminUserIds.Select(Shared).ToList(),
        });
    }

    public Task<IKitchenBff.KitchenShare> SaveKitchenShare(UserContext authenticatedUser, IKitchenBff.KitchenShare input)
    {
        var kitchen = FindKitchen(authenticatedUser, input.KitchenId, asAdmin: true);
        var known = store.Users.Select(u => u.Id).Where(id => id != kitchen.OwnerUserId).ToHashSet();
        kitchen.AdminUserIds = input.AdminUsers.Select(u => u.Id).Where(known.Contains).Distinct().ToArray();
        kitchen.UserIds = input.SharedUsers.Select(u => u.Id).Where(id => known.Contains(id) && !kitchen.AdminUserIds.Contains(id)).Distinct().ToArray();
        return GetKitchenShare(authenticatedUser, kitchen.Id);
    }

    public Task<Kitchen> DeleteKitchen(UserContext authenticatedUser, int kitchenId)
    {
        var kitchen = FindKitchen(authenticatedUser, kitchenId);
        if (kitchen.OwnerUserId != authenticatedUser.User!.Id)
            throw new BffException(T("NotAllowed"), 403);
        var recipeIds = store.Recipes.Where(r => r.KitchenId == kitchenId).Select(r => r.Id).ToHashSet();
        store.RecipeImages.RemoveAll(i => recipeIds.Contains(i.RecipeId));
        store.Menus.RemoveAll(m => m.KitchenId == kitchenId);
        store.Recipes.RemoveAll(r => r.KitchenId == kitchenId);
        store.Ingredients.RemoveAll(i => i.KitchenId == kitchenId);
        store.Kitchens.Remove(kitchen);
        return Task.FromResult(kitchen);
    }

    // ---- ingredients

    public Task<Ingredient> SaveIngredient(UserContext authenticatedUser, Ingredient input)
    {
        if (string.IsNullOrWhiteSpace(input.Name))
            throw new BffException(T("IngredientNameCannotBeEmpty"));
        Ingredient ingredient;
        if (input.Id == 0)
        {
            FindKitchen(authenticatedUser, input.KitchenId ?? 0, asAdmin: true);
            ingredient = new Ingredient();
            ingredient.MapInput(input);
            ingredient.Id = store.NextId();
            store.Ingredients.Add(ingredient);
        }
        else
        {
            ingredient = store.Ingredients.FirstOrDefault(i => i.Id == input.Id) ?? throw new BffException(T("IngredientNotFound"), 404);
            FindKitchen(authenticatedUser, ingredient.KitchenId!.Value, asAdmin: true);
            input.KitchenId = ingredient.KitchenId;
            ingredient.MapInput(input);
        }
        return Task.FromResult(Fill(ingredient));
    }

    public Task<Ingredient> DeleteIngredient(UserContext authenticatedUser, int ingredientId)
    {
        var ingredient = store.Ingredients.FirstOrDefault(i => i.Id == ingredientId) ?? throw new BffException(T("IngredientNotFound"), 404);
        FindKitchen(authenticatedUser, ingredient.KitchenId!.Value, asAdmin: true);
        if (!Fill(ingredient).CanDelete)
            throw new BffException(T("IngredientUsedInRecipes"));
        store.Ingredients.Remove(ingredient);
        return Task.FromResult(ingredient);
    }

    public Task<IKitchenBff.IngredientFull> GetIngredientFull(UserContext userContext, int kitchenId, int ingredientId)
    {
        FindKitchen(userContext, kitchenId);
        var ingredient = store.Ingredients.FirstOrDefault(i => i.Id == ingredientId && i.KitchenId == kitchenId)
                         ?? throw new BffException(T("IngredientNotFound"), 404);
        return Task.FromResult(new IKitchenBff.IngredientFull
        {
            Ingredient = Fill(ingredient),
            Recipes = store.Recipes.Where(r => r.RecipeIngredients.Any(ri => ri.IngredientId == ingredientId)).Select(Fill).ToList(),
        });
    }

    public Task<IKitchenBff.IngredientFull> FillNutritionalValues(UserContext userContext, int kitchenId, int ingredientId)
    {
        FindKitchen(userContext, kitchenId, asAdmin: true);
        var ingredient = store.Ingredients.FirstOrDefault(i => i.Id == ingredientId && i.KitchenId == kitchenId)
                         ?? throw new BffException(T("IngredientNotFound"), 404);
        if (!ai.FillNutritionalValues(userContext, ingredient))
            throw new BffException(T("NoNutritionalValuesFound"));
        return GetIngredientFull(userContext, kitchenId, ingredientId);
    }

    public Task<List<Ingredient>> SearchGroceriesSite(UserContext userContext, string search, string site = "iga") =>
        Task.FromResult(grocery.Search(search));

    // ---- recipes

    public Task<Recipe> SaveRecipe(UserContext authenticatedUser, Recipe input)
    {
        if (string.IsNullOrWhiteSpace(input.Name))
            throw new BffException(T("RecipeNameCannotBeEmpty"));
        if (input.Id != 0)
        {
            var stored = store.Recipes.FirstOrDefault(r => r.Id == input.Id) ?? throw new BffException(T("RecipeNotFound"), 404);
            input.KitchenId = stored.KitchenId;
        }
        FindKitchen(authenticatedUser, input.KitchenId ?? 0, asAdmin: true);

        var recipe = input.SpawnCopy();
        if (recipe.Id == 0)
            recipe.Id = store.NextId();
        // A line whose quantity is -1 was deleted in EditRecipeDialog; a line without a known ingredient was never filled.
        recipe.RecipeIngredients = recipe.RecipeIngredients
            .Where(ri => ri.Quantity >= 0 && store.Ingredients.Any(i => i.Id == ri.IngredientId && i.KitchenId == recipe.KitchenId))
            .ToList();
        foreach (var line in recipe.RecipeIngredients)
        {
            line.RecipeId = recipe.Id;
            if (line.Id == 0)
                line.Id = store.NextId();
        }
        store.Recipes.RemoveAll(r => r.Id == recipe.Id);
        store.Recipes.Add(recipe);
        return Task.FromResult(Fill(recipe));
    }

    public Recipe FindRecipe(UserContext userContext, int recipeId, bool asAdmin = false)
    {
        var recipe = store.Recipes.FirstOrDefault(r => r.Id == recipeId) ?? throw new BffException(T("RecipeNotFound"), 404);
        FindKitchen(userContext, recipe.KitchenId ?? 0, asAdmin);
        return recipe;
    }

    public Task<RecipeImage> GetRecipeImage(UserContext authenticatedUser, int recipeId)
    {
        FindRecipe(authenticatedUser, recipeId);
        return Task.FromResult(store.RecipeImages.FirstOrDefault(i => i.RecipeId == recipeId)!);
    }

    public RecipeImage SaveRecipeImage(UserContext authenticatedUser, int recipeId, string fileName, byte[] data)
    {
        FindRecipe(authenticatedUser, recipeId, asAdmin: true);
        store.RecipeImages.RemoveAll(i => i.RecipeId == recipeId);
        var image = new RecipeImage { Id = store.NextId(), RecipeId = recipeId, FileName = fileName, Base64Data = Convert.ToBase64String(data) };
        store.RecipeImages.Add(image);
        return image;
    }

    public Task<Recipe> DeleteRecipe(UserContext authenticatedUser, int recipeId)
    {
        var recipe = FindRecipe(authenticatedUser, recipeId, asAdmin: true);
        store.Recipes.Remove(recipe);
        store.RecipeImages.RemoveAll(i => i.RecipeId == recipeId);
        foreach (var menu in store.Menus)
            menu.MenuRecipes.RemoveAll(mr => mr.RecipeId == recipeId);
        return Task.FromResult(recipe);
    }

    public Task<Recipe> ImportRecipe(UserContext authenticatedUser, IKitchenBff.ImportRecipeInput input)
    {
        FindKitchen(authenticatedUser, input.KitchenId, asAdmin: true);
        return SaveRecipe(authenticatedUser, ai.ImportRecipe(authenticatedUser, input.KitchenId, input.Url, this));
    }

    public Task<Recipe> ImportRecipeFromImages(UserContext authenticatedUser, int kitchenId, List<(string Name, byte[] Data)> images)
    {
        FindKitchen(authenticatedUser, kitchenId, asAdmin: true);
        if (images.Count == 0)
            throw new BffException(T("SelectOneOrMoreImages"));
        var saved = SaveRecipe(authenticatedUser, ai.ImportRecipeFromImages(authenticatedUser, kitchenId, images)).Result;
        SaveRecipeImage(authenticatedUser, saved.Id, images[0].Name, images[0].Data);
        return Task.FromResult(saved);
    }

    public Task<RecipeImage> GenerateRecipeThumbnail(UserContext authenticatedUser, int recipeId, string selectedStyle)
    {
        var recipe = FindRecipe(authenticatedUser, recipeId, asAdmin: true);
        var png = ai.GenerateThumbnail(authenticatedUser, recipe, selectedStyle);
        return Task.FromResult(SaveRecipeImage(authenticatedUser, recipeId, $"{recipe.Name} ({selectedStyle}).png", png));
    }

    public Task<Recipe> TranslateRecipe(UserContext authenticatedUser, int recipeId, string destinationLanguage, bool translateIngredients)
    {
        var recipe = FindRecipe(authenticatedUser, recipeId, asAdmin: true);
        var ingredients = translateIngredients
            ? recipe.RecipeIngredients.Select(ri => store.Ingredients.First(i => i.Id == ri.IngredientId)).Distinct().ToList()
            : new List<Ingredient>();
        ai.Translate(authenticatedUser, recipe, ingredients, destinationLanguage);
        return Task.FromResult(Fill(recipe));
    }

    public Task<IKitchenBff.GenerateRecipeOutput> GenerateRecipe(UserContext authenticatedUser, IKitchenBff.GenerateRecipeInput input)
    {
        FindKitchen(authenticatedUser, input.KitchenId);
        return Task.FromResult(new IKitchenBff.GenerateRecipeOutput { Recipe = ai.GenerateRecipe(authenticatedUser, input.Ingredients, input.AdditionnalInstructions) });
    }

    public Task<List<AiAuditLog>> GetAiAuditLogs(UserContext userContext) =>
        Task.FromResult(store.AiAuditLogs.Where(l => l.UserId == userContext.User!.Id).ToList());

    public Task<IKitchenBff.FixIngredientOutput> FixIngredient(UserContext authenticatedUser, IKitchenBff.FixIngredientInput input)
    {
        FindKitchen(authenticatedUser, input.KitchenId, asAdmin: true);
        var output = new IKitchenBff.FixIngredientOutput();
        if (!store.Ingredients.Any(i => i.Id == input.IngredientIdToReplaceWith && i.KitchenId == input.KitchenId))
        {
            output.Error = T("ReplacementIngredientNotFound");
            return Task.FromResult(output);
        }
        var toReplace = input.IngredientIdsToReplace?.Where(id => id != input.IngredientIdToReplaceWith).ToHashSet() ?? new();
        foreach (var recipe in store.Recipes.Where(r => r.KitchenId == input.KitchenId))
        {
            var lines = recipe.RecipeIngredients.Where(ri => toReplace.Contains(ri.IngredientId)).ToList();
            lines.ForEach(ri => ri.IngredientId = input.IngredientIdToReplaceWith);
            if (lines.Any())
                output.UpdatedRecipes.Add(Fill(recipe));
        }
        return Task.FromResult(output);
    }

    // ---- menus

    public Task<Menu> SaveMenu(UserContext authenticatedUser, Menu input)
    {
        if (string.IsNullOrWhiteSpace(input.Name))
            throw new BffException(T("MenuNameCannotBeEmpty"));
        if (input.Id != 0)
        {
            var stored = store.Menus.FirstOrDefault(m => m.Id == input.Id) ?? throw new BffException(T("MenuNotFound"), 404);
            input.KitchenId = stored.KitchenId;
        }
        FindKitchen(authenticatedUser, input.KitchenId ?? 0, asAdmin: true);

        var menu = input.SpawnCopy();
        if (menu.Id == 0)
            menu.Id = store.NextId();
        // A line with 0 portions was deleted in EditMenuDialog; a line without a known recipe was never filled.
        menu.MenuRecipes = menu.MenuRecipes
            .Where(mr => mr.Portions != 0 && store.Recipes.Any(r => r.Id == mr.RecipeId && r.KitchenId == menu.KitchenId))
            .ToList();
        foreach (var line in menu.MenuRecipes)
        {
            line.MenuId = menu.Id;
            line.Recipe = null!;
            if (line.Id == 0)
                line.Id = store.NextId();
        }
        store.Menus.RemoveAll(m => m.Id == menu.Id);
        store.Menus.Add(menu);
        return Task.FromResult(Fill(menu));
    }

    public Task<Menu> DeleteMenu(UserContext authenticatedUser, int menuId)
    {
        var menu = store.Menus.FirstOrDefault(m => m.Id == menuId) ?? throw new BffException(T("MenuNotFound"), 404);
        FindKitchen(authenticatedUser, menu.KitchenId ?? 0, asAdmin: true);
        store.Menus.Remove(menu);
        return Task.FromResult(menu);
    }

    // ---- shopping list

    public Task<List<Ingredient>> GetShoppingList(UserContext userContext, int kitchenId, int? recipeId, int? menuId, bool takeInventoryInfoAccount = true)
    {
        FindKitchen(userContext, kitchenId);
        var needed = new Dictionary<int, (QuantityType Type, decimal Quantity)>();

        void Add(Recipe recipe, decimal factor)
        {
            foreach (var line in recipe.RecipeIngredients)
            {
                var ingredient = store.Ingredients.First(i => i.Id == line.IngredientId);
                var type = needed.TryGetValue(ingredient.Id, out var sum) ? sum.Type : ingredient.QuantityType ?? line.QuantityType;
                var quantity = QuantityConverterV2.Convert(userContext, line.Quantity * factor, line.QuantityType, type,
                    ingredient.GramsPerCup, ingredient.UnitsPerCup);
                needed[ingredient.Id] = (type, sum.Quantity + quantity);
            }
        }

        foreach (var recipe in store.Recipes.Where(r => r.KitchenId == kitchenId && r.Id == recipeId))
            Add(recipe, 1);
        foreach (var line in store.Menus.Where(m => m.KitchenId == kitchenId && m.Id == menuId).SelectMany(m => m.MenuRecipes))
        {
            var recipe = store.Recipes.First(r => r.Id == line.RecipeId);
            var portions = recipe.NumberOfPortions is > 0 ? recipe.NumberOfPortions.Value : 1;
            Add(recipe, (line.Portions ?? portions) / portions);
        }

        var list = new List<Ingredient>();
        foreach (var (ingredientId, (type, quantity)) in needed)
        {
            var stored = store.Ingredients.First(i => i.Id == ingredientId);
            var ingredient = new Ingredient();
            ingredient.MapInput(stored);
            ingredient.QuantityType = type;
            ingredient.RequiredQuantity = quantity;
            // The stock is in the ingredient's own unit: it only counts when the need is in that unit too.
            if (takeInventoryInfoAccount && type == stored.QuantityType)
                ingredient.RequiredQuantity -= ingredient.QuantityInStock ?? 0;
            if (ingredient.RequiredQuantity > 0)
                list.Add(ingredient);
        }
        return Task.FromResult(list.OrderBy(i => i.Category).ThenBy(i => i.Name).ToList());
    }
}

/*
 * Static helpers that open MudBlazor dialogs for recipes, menus, ingredients, kitchens and account
 * tasks. Each one builds DialogOptions and either typed or name-keyed DialogParameters, takes a
 * localized title from LanguagesExtensions.Txt using the caller's UserContext, and calls
 * IDialogService.ShowAsync. Helpers that return a value await the dialog's Result and turn a
 * cancel into null or an empty string. The others either await Result, so the caller resumes only
 * after the dialog closes, or return as soon as the dialog is shown. The edit helpers hand the
 * dialog an object built from the entity by SpawnCopy, MapInput or a new instance, not the
 * caller's own object.
 */
using FoodApp.Frontend.Components.Dialogs;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FoodApp.Frontend.Services
{
    public static class Dialogs
    {
        //Recipes
        public static async Task ShowGenerateRecipeDialog(UserContext userContext, IDialogService DialogService, List<Ingredient> Ingredients, int KitchenId)
        {
            // BackdropClick = false stops a click outside the dialog from closing it. The untyped
            // DialogParameters below are keyed by plain strings, so "Ingredients" and "KitchenId"
            // must match the parameter names on GenerateRecipeDialog; the compiler cannot check
            // them. Result is never awaited, so this task completes once the dialog is shown.
            var options = new DialogOptions { FullWidth = true, BackdropClick = false, CloseButton = true, MaxWidth = MaxWidth.Large };
            var parameters = new DialogParameters();
            parameters.Add("Ingredients", Ingredients);
            parameters.Add("KitchenId", KitchenId);
            await DialogService.ShowAsync<GenerateRecipeDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("GenerateARecipe", userContext), parameters, options);
        }
        public static async Task ShowImportRecipeFromImagesDialog(UserContext userContext, IDialogService DialogService, int KitchenId)
        {
            var options = new DialogOptions { FullWidth = true, BackdropClick = false };
            // The typed parameter form binds KitchenId through a lambda, so a renamed component
            // property breaks the build rather than failing at runtime. Result is not awaited here
            // either.
            var parameters = new DialogParameters<ImportRecipeFromImagesDialog>();
            parameters.Add(x => x.KitchenId, KitchenId);
            await DialogService.ShowAsync<ImportRecipeFromImagesDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("SelectOneOrMoreImages", userContext), parameters, options);
        }

        //MENUS
        public static async Task<Menu?> ShowEditMenuDialog(UserContext userContext, IDialogService DialogService, Menu menu, IEnumerable<Recipe> Recipes)
        {
            // An Id of 0 marks a menu that has not been saved yet, which selects the "AddMenu"
            // title. Any other Id selects "ModifyMenu".
            string title = menu.Id == 0 ? FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("AddMenu", userContext) : FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ModifyMenu", userContext);
            DialogOptions options = new DialogOptions { FullWidth = true, BackdropClick = false, FullScreen = true, CloseButton = true };
            DialogParameters<EditMenuDialog> parameters = new DialogParameters<EditMenuDialog>();
            // The dialog edits this copy rather than the caller's menu. The caller only gets the
            // edited version through the returned value.
            var menuCopy = menu.SpawnCopy();
            parameters.Add(x => x.menu, menuCopy);
            parameters.Add(x => x.recipes, Recipes);
            IDialogReference dialog = await DialogService.ShowAsync<EditMenuDialog>(title, parameters, options);
            DialogResult result = await dialog.Result;
            if (result.Canceled) return null;
            // `as` also gives null when Data is not a Menu, so callers cannot tell that case apart
            // from a cancel.
            return result.Data as Menu;
        }

        //GENERIC
        public static async Task<string?> ShowTextInputDialog(IDialogService DialogService, string prompt)
        {
            var options = new DialogOptions { FullWidth = true, BackdropClick = false };
            // No parameters are passed; the prompt only appears as the dialog title.
            var dialog = await DialogService.ShowAsync<TextInputDialog>(prompt, options);
            var result = await dialog.Result;
            if (result.Canceled) return null;
            // Returns null both when the dialog is cancelled and when Data is not a string.
            return result.Data as string;
        }

        //RECIPES

        public static async Task<Recipe?> ShowEditRecipeDialog(UserContext userContext, IDialogService dialogService, Recipe recipe, List<Ingredient> ingredients)
        {
            // Same title rule as menus: an Id of 0 gives "AddRecipe", any other Id gives
            // "ModifyRecipe".
            string title = recipe.Id == 0 ? FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("AddRecipe", userContext) : FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ModifyRecipe", userContext);
            DialogOptions options = new DialogOptions { FullWidth = true, BackdropClick = false, FullScreen = true, CloseButton = true };
            DialogParameters<EditRecipeDialog> parameters = new DialogParameters<EditRecipeDialog>();
            // The recipe is copied, but the ingredients list is passed as the same list instance
            // the caller holds.
            var recipeCopy = recipe.SpawnCopy();
            parameters.Add(x => x.recipe, recipeCopy);
            parameters.Add(x => x.ingredients, ingredients);
            IDialogReference dialog = await dialogService.ShowAsync<EditRecipeDialog>(title, parameters, options);
            DialogResult result = await dialog.Result;
            if (result.Canceled) return null;
            return result.Data as Recipe;
        }

        public static async Task ShowUpdateImageDialog(UserContext userContext, Recipe recipe, IDialogService dialogService)
        {
            // The close button, Escape key and backdrop click are all disabled, so only the
            // EditRecipeImageDialog component itself can close this dialog. Awaiting Result makes
            // the caller wait until it does.
            DialogOptions options = new() { BackdropClick = false, CloseButton = false, CloseOnEscapeKey = false };
            // The recipe itself, not a copy, goes to the dialog under the key "Recipe".
            var parameters = new DialogParameters { { "Recipe", recipe } };
            var dialog = await dialogService.ShowAsync<EditRecipeImageDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ModifyRecipeImage", userContext), parameters, options);
            await dialog.Result;
        }

        //Ingredients

        public static async Task<Ingredient?> ShowEditIngredientDialog(UserContext userContext, IDialogService dialogService, Ingredient contextItem)
        {
            string title = contextItem.Id == 0 ? FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("AddIngredient", userContext) : FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ModifyIngredient", userContext);
            DialogOptions options = new DialogOptions { FullWidth = true };
            DialogParameters<EditIngredientDialog> parameters = new DialogParameters<EditIngredientDialog>();
            // The dialog works on a new Ingredient filled from contextItem through MapInput, not
            // on contextItem itself.
            var ingredientCopy = new Ingredient();
            ingredientCopy.MapInput(contextItem);
            parameters.Add(x => x.ingredient, ingredientCopy);
            IDialogReference dialog = await dialogService.ShowAsync<EditIngredientDialog>(title, parameters, options);
            DialogResult result = await dialog.Result;
            if (result.Canceled) return null;
            // A direct cast is used here rather than `as`, so Data holding anything other than an
            // Ingredient or null throws InvalidCastException.
            return (Ingredient?)result.Data;
        }

        public static async Task ShowFixIngredientsDialog(UserContext userContext, IDialogService dialogService, int kitchenId, List<Ingredient> ingredients)
        {
            // The collection initializer adds both typed parameters, KitchenId and Ingredients, in
            // one expression.
            var parameters = new DialogParameters<FixIngredientsDialog> { { x=>x.KitchenId, kitchenId }, { x => x.Ingredients, ingredients } };
            var options = new DialogOptions { FullWidth = true, CloseButton = true, BackdropClick = false };
            var dialog = await dialogService.ShowAsync<FixIngredientsDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ReplaceIngredientsInRecipes", userContext), parameters, options);
            await dialog.Result;
        }

        //KITCHENS
        public static async Task<Kitchen?> ShowEditKitchenDialog(UserContext userContext, IDialogService dialogService, Kitchen kitchen)
        {
            // Same title rule as above: an Id of 0 gives "AddKitchen", any other Id gives
            // "ModifyKitchen".
            string title = kitchen.Id == 0 ? FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("AddKitchen", userContext) : FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ModifyKitchen", userContext);
            DialogOptions options = new DialogOptions { MaxWidth = MaxWidth.Large };
            DialogParameters<EditKitchenDialog> parameters = new DialogParameters<EditKitchenDialog>();
            // Only Id and Name are carried into the object the dialog edits; every other Kitchen
            // member keeps its default value.
            var modifiedKitchen = new Kitchen { Id = kitchen.Id, Name = kitchen.Name };
            parameters.Add(x => x.kitchen, modifiedKitchen);
            IDialogReference dialog = await dialogService.ShowAsync<EditKitchenDialog>(title, parameters, options);
            DialogResult result = await dialog.Result;
            if (result.Canceled) return null;
            return (Kitchen?)result.Data;
        }

        public static async Task ShowShareKitchenDialog(UserContext userContext, IDialogService dialogService, Kitchen kitchen)
        {
            var options = new DialogOptions { CloseButton = true, CloseOnEscapeKey = true, MaxWidth = MaxWidth.Medium }; // dialog options
            var parameters = new DialogParameters<ShareKitchenDialog>(); // parameters
            // The caller's kitchen instance itself is passed to the dialog.
            parameters.Add(x => x.kitchen, kitchen);
            var dialog = await dialogService.ShowAsync<ShareKitchenDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ShareAKitchen", userContext), parameters, options); // dlg title and options
            await dialog.Result;
        }

        public static async Task ShowChangePasswordDialog(UserContext userContext, IDialogService dialogService)
        {
            var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true, CloseButton = true, BackdropClick = false }; // dialog options
            // Result is not awaited, so this returns as soon as the dialog is shown.
            await dialogService.ShowAsync<ChangePasswordDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ChangePassword", userContext), options);
        }
        public static async Task<string> ShowImportRecipeByUrlOrTextDialog(UserContext userContext, IDialogService dialogService, int kitchenId)
        {
            var dialog = await dialogService.ShowAsync<ImportRecipeFromTextDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("ImportRecipeFromTextOrUrl", userContext), new DialogOptions { FullWidth = true, BackdropClick = false, CloseButton = true });
            var result = await dialog.Result;
            // A cancel, a null result and a non-string result all become string.Empty, so callers
            // check for an empty string rather than null.
            if (result.Canceled) return  string.Empty;
            return (result.Data as string) ?? string.Empty;
        }
        public static async Task<string> ShowTranslateRecipeDialog(UserContext userContext, IDialogService dialogService)
        {
            // FullWidth = false lets the dialog size itself to its content.
            var dialog = await dialogService.ShowAsync<TranslateRecipeDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("TranslateARecipe", userContext), new DialogOptions { FullWidth = false, BackdropClick = false, CloseButton = true });
            var result = await dialog.Result;
            if (result.Canceled) return string.Empty;
            return (result.Data as string) ?? string.Empty;
        }

        //Ingredients
        public static async Task<Ingredient?> ShowSelectIngredientDialog(UserContext userContext, IDialogService dialogService, int kitchenId, List<Ingredient> ingredients)
        {
            // Only the ingredients list is passed to the dialog.
            var parameters = new DialogParameters<SelectIngredientDialog> {  { x => x.Ingredients, ingredients } };
            var options = new DialogOptions { CloseButton = true, FullWidth = false, MaxWidth = MaxWidth.Large, BackdropClick = false };
            var dialog = await dialogService.ShowAsync<SelectIngredientDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("SelectAnIngredient", userContext), parameters, options);
            var result = await dialog.Result;
            if (result.Canceled) return null;
            return result.Data as Ingredient;
        }
        public static async Task<Ingredient?> ShowSearchIgaDialog(UserContext userContext, IDialogService dialogService, int kitchenId, string query)
        {
            // The query becomes the dialog's InputQuery, alongside the KitchenId.
            var parameters = new DialogParameters<SearchIgaDialog> { { x => x.KitchenId, kitchenId }, { x => x.InputQuery, query } };
            var options = new DialogOptions { CloseButton = true, FullWidth = false, MaxWidth = MaxWidth.ExtraLarge, BackdropClick = false };
            var dialog = await dialogService.ShowAsync<SearchIgaDialog>(FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("SearchIngredientAtIGA", userContext), parameters, options);
            var result = await dialog.Result;
            if (result.Canceled) return null;
            // Returns null on a cancel or when Data is not an Ingredient.
            return result.Data as Ingredient;
        }


    }
}

// Stand-in backend: the routes of the FoodApp server, in the forms the app's clients call them
// (GET + query string, POST + JSON body, multipart for images), and the hosting of the built app.
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Exceptions;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;

namespace FoodApp.Server;

public static class ServerApp
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseStaticWebAssets();
        builder.Services.AddHttpContextAccessor();
        builder.Services.AddSingleton<Store>();
        builder.Services.AddSingleton<Auth>();
        builder.Services.AddSingleton<Texts>();
        builder.Services.AddSingleton<GroceryStandIn>();
        builder.Services.AddScoped<AiStandIn>();
        builder.Services.AddScoped<Session>();
        builder.Services.AddScoped<UserBff>();
        builder.Services.AddScoped<KitchenBff>();
        builder.Services.AddScoped<TrackerBff>();
        builder.Services.Configure<RouteHandlerOptions>(o => o.ThrowOnBadRequest = true);

        var app = builder.Build();
        var gate = new SemaphoreSlim(1);
        // One call at a time on the in-memory data; a refusal is a non-2xx with an ErrorResponseDto body.
        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try
            {
                await next();
            }
            catch (Exception e) when (!context.Response.HasStarted)
            {
                context.Response.StatusCode = e is BffException bff ? bff.StatusCode : e is BadHttpRequestException bad ? bad.StatusCode : 500;
                await context.Response.WriteAsJsonAsync(new ErrorResponseDto { Message = e.Message });
            }
            finally
            {
                gate.Release();
            }
        });

        MapUsers(app.MapGroup("/Users"));
        MapKitchens(app.MapGroup("/Kitchens"));
        MapTrackers(app.MapGroup("/Trackers"));
        app.MapGet("/Billing/Checkout", (string? plan, Texts texts) => BillingStandIn.Checkout(plan, texts));

        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();
        app.MapFallbackToFile("index.html");
        return app;
    }

    private static void MapUsers(RouteGroupBuilder users)
    {
        users.MapPost("AuthenticateWithToken", (UserBff bff, [FromBody] string token) => bff.AuthenticateWithToken(token));
        users.MapPost("Authenticate", (UserBff bff, IUserBff.UserAuth userAuth) => bff.Authenticate(userAuth));
        users.MapPost("AuthenticateWithGoogle", (UserBff bff, [FromBody] string code) => bff.AuthenticateWithGoogle(code));
        users.MapPost("RequestResetPassword", (UserBff bff, [FromBody] string email) => bff.RequestResetPassword(email));
        users.MapPost("ValidateResetPasswordToken", (UserBff bff, [FromBody] string token) => bff.ValidateResetPasswordToken(token));
        users.MapPost("SubmitResetPassword", (UserBff bff, IUserBff.ResetPasswordRequest request) => bff.SubmitResetPassword(request));
        users.MapPost("ChangePassword", (UserBff bff, Session s, IUserBff.ChangePasswordRequest request) => bff.ChangePassword(s.Current, request));
        users.MapGet("GetUserByDisplayName", (UserBff bff, Session s, string username) => bff.GetUserByDisplayName(s.Current, username));
        users.MapGet("GetUser", (UserBff bff, Session s, int userId) => bff.GetUser(s.Current, userId));
        users.MapPost("UpdateUser", (UserBff bff, Session s, IUserBff.UpdateUserRequest request) => bff.UpdateUser(s.Current, request));
        users.MapPost("Register", (UserBff bff, IUserBff.RegisterRequest request) => bff.Register(request));
        users.MapPost("ResendEmail", (UserBff bff, [FromBody] int userId) => bff.ResendEmail(userId));
        users.MapPost("VerifyEmail", (UserBff bff, [FromBody] string verificationCode) => bff.VerifyEmail(verificationCode));
        users.MapGet("Search", (UserBff bff, Session s, string? searchString) => bff.Search(s.Current, searchString ?? ""));
        users.MapGet("GetSubscription", (UserBff bff, Session s) => bff.GetSubscription(s.Current));
        users.MapGet("GetAiCredits", (UserBff bff, Session s) => bff.GetAiCredits(s.Current));
        users.MapGet("GetTransactions", (UserBff bff, Session s) => bff.GetTransactions(s.Current));
        users.MapGet("GetLanguages", (UserBff bff, Session s) => bff.GetLanguages(s.TryCurrent()!));
        users.MapGet("GetLanguage", (UserBff bff, Session s, string? language) => bff.GetLanguage(s.TryCurrent()!, language ?? "fr"));
        users.MapGet("GetDocumentationSections", (UserBff bff, Session s, string? language) => bff.GetDocumentationSections(s.TryCurrent()!, language ?? "fr"));
        users.MapGet("GetDocumentationPage", async (UserBff bff, Session s, string page, string? language) =>
            Results.Json(await bff.GetDocumentationPage(s.TryCurrent()!, page, language ?? "fr")));
    }

    private static void MapKitchens(RouteGroupBuilder kitchens)
    {
        kitchens.MapGet("GetKitchens", (KitchenBff bff, Session s, string? kitchenId) => bff.GetKitchens(s.Current, Int(kitchenId)));
        kitchens.MapGet("GetKitchenMaster", (KitchenBff bff, Session s, int kitchenId) => bff.GetKitchenMaster(s.Current, kitchenId));
        kitchens.MapGet("GetIngredients", (KitchenBff bff, Session s, int kitchenId) => bff.GetIngredients(s.Current, kitchenId));
        kitchens.MapGet("GetRecipes", (KitchenBff bff, Session s, int kitchenId, string? recipeId) => bff.GetRecipes(s.Current, kitchenId, Int(recipeId)));
        kitchens.MapGet("GetRecipeMasters", (KitchenBff bff, Session s, int kitchenId) => bff.GetRecipeMasters(s.Current, kitchenId));
        kitchens.MapGet("GetMenus", (KitchenBff bff, Session s, int kitchenId, string? menuId) => bff.GetMenus(s.Current, kitchenId, Int(menuId)));
        kitchens.MapPost("SaveKitchen", (KitchenBff bff, Session s, IKitchenBff.KitchenSaveInput input) => bff.SaveKitchen(s.Current, input));
        kitchens.MapPost("ToggleShareKitchen", (KitchenBff bff, Session s, IKitchenBff.KitchenToggleShareInput input) => bff.ToggleShareKitchen(s.Current, input));
        kitchens.MapGet("GetKitchenShare", (KitchenBff bff, Session s, int kitchenId) => bff.GetKitchenShare(s.Current, kitchenId));
        kitchens.MapPost("SaveKitchenShare", (KitchenBff bff, Session s, IKitchenBff.KitchenShare input) => bff.SaveKitchenShare(s.Current, input));
        kitchens.MapPost("DeleteKitchen", (KitchenBff bff, Session s, [FromBody] int kitchenId) => bff.DeleteKitchen(s.Current, kitchenId));
        kitchens.MapPost("SaveIngredient", (KitchenBff bff, Session s, Ingredient input) => bff.SaveIngredient(s.Current, input));
        kitchens.MapPost("DeleteIngredient", (KitchenBff bff, Session s, [FromBody] int ingredientId) => bff.DeleteIngredient(s.Current, ingredientId));
        kitchens.MapPost("SaveRecipe", (KitchenBff bff, Session s, Recipe input) => bff.SaveRecipe(s.Current, input));
        kitchens.MapGet("GetRecipeImage", (KitchenBff bff, Session s, int recipeId) => bff.GetRecipeImage(s.Current, recipeId));
        kitchens.MapPost("SaveRecipeImage", async (KitchenBff bff, Session s, HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var file = form.Files.FirstOrDefault() ?? throw new BffException("No image");
            return bff.SaveRecipeImage(s.Current, int.Parse(form["recipeId"]!), file.FileName, await Read(file));
        });
        kitchens.MapPost("ImportRecipeFromImages", async (KitchenBff bff, Session s, HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var images = new List<(string, byte[])>();
            foreach (var file in form.Files)
                images.Add((file.FileName, await Read(file)));
            return await bff.ImportRecipeFromImages(s.Current, int.Parse(form["kitchenId"]!), images);
        });
        kitchens.MapPost("DeleteRecipe", (KitchenBff bff, Session s, [FromBody] int recipeId) => bff.DeleteRecipe(s.Current, recipeId));
        kitchens.MapPost("SaveMenu", (KitchenBff bff, Session s, Menu input) => bff.SaveMenu(s.Current, input));
        kitchens.MapPost("DeleteMenu", (KitchenBff bff, Session s, [FromBody] int menuId) => bff.DeleteMenu(s.Current, menuId));
        kitchens.MapPost("ImportRecipe", (KitchenBff bff, Session s, IKitchenBff.ImportRecipeInput input) => bff.ImportRecipe(s.Current, input));
        kitchens.MapGet("GenerateRecipeThumbnail", (KitchenBff bff, Session s, int recipeId, string? style) => bff.GenerateRecipeThumbnail(s.Current, recipeId, style ?? ""));
        kitchens.MapPost("TranslateRecipe", (KitchenBff bff, Session s, string destinationLanguage, bool translateIngredients, [FromBody] int recipeId) =>
            bff.TranslateRecipe(s.Current, recipeId, destinationLanguage, translateIngredients));
        kitchens.MapGet("GetIngredientFull", (KitchenBff bff, Session s, int kitchenId, int ingredientId) => bff.GetIngredientFull(s.Current, kitchenId, ingredientId));
        kitchens.MapGet("FillNutritionalValues", (KitchenBff bff, Session s, int kitchenId, int ingredientId) => bff.FillNutritionalValues(s.Current, kitchenId, ingredientId));
        kitchens.MapGet("SearchGroceriesSite", (KitchenBff bff, Session s, string? search, string? site) => bff.SearchGroceriesSite(s.Current, search ?? "", site ?? "iga"));
        kitchens.MapGet("GetShoppingList", (KitchenBff bff, Session s, int kitchenId, string? recipeId, string? menuId, bool? takeInventoryInfoAccount) =>
            bff.GetShoppingList(s.Current, kitchenId, Int(recipeId), Int(menuId), takeInventoryInfoAccount ?? true));
        kitchens.MapGet("GetAiAuditLogs", (KitchenBff bff, Session s) => bff.GetAiAuditLogs(s.Current));
        kitchens.MapPost("GenerateRecipe", (KitchenBff bff, Session s, IKitchenBff.GenerateRecipeInput input) => bff.GenerateRecipe(s.Current, input));
        kitchens.MapPost("FixIngredient", (KitchenBff bff, Session s, IKitchenBff.FixIngredientInput input) => bff.FixIngredient(s.Current, input));
    }

    private static void MapTrackers(RouteGroupBuilder trackers)
    {
        trackers.MapPost("AddBodyMeasure", (TrackerBff bff, Session s, BodyMeasure measure) => bff.AddBodyMeasure(s.Current, measure));
        trackers.MapGet("GetBodyMeasures", (TrackerBff bff, Session s, string? measureType, string? startDate, string? endDate) =>
            bff.GetBodyMeasures(s.Current, Enum.TryParse<BodyMeasureType>(measureType, out var type) ? type : null, Date(startDate), Date(endDate)));
    }

    // The clients send an empty value for a null id ("kitchenId=").
    private static int? Int(string? value) => int.TryParse(value, out var id) ? id : null;

    private static DateTime? Date(string? value) => DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, out var date) ? date : null;

    private static async Task<byte[]> Read(IFormFile file)
    {
        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        return stream.ToArray();
    }
}

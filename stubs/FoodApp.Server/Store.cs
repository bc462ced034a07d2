// Stand-in backend: the in-memory data of the FoodApp server.
using FoodApp.Shared.Entities;
using FoodApp.Shared.Entities.Finance;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Server;

public class Store
{
    private int _nextId = 1;

    public int NextId() => Interlocked.Increment(ref _nextId);

    public List<User> Users { get; } = new();
    /// <summary>Kitchens without children; ingredients, recipes and menus are kept apart and joined when read.</summary>
    public List<Kitchen> Kitchens { get; } = new();
    public List<Ingredient> Ingredients { get; } = new();
    /// <summary>Recipes with their lines; a line's Ingredient is filled when read.</summary>
    public List<Recipe> Recipes { get; } = new();
    /// <summary>Menus with their lines; a line's Recipe is filled when read.</summary>
    public List<Menu> Menus { get; } = new();
    public List<RecipeImage> RecipeImages { get; } = new();
    public List<BodyMeasure> BodyMeasures { get; } = new();
    public List<AiAuditLog> AiAuditLogs { get; } = new();

    // Billing (Stripe stand-in): nothing is ever paid here, so these stay empty unless a test's own call fills them.
    public List<Subscription> Subscriptions { get; } = new();
    public List<AiCredit> AiCredits { get; } = new();
    public List<(int UserId, IUserBff.Transaction Transaction)> Transactions { get; } = new();
}

public class BffException(string message, int statusCode = 400) : Exception(message)
{
    public int StatusCode { get; } = statusCode;
}

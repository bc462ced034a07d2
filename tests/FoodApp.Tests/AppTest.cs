using Blazor.Analytics;
using Blazored.LocalStorage;
using Bunit;
using FoodApp.Frontend;
using FoodApp.Frontend.Services;
using FoodApp.Server;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using Microsoft.Extensions.Caching.Memory;
using MudBlazor;
using MudBlazor.Services;
using System.Net;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FoodApp.Tests;

/// <summary>The stub server, started once on 127.0.0.1 for the whole test run.</summary>
public static class TestServer
{
    /// <summary>
    /// Built on first use and shared by every test in the run. The Lazy factory cannot await, so
    /// the server is started synchronously here.
    /// </summary>
    private static readonly Lazy<WebApplication> App = new(() =>
    {
        // Port 0 lets the system choose a free port. The real address is therefore only known
        // after StartAsync.
        var app = ServerApp.Build(["--urls=http://127.0.0.1:0", "--contentRoot=" + AppContext.BaseDirectory]);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    });

    /// <summary>
    /// This reads the address actually bound once the server has started. The trailing "/" makes
    /// relative paths such as "Users/Register" resolve under the server root.
    /// </summary>
    public static string BaseUri => App.Value.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";

    public static Store Store => App.Value.Services.GetRequiredService<Store>();
}

/// <summary>A NavigationManager on the stub server's address, so that the app's clients reach it.</summary>
public class ServerNavigationManager : NavigationManager
{
    /// <summary>
    /// The base URI and the current URI both start at the server root.
    /// </summary>
    public ServerNavigationManager(string baseUri) => Initialize(baseUri, baseUri);

    /// <summary>Whether the last navigation asked the browser for a full page load.</summary>
    public bool ForceLoaded { get; private set; }

    /// <summary>
    /// There is no browser here. This records ForceLoad, moves Uri and raises LocationChanged so
    /// the router renders the new path.
    /// </summary>
    protected override void NavigateToCore(string uri, NavigationOptions options)
    {
        ForceLoaded = options.ForceLoad;
        Uri = ToAbsoluteUri(uri).ToString();
        NotifyLocationChanged(false);
    }
}

/// <summary>The app as Program joins it (same services), rendered with bUnit and talking to the stub server.</summary>
public abstract class AppTest : BunitContext, IDisposable
{
    // MudBlazor's services are only disposed asynchronously.
    void IDisposable.Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();

    /// <summary>
    /// Field initializers run before the constructor, so this first touch of TestServer starts the
    /// server before any service is registered.
    /// </summary>
    protected readonly NavigationManager Navigation = new ServerNavigationManager(TestServer.BaseUri);

    protected AppTest()
    {
        // In Loose mode, JS calls nobody set up return defaults instead of throwing. Only the
        // window size gets a fixed, non-zero answer of 1400 by 900.
        JSInterop.Mode = JSRuntimeMode.Loose;
        JSInterop.Setup<BrowserWindowSize>("mudResizeListener.getBrowserWindowSize").SetResult(new BrowserWindowSize { Width = 1400, Height = 900 });
        Services.AddMudServices();
        Services.AddBlazoredLocalStorage();
        Services.AddMemoryCache();
        // These are singletons, so the UserContext the login page fills is the same instance the
        // UserContext property reads.
        Services.AddSingleton<UserContext>();
        Services.AddSingleton<AuthenticationService>();
        Services.AddSingleton<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
        Services.AddAuthorizationCore();
        Services.AddSingleton<IAnalytics, ConsoleAnalytics>();
        // The test and the app share one NavigationManager, so Go and RenderApp move the page the
        // app shows.
        Services.AddSingleton(Navigation);
        using var http = new HttpClient { BaseAddress = new Uri(TestServer.BaseUri) };
        // The "fr" texts are loaded before any render, because the tests match French labels such
        // as "Connexion".
        LanguagesManager.LoadLanguageFromUrl(http, "/Users/GetLanguage", "fr").GetAwaiter().GetResult();
    }

    protected UserContext UserContext => Services.GetRequiredService<UserContext>();

    /// <summary>
    /// Renders wait on HTTP calls to the server, so assertions are retried for up to 10 seconds.
    /// </summary>
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>The app's own clients, for what a test sets up before the page it tries.</summary>
    protected async Task<Hubs> Clients()
    {
        var hubs = new Hubs(Navigation, UserContext, Services.GetRequiredService<IMemoryCache>(), Services.GetRequiredService<ISnackbar>());
        await hubs.Initialize();
        return hubs;
    }

    /// <summary>A kitchen of the logged-in user with ingredients, each "name:quantity type:stock:grams per cup".</summary>
    protected async Task<Kitchen> KitchenWith(params (string Name, FoodApp.Shared.Enums.QuantityType Type, decimal Stock, decimal GramsPerCup)[] ingredients)
    {
        var hubs = await Clients();
        var kitchen = await hubs.Kitchens.SaveKitchen(UserContext, new IKitchenBff.KitchenSaveInput(null, [], "Chez Marie"));
        // The returned kitchen holds only the ingredients saved below, in the order given.
        kitchen.Ingredients = new();
        foreach (var (name, type, stock, gramsPerCup) in ingredients)
            kitchen.Ingredients.Add(await hubs.Kitchens.SaveIngredient(UserContext, new Ingredient
                { KitchenId = kitchen.Id, Name = name, Category = "Épicerie", QuantityType = type, QuantityInStock = stock, GramsPerCup = gramsPerCup }));
        return kitchen;
    }

    /// <summary>
    /// Decoding entities lets assertions match accented or quoted text as plain characters.
    /// </summary>
    protected static string Text(IRenderedComponent<App> cut) => WebUtility.HtmlDecode(cut.Markup);

    protected static void Shows(IRenderedComponent<App> cut, string text) => cut.WaitForAssertion(() => Assert.Contains(text, Text(cut)), Wait);

    /// <summary>The input of the field with that label.</summary>
    protected static AngleSharp.Dom.IElement Field(IRenderedComponent<App> cut, string label, string scope = "")
    {
        AngleSharp.Dom.IElement? input = null;
        // First throws until the field exists, so WaitForAssertion retries it. A trailing '*' is
        // stripped so a required field matches its bare label.
        cut.WaitForAssertion(() => input = cut.FindAll(scope + " .mud-input-control")
            .First(c => WebUtility.HtmlDecode(c.QuerySelector("label")?.TextContent ?? "").Trim().TrimEnd('*') == label).QuerySelector("input"), Wait);
        return input!;
    }

    /// <summary>Turns on the switch or check box with that label.</summary>
    protected static void Check(IRenderedComponent<App> cut, string label) =>
        cut.WaitForAssertion(() => cut.FindAll("label").First(l => WebUtility.HtmlDecode(l.TextContent).Trim() == label && l.QuerySelector("input") != null)
            .QuerySelector("input")!.Change(true), Wait);

    /// <summary>
    /// This recipe is not saved. Its ingredients need their Ids already, and the lines are numbered
    /// from 1: two lines get 1 and 2.
    /// </summary>
    protected static Recipe RecipeOf(Kitchen kitchen, string name, params (Ingredient Ingredient, decimal Quantity, FoodApp.Shared.Enums.QuantityType Type)[] lines) => new()
    {
        KitchenId = kitchen.Id, Name = name, NumberOfPortions = 4,
        RecipeIngredients = lines.Select((l, i) => new RecipeIngredient { IngredientId = l.Ingredient.Id, Quantity = l.Quantity, QuantityType = l.Type, OrderInRecipe = i + 1 }).ToList(),
    };

    /// <summary>Opens a MudSelect and picks the item with that text.</summary>
    protected static void Pick(IRenderedComponent<App> cut, string select, string item)
    {
        // The list items only exist inside the open popover after this click.
        cut.WaitForElement(select + " div.mud-input-control.mud-select").Click();
        cut.WaitForAssertion(() => cut.FindAll(".mud-popover-open .mud-list-item").First(i => WebUtility.HtmlDecode(i.TextContent).Trim() == item).Click(), Wait);
    }

    /// <summary>The buttons of the page that are not in the app bar (the add button of a toolbar has no text).</summary>
    protected static AngleSharp.Dom.IElement Fab(IRenderedComponent<App> cut, int index = 0) =>
        cut.FindAll("button.mud-fab").Where(b => b.Closest("header") == null).ElementAt(index);

    protected static void Click(IRenderedComponent<App> cut, string text, string scope = "") =>
        cut.WaitForAssertion(() => cut.FindAll(scope + " button").First(b => WebUtility.HtmlDecode(b.TextContent).Trim() == text && !b.HasAttribute("disabled")).Click(), Wait);

    protected IRenderedComponent<App> RenderApp(string path)
    {
        // Navigating before Render makes the first render show this path.
        Navigation.NavigateTo(path);
        return Render<App>();
    }

    /// <summary>
    /// Navigating after render re-renders the app, which has to run on the renderer's dispatcher.
    /// </summary>
    protected void Go(string path) => Renderer.Dispatcher.InvokeAsync(() => Navigation.NavigateTo(path)).GetAwaiter().GetResult();

    /// <summary>A new verified user, through the server's own calls; its verification code is read from the store as the e-mail would carry it.</summary>
    protected static async Task<string> NewUser(string password = "motdepasse1")
    {
        // The store outlives each test, so every new user needs a unique e-mail.
        var email = $"{Guid.NewGuid():N}@example.com";
        using var http = new HttpClient { BaseAddress = new Uri(TestServer.BaseUri) };
        await http.PostAsJsonAsync("Users/Register", new IUserBff.RegisterRequest(email, password, "Marie", "Tremblay"));
        // The response of Register is not checked; a failed register makes First throw here.
        var code = TestServer.Store.Users.First(u => u.Email == email).VerificationCode;
        await http.PostAsJsonAsync("Users/VerifyEmail", code);
        return email;
    }

    /// <summary>Logs in through the Login page, then shows the page asked.</summary>
    protected async Task<IRenderedComponent<App>> LoggedIn(string path, string? email = null, string password = "motdepasse1")
    {
        email ??= await NewUser(password);
        var cut = RenderApp("/User/Login");
        LogIn(cut, email, password);
        Go(path);
        return cut;
    }

    protected void LogIn(IRenderedComponent<App> cut, string email, string password)
    {
        cut.WaitForElement("input[type=password]");
        // The second-to-last input is taken as the e-mail field, so this depends on the order of
        // the login page's inputs.
        cut.FindAll("input")[^2].Change(email);
        cut.Find("input[type=password]").Input(password);
        cut.FindAll("button").First(b => b.TextContent.Trim() == "Connexion").Click();
        try { cut.WaitForAssertion(() => Assert.NotNull(UserContext.User), TimeSpan.FromSeconds(10)); }
        catch { Console.WriteLine(cut.Markup); throw; }
    }
}

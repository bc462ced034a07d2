using Blazor.Analytics;
using Blazored.LocalStorage;
using Bunit;
using FoodApp.Frontend;
using FoodApp.Frontend.Services;
using FoodApp.Server;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using MudBlazor.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FoodApp.Tests;

/// <summary>The stub server, started once on 127.0.0.1 for the whole test run.</summary>
public static class TestServer
{
    private static readonly Lazy<WebApplication> App = new(() =>
    {
        var app = ServerApp.Build(["--urls=http://127.0.0.1:0", "--contentRoot=" + AppContext.BaseDirectory]);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    });

    public static string BaseUri => App.Value.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";

    public static Store Store => App.Value.Services.GetRequiredService<Store>();
}

/// <summary>A NavigationManager on the stub server's address, so that the app's clients reach it.</summary>
public class ServerNavigationManager : NavigationManager
{
    public ServerNavigationManager(string baseUri) => Initialize(baseUri, baseUri);

    protected override void NavigateToCore(string uri, NavigationOptions options)
    {
        Uri = ToAbsoluteUri(uri).ToString();
        NotifyLocationChanged(false);
    }
}

/// <summary>The app as Program joins it (same services), rendered with bUnit and talking to the stub server.</summary>
public abstract class AppTest : BunitContext, IDisposable
{
    // MudBlazor's services are only disposed asynchronously.
    void IDisposable.Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();

    protected readonly NavigationManager Navigation = new ServerNavigationManager(TestServer.BaseUri);

    protected AppTest()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
        Services.AddBlazoredLocalStorage();
        Services.AddMemoryCache();
        Services.AddSingleton<UserContext>();
        Services.AddSingleton<AuthenticationService>();
        Services.AddSingleton<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
        Services.AddAuthorizationCore();
        Services.AddSingleton<IAnalytics, ConsoleAnalytics>();
        Services.AddSingleton(Navigation);
        using var http = new HttpClient { BaseAddress = new Uri(TestServer.BaseUri) };
        LanguagesManager.LoadLanguageFromUrl(http, "/Users/GetLanguage", "fr").GetAwaiter().GetResult();
    }

    protected UserContext UserContext => Services.GetRequiredService<UserContext>();

    protected IRenderedComponent<App> RenderApp(string path)
    {
        Navigation.NavigateTo(path);
        return Render<App>();
    }

    protected void Go(string path) => Renderer.Dispatcher.InvokeAsync(() => Navigation.NavigateTo(path)).GetAwaiter().GetResult();

    /// <summary>A new verified user, through the server's own calls; its verification code is read from the store as the e-mail would carry it.</summary>
    protected static async Task<string> NewUser(string password = "motdepasse1")
    {
        var email = $"{Guid.NewGuid():N}@example.com";
        using var http = new HttpClient { BaseAddress = new Uri(TestServer.BaseUri) };
        await http.PostAsJsonAsync("Users/Register", new IUserBff.RegisterRequest(email, password, "Marie", "Tremblay"));
        var code = TestServer.Store.Users.First(u => u.Email == email).VerificationCode;
        await http.PostAsJsonAsync("Users/VerifyEmail", code);
        return email;
    }

    /// <summary>Logs in through the Login page, then shows the page asked.</summary>
    protected async Task<IRenderedComponent<App>> LoggedIn(string path, string? email = null, string password = "motdepasse1")
    {
        email ??= await NewUser(password);
        var cut = RenderApp("/User/Login");
        cut.WaitForElement("input[type=password]");
        cut.FindAll("input")[^2].Change(email);
        cut.Find("input[type=password]").Input(password);
        cut.FindAll("button").First(b => b.TextContent.Trim() == "Connexion").Click();
        try { cut.WaitForAssertion(() => Assert.NotNull(UserContext.User), TimeSpan.FromSeconds(10)); }
        catch { Console.WriteLine(cut.Markup); throw; }
        Go(path);
        return cut;
    }
}

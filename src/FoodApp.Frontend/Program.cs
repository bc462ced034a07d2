/*
 * Starts the WebAssembly client: mounts App and HeadOutlet, registers MudBlazor, local storage,
 * caching, authentication and console analytics services, tries to load the French texts, then
 * runs the host.
 */
using Blazor.Analytics;
using Blazored.LocalStorage;
using FoodApp.Frontend;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddMudServices();
builder.Services.AddBlazoredLocalStorage();
builder.Services.AddMemoryCache();
// Singletons live as long as the app in the browser, so every component shares UserContext and the
// authentication services. AuthenticationStateProvider resolves to
// CustomAuthenticationStateProvider.
builder.Services.AddSingleton<UserContext>();
builder.Services.AddSingleton<AuthenticationService>();
builder.Services.AddSingleton<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
builder.Services.AddAuthorizationCore();
builder.Services.AddSingleton<IAnalytics, ConsoleAnalytics>();

// The pages seen before logging in show their text in the default language.
try
{
    using var http = new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) };
    await LanguagesManager.LoadLanguageFromUrl(http, "/Users/GetLanguage", "fr");
}
catch (Exception e)
{
    // A failed load only prints its message; the app still starts, and Txt then shows each key as
    // its own text.
    Console.WriteLine(e.Message);
}

await builder.Build().RunAsync();

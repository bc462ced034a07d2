/*
 * Runs the sign-up, log-in, token reload, log-out, password reset and Google callback flows
 * through the rendered app against the stub server, then checks the result both in the markup and
 * in the server's in-memory Store. Each test uses a new e-mail built from a GUID, so accounts from
 * other tests never collide.
 */
using Bunit;
using FoodApp.Frontend;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace FoodApp.Tests;

public class AuthTests : AppTest
{
    /// <summary>
    /// Single throws if the e-mail is missing or present twice, so it also checks that the account
    /// exists exactly once.
    /// </summary>
    private static FoodApp.Shared.Entities.User StoredUser(string email) => TestServer.Store.Users.Single(u => u.Email == email);

    [Fact]
    public void Register_ThenVerifyTheEmail()
    {
        var email = $"{Guid.NewGuid():N}@example.com";
        var cut = RenderApp("/User/Register");
        // The five inputs are filled by position: first name, last name, e-mail, password and its
        // confirmation, which must match or the page keeps the button disabled.
        var inputs = cut.WaitForElements("input.mud-input-slot");
        inputs[0].Change("Marie");
        inputs[1].Change("Tremblay");
        inputs[2].Change(email);
        inputs[3].Change("motdepasse1");
        inputs[4].Change("motdepasse1");
        // Console output is captured during the click because the analytics service writes its
        // events there. It is restored in finally, so a failed wait does not leave Console
        // redirected for later tests.
        var console = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(console);
        try
        {
            // The search is limited to buttons inside .mud-paper, and Click keeps retrying until a
            // matching button is enabled.
            Click(cut, "Inscription", ".mud-paper");
            cut.WaitForAssertion(() => Assert.EndsWith("/User/Login?accountCreated=true", Navigation.Uri), Wait);
        }
        finally { Console.SetOut(stdout); }
        Shows(cut, "Votre compte est créé");
        // The analytics event carries no personal data.
        Assert.Contains("[analytics] user_register {}", console.ToString());

        // The link opens the app anew, whose start-up renders the page more than once.
        Go("/User/VerifyEmail/" + StoredUser(email).VerificationCode);
        // A second App is rendered in the same context, so the verify page runs at the URL just
        // set.
        Shows(Render<App>(), "Merci d'avoir vérifié votre courriel");
        // The server's VerifyEmail sets IsVerified only when the code matches a stored
        // VerificationCode.
        Assert.True(StoredUser(email).IsVerified);
    }

    [Fact]
    public async Task LogIn_StaysLoggedInThroughTheToken_ThenLogsOut()
    {
        var cut = await LoggedIn("/");
        Shows(cut, "Ajouter une cuisine");
        var authentication = Services.GetRequiredService<AuthenticationStateProvider>();
        // Both the authentication state provider and UserContext must report the user as signed
        // in.
        Assert.True((await authentication.GetAuthenticationStateAsync()).User.Identity?.IsAuthenticated);
        Assert.True(UserContext.Claims?.Identity?.IsAuthenticated);
        var token = UserContext.AccessToken!;
        // JSInterop is in loose mode and records every call, so this only checks that the token
        // was stored under the key user_token.
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "localStorage.setItem" && (string)i.Arguments[0]! == "user_token");

        // Reloaded is a separate bUnit context with its own services, so it signs in only through
        // the stored token, not the login page.
        await using (var reloaded = new Reloaded(token))
        {
            var app = reloaded.RenderApp("/Kitchen");
            // The reloaded app must resolve the token to the same user id as the first session.
            app.WaitForAssertion(() => Assert.Equal(UserContext.User!.Id, reloaded.Context.User?.Id), Wait);
            Shows(app, "Ajouter une cuisine");
        }

        Go("/User/Logout");
        cut.WaitForAssertion(() => Assert.EndsWith("/User/Login", Navigation.Uri), Wait);
        // The page is loaded again, so that the app starts signed out.
        Assert.True(((ServerNavigationManager)Navigation).ForceLoaded);
        Assert.Null(UserContext.User);
        Assert.False((await authentication.GetAuthenticationStateAsync()).User.Identity?.IsAuthenticated ?? false);
        Assert.Contains(JSInterop.Invocations, i => i.Identifier == "localStorage.removeItem");
    }

    /// <summary>The app opened again with the token that the last session kept in local storage.</summary>
    private class Reloaded : AppTest
    {
        public Reloaded(string token) => JSInterop.Setup<string>("localStorage.getItem", "user_token").SetResult(token);
        public FoodApp.Shared.Dto.UserContext Context => UserContext;
        /// <summary>
        /// RenderApp is protected in AppTest, so this public wrapper lets the enclosing test call
        /// it on another instance.
        /// </summary>
        public new IRenderedComponent<App> RenderApp(string path) => base.RenderApp(path);
    }

    [Fact]
    public async Task ResetPassword_ByTheLinkSent_ThenLogInWithTheNewOne()
    {
        var email = await NewUser();
        var cut = RenderApp("/User/ResetPassword");
        cut.WaitForElement("input.mud-input-slot").Change(email);
        Click(cut, "Envoyer le lien");
        Shows(cut, "Un lien pour changer votre mot de passe");

        // The app first leaves the reset page, so the token link arrives as a navigation from
        // another page.
        Go("/Home");
        Go("/User/ResetPassword?token=" + StoredUser(email).ResetPasswordToken);
        // The two password fields appear only once the token is accepted.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("input[type=password]").Count), Wait);
        foreach (var input in cut.FindAll("input[type=password]"))
            input.Change("nouveau123");
        Click(cut, "Réinitialiser le mot de passe", ".mud-paper");
        Shows(cut, "Votre mot de passe est changé");

        Go("/User/Login");
        LogIn(cut, email, "nouveau123");
        Assert.Equal(email, UserContext.User!.Email);
    }

    [Fact]
    public void GoogleCallback_LogsInWithTheAccount()
    {
        // The stub treats the code as the e-mail and creates a verified account for an unknown
        // one.
        var email = $"{Guid.NewGuid():N}@gmail.example";
        var cut = RenderApp("/User/GoogleLoginCallback?code=" + email);
        cut.WaitForAssertion(() => Assert.Equal(email, UserContext.User?.Email), Wait);
        cut.WaitForAssertion(() => Assert.Equal(TestServer.BaseUri, Navigation.Uri), Wait);
    }
}

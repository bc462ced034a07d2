/*
 * Drives refusals through the rendered app: bad log-ins, a duplicate sign-up, bad reset requests
 * and tokens, mismatched passwords, empty names in dialogs and a bodyless HTTP error. Each case
 * checks the French message shown and then confirms in the server's Store that nothing changed.
 */
using Bunit;
using System.Net.Http.Json;
using FoodApp.Shared.Interfaces;
using FoodApp.Frontend.Services;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace FoodApp.Tests;

/// <summary>What the app refuses (log in, sign-up, reset, empty names, a refusal with no body) and how it says so.</summary>
public class ErrorPathTests : AppTest
{
    [Fact]
    public async Task LogIn_RefusesAWrongPasswordAndAnUnverifiedAccount()
    {
        // The account is verified, so the wrong password alone triggers the refusal.
        var email = await NewUser();
        var cut = RenderApp("/User/Login");
        cut.WaitForElement("input[type=password]");
        Field(cut, "Courriel").Change(email);
        cut.Find("input[type=password]").Input("mauvais");
        Click(cut, "Connexion", ".mud-paper");
        Shows(cut, "Courriel ou mot de passe erroné");
        Assert.Null(UserContext.User);

        // This account is registered over HTTP but never verified, so the server answers with its
        // id and the not-verified error.
        var unverified = $"{Guid.NewGuid():N}@example.com";
        using var http = new HttpClient { BaseAddress = new Uri(TestServer.BaseUri) };
        await http.PostAsJsonAsync("Users/Register", new IUserBff.RegisterRequest(unverified, "motdepasse1", "Paul", "Roy"));
        Field(cut, "Courriel").Change(unverified);
        cut.Find("input[type=password]").Input("motdepasse1");
        Click(cut, "Connexion", ".mud-paper");
        Shows(cut, "Votre courriel n'est pas encore vérifié.");
        // The resend works only for an unverified account; for any other id the server throws a
        // 404.
        Click(cut, "Renvoyer le courriel");
        Shows(cut, "Le courriel de vérification a été renvoyé.");
        Assert.Null(UserContext.User);
    }

    [Fact]
    public async Task Register_RefusesAnEmailUsedTwice_AndPasswordsThatDontMatch()
    {
        var email = await NewUser();
        var cut = RenderApp("/User/Register");
        var inputs = cut.WaitForElements("input.mud-input-slot");
        inputs[0].Change("Paul");
        inputs[1].Change("Roy");
        inputs[2].Change(email);
        inputs[3].Change("motdepasse1");
        // The mismatch is caught on the page before any call, and the submit button stays
        // disabled.
        inputs[4].Change("autre");
        Shows(cut, "Les mots de passe ne correspondent pas");
        Assert.True(cut.FindAll(".mud-paper button").Single(b => b.TextContent.Trim() == "Inscription").HasAttribute("disabled"));

        // With a matching confirmation the form submits, and the server refuses the e-mail because
        // its lookup ignores case and surrounding spaces.
        cut.FindAll("input.mud-input-slot")[4].Change("motdepasse1");
        Click(cut, "Inscription", ".mud-paper");
        Shows(cut, "Ce courriel est déjà utilisé par un compte.");
        // Only one account with that e-mail must remain in the Store.
        Assert.Single(TestServer.Store.Users, u => u.Email == email);
    }

    [Fact]
    public async Task ResetPassword_RefusesAnUnknownEmailABadTokenAndPasswordsThatDontMatch()
    {
        var email = await NewUser();
        var cut = RenderApp("/User/ResetPassword");
        cut.WaitForElement("input.mud-input-slot").Change("personne@example.com");
        Click(cut, "Envoyer le lien");
        Shows(cut, "Aucun compte n'utilise ce courriel.");

        // An unknown token finds no user, so the page shows the error and no password fields.
        Go("/User/ResetPassword?token=mauvais");
        Shows(cut, "Ce lien est invalide ou expiré.");
        Assert.Empty(cut.FindAll("input[type=password]"));

        // Going through /Home and back without a token brings the request form back.
        Go("/Home");
        Go("/User/ResetPassword");
        cut.WaitForElement("input.mud-input-slot").Change(email);
        Click(cut, "Envoyer le lien");
        Shows(cut, "Un lien pour changer");
        Go("/Home");
        Go("/User/ResetPassword?token=" + TestServer.Store.Users.Single(u => u.Email == email).ResetPasswordToken);
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("input[type=password]").Count), Wait);
        cut.FindAll("input[type=password]")[0].Change("nouveau123");
        cut.FindAll("input[type=password]")[1].Change("autre1234");
        Click(cut, "Réinitialiser le mot de passe", ".mud-paper");
        Shows(cut, "Les mots de passe ne correspondent pas");
        // The original password must still work, showing that the mismatched pair never reached
        // the server.
        Assert.True(FoodApp.Server.Auth.CheckPassword(TestServer.Store.Users.Single(u => u.Email == email), "motdepasse1"));
    }

    [Fact]
    public async Task ARefusalWithNoBody_ShowsItsStatus()
    {
        var snackbar = Services.GetRequiredService<ISnackbar>();
        // The base path nowhere/ sends the client's POST to a route that answers 405 with no body.
        // The client must then return null and show the status code and reason phrase in a
        // snackbar.
        var users = new UserServerClient(new ServerNavigationManager(TestServer.BaseUri + "nowhere/"), UserContext, snackbar);
        Assert.Null(await users.Register(new IUserBff.RegisterRequest("paul@example.com", "motdepasse1", "Paul", "Roy")));
        Assert.Contains(snackbar.ShownSnackbars, s => s.Message == "405 Method Not Allowed");
    }

    [Fact]
    public async Task EmptyNames_AreRefusedByTheirDialogs()
    {
        var cut = await LoggedIn("/");
        // With no arguments this creates an empty kitchen, so any saved item would show up under
        // its id.
        var kitchen = await KitchenWith();
        foreach (var (page, message) in new[] { ("Ingredients", "Le nom de l'ingrédient ne peut pas être vide"), ("Recipes", "Le nom de la recette ne peut pas être vide"), ("Menus", "Le nom du menu ne peut pas être vide") })
        {
            Go($"/Kitchen/{kitchen.Id}/{page}");
            // The click is retried until the page's first button outside the app bar is rendered.
            cut.WaitForAssertion(() => Fab(cut).Click(), Wait);
            Click(cut, "Ajouter", ".mud-dialog-actions");
            Shows(cut, message);
            // The dialog must stay open after the refusal.
            Assert.NotEmpty(cut.FindAll(".mud-dialog"));
            // Cancelling closes the dialog before the next page is opened.
            Click(cut, "Annuler", ".mud-dialog-actions");
        }
        Assert.DoesNotContain(TestServer.Store.Ingredients, i => i.KitchenId == kitchen.Id);
        Assert.DoesNotContain(TestServer.Store.Recipes, r => r.KitchenId == kitchen.Id);
        Assert.DoesNotContain(TestServer.Store.Menus, m => m.KitchenId == kitchen.Id);
    }
}

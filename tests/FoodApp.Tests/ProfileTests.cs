/*
 * Tests the profile page, the password change dialog and the subscriptions page against the test
 * server's store. Picking English on the profile changes the texts before anything is saved, and
 * the first floating button then stores both the language and the name. The password dialog
 * refuses a mismatched confirmation and accepts a matching one.
 */
using Bunit;
using FoodApp.Shared.Entities.Finance;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Tests;

public class ProfileTests : AppTest
{
    [Fact]
    public async Task Profile_SavesAndSwitchesTheLanguage()
    {
        var cut = await LoggedIn("/User/ProfileEdit");
        Shows(cut, "Mon profil");
        Field(cut, "Prénom").Change("Marie-Ève");
        Pick(cut, "", "English");
        // The texts switch to English as soon as the language is picked, before the save.
        Shows(cut, "My profile");
        Fab(cut, 0).Click();

        var stored = TestServer.Store.Users.Single(u => u.Id == UserContext.User!.Id);
        // The save completes asynchronously, so the stored language is polled before the name is
        // checked.
        cut.WaitForAssertion(() => Assert.Equal("en", stored.Language), Wait);
        Assert.Equal("Marie-Ève", stored.FirstName);
    }

    [Fact]
    public async Task ChangePassword_ChecksTheNewOnesThenChangesIt()
    {
        var cut = await LoggedIn("/User/ProfileEdit");
        Click(cut, "Changer le mot de passe");
        var passwords = cut.WaitForElements(".mud-dialog input[type=password]");
        passwords[0].Change("motdepasse1");
        passwords[1].Change("nouveau123");
        // The third field differs from the second, which makes the dialog refuse with the mismatch
        // message.
        passwords[2].Change("autre1234");
        Click(cut, "Changer le mot de passe", ".mud-dialog");
        Shows(cut, "Les mots de passe ne correspondent pas");

        cut.FindAll(".mud-dialog input[type=password]")[2].Change("nouveau123");
        Click(cut, "Changer le mot de passe", ".mud-dialog");
        Shows(cut, "Mot de passe changé.");
        // The stored user is checked with the server's Auth.CheckPassword, proving the new
        // password was saved.
        Assert.True(FoodApp.Server.Auth.CheckPassword(TestServer.Store.Users.Single(u => u.Id == UserContext.User!.Id), "nouveau123"));
    }

    [Fact]
    public async Task Subscriptions_ShowThePlanCreditsAndTransactions()
    {
        var cut = await LoggedIn("/User/Subscriptions");
        Shows(cut, "Vous n'avez pas d'abonnement.");
        Shows(cut, "Aucune transaction.");

        // Nothing can be paid here: the test's own call sets what billing would have recorded.
        var userId = UserContext.User!.Id;
        TestServer.Store.Subscriptions.Add(new Subscription { UserId = userId, PlanId = "premium-monthly", Status = "active", StartDate = DateTime.Today });
        TestServer.Store.AiCredits.Add(new AiCredit { UserId = userId, Amount = 250, AtDate = DateTime.Today, Note = "Premium" });
        TestServer.Store.Transactions.Add((userId, new IUserBff.Transaction { Date = DateTime.Today, Description = "Premium - Par mois", Amount = 5.99m }));
        // Leaving for /Help and returning renders the subscriptions page again, so it reads the
        // rows just added to the store.
        Go("/Help");
        Go("/User/Subscriptions");
        Shows(cut, "Premium - Par mois");
        Shows(cut, "crédits AI: 250");
        Shows(cut, "5.99 €");
    }
}

/*
 * Tests the kitchen list and the kitchen page: a kitchen is created, renamed, shared with another
 * registered user and deleted through dialogs, with each step checked in the store. On a kitchen
 * card the icon buttons are used by position: the first renames, the second shares and the third
 * deletes.
 */
using Bunit;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Tests;

public class KitchenTests : AppTest
{
    [Fact]
    public async Task Kitchens_AddRenameShareDelete()
    {
        // NewUser yields the friend's email, which the share dialog takes and which the store's
        // users are matched on.
        var friend = await NewUser();
        var cut = await LoggedIn("/Kitchen");
        Click(cut, "Ajouter une cuisine");
        cut.WaitForElement(".mud-dialog input").Change("Chez Marie");
        Click(cut, "Ajouter", ".mud-dialog");
        Shows(cut, "Chez Marie");
        var kitchen = TestServer.Store.Kitchens.Single(k => k.OwnerUserId == UserContext.User!.Id);

        cut.FindAll(".mud-paper button.mud-icon-button")[0].Click();
        cut.WaitForElement(".mud-dialog input").Change("Chez Marie et Paul");
        Click(cut, "Modifier", ".mud-dialog");
        Shows(cut, "Chez Marie et Paul");
        Assert.Equal("Chez Marie et Paul", kitchen.Name);

        cut.FindAll(".mud-paper button.mud-icon-button")[1].Click();
        Field(cut, "Courriel", ".mud-dialog").Input(friend);
        Click(cut, "Partager", ".mud-dialog");
        Shows(cut, friend);
        Assert.Contains(TestServer.Store.Users.Single(u => u.Email == friend).Id, kitchen.UserIds);
        // The share dialog is still open after sharing, so it is closed before the card's third
        // button is clicked.
        cut.Find(".mud-dialog button[aria-label='Close dialog']").Click();

        cut.WaitForAssertion(() => cut.FindAll(".mud-paper button.mud-icon-button")[2].Click(), Wait);
        Click(cut, "Oui");
        cut.WaitForAssertion(() => Assert.DoesNotContain(kitchen, TestServer.Store.Kitchens), Wait);
        Shows(cut, "Cuisine Chez Marie et Paul supprimée");
    }

    [Fact]
    public async Task KitchenPage_LeadsToItsIngredientsRecipesAndMenus()
    {
        var cut = await LoggedIn("/");
        // The kitchen is created through the hub with a null first argument and an empty list. The
        // page then opens on data that already exists.
        var kitchen = await (await Clients()).Kitchens.SaveKitchen(UserContext, new IKitchenBff.KitchenSaveInput(null, [], "Chez Paul"));
        Go($"/Kitchen/{kitchen.Id}");
        Shows(cut, "Chez Paul");
        foreach (var part in new[] { "Ingredients", "Recipes", "Menus" })
            Assert.Contains(cut.FindAll("a"), a => a.GetAttribute("href") == $"/Kitchen/{kitchen.Id}/{part}");
    }
}

/*
 * Tests a kitchen's menu list and menu page. A shared helper seeds a kitchen with two stocked
 * ingredients, a cake recipe that uses both, and a menu serving the cake in 8 portions. The first
 * test adds, edits and deletes menus, including removing a recipe line and entering a new one in
 * the dialog's cells. The second checks the scaled ingredients and the stock-based shopping list,
 * before and after the portions change.
 */
using Bunit;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;

namespace FoodApp.Tests;

public class MenuTests : AppTest
{
    /// <summary>
    /// The stocks are chosen so the shopping list differs between them: Farine has only 0.1 kg for
    /// cups worth 125 g each, while Sucre has 500 g for 100 g per cake.
    /// </summary>
    private async Task<(Kitchen Kitchen, Recipe Recipe, Menu Menu)> KitchenWithAMenu()
    {
        var kitchen = await KitchenWith(("Farine", QuantityType.Kg, 0.1m, 125), ("Sucre", QuantityType.Gram, 500, 200));
        var hubs = await Clients();
        var cake = await hubs.Kitchens.SaveRecipe(UserContext,
            RecipeOf(kitchen, "Gâteau", (kitchen.Ingredients[0], 2, QuantityType.Cup), (kitchen.Ingredients[1], 100, QuantityType.Gram)));
        var menu = await hubs.Kitchens.SaveMenu(UserContext, new Menu { KitchenId = kitchen.Id, Name = "Semaine 1", MenuRecipes = [new MenuRecipe { RecipeId = cake.Id, Portions = 8 }] });
        return (kitchen, cake, menu);
    }

    [Fact]
    public async Task Menus_AddEditAndDelete()
    {
        var cut = await LoggedIn("/");
        var (kitchen, cake, menu) = await KitchenWithAMenu();
        Go($"/Kitchen/{kitchen.Id}/Menus");
        cut.WaitForAssertion(() => Fab(cut).Click(), Wait);
        Field(cut, "Nom", ".mud-dialog").Change("Semaine 2");
        Click(cut, "Ajouter", ".mud-dialog-actions");
        cut.WaitForAssertion(() => Assert.Contains(TestServer.Store.Menus, m => m.KitchenId == kitchen.Id && m.Name == "Semaine 2"), Wait);

        // Edit the first menu: its recipe line is deleted (the dialog sets its portions to 0), and a new line set in its cells.
        cut.WaitForAssertion(() => cut.FindAll("tr").First(tr => tr.TextContent.Contains("Semaine 1")).QuerySelectorAll("button.mud-icon-button")[0].Click(), Wait);
        // The last cell of the existing line holds its delete button. The line added next becomes
        // row index 1 of the dialog's table.
        cut.WaitForAssertion(() => cut.FindAll(".mud-dialog tbody tr")[0].QuerySelectorAll("td").Last().QuerySelector("button")!.Click(), Wait);
        Click(cut, "Ajouter", ".mud-dialog");
        cut.WaitForAssertion(() => cut.FindAll(".mud-dialog tbody tr")[1].QuerySelector("input")!.Input("Gât"), Wait);
        cut.WaitForAssertion(() => cut.FindAll(".mud-popover-open .mud-list-item").First(i => i.TextContent.Trim() == "Gâteau").Click(), Wait);
        // Cells by position: index 1 is the line's info text and index 2 its portions.
        cut.FindAll(".mud-dialog tbody tr")[1].QuerySelectorAll("td")[1].QuerySelector("input")!.Change("midi");
        cut.FindAll(".mud-dialog tbody tr")[1].QuerySelectorAll("td")[2].QuerySelector("input")!.Change("3");
        Click(cut, "Modifier", ".mud-dialog-actions");
        // Single proves the removed line is dropped on save rather than kept with 0 portions.
        cut.WaitForAssertion(() => Assert.Single(TestServer.Store.Menus.Single(m => m.Id == menu.Id).MenuRecipes), Wait);
        var line = TestServer.Store.Menus.Single(m => m.Id == menu.Id).MenuRecipes.Single();
        Assert.Equal((cake.Id, "midi", 3m), (line.RecipeId, line.Info, line.Portions!.Value));

        // In the list, the second icon button of a menu row deletes it.
        cut.WaitForAssertion(() => cut.FindAll("tr").First(tr => tr.TextContent.Contains("Semaine 2")).QuerySelectorAll("button.mud-icon-button")[1].Click(), Wait);
        Click(cut, "Oui");
        cut.WaitForAssertion(() => Assert.DoesNotContain(TestServer.Store.Menus, m => m.Name == "Semaine 2" && m.KitchenId == kitchen.Id), Wait);

        // The row form of the dates saves on a menu with no description.
        Click(cut, "Modifier");
        // Clicking the third cell of Semaine 1 in row-edit mode opens its row form; the dialog
        // closing after Save is the check.
        cut.WaitForAssertion(() => cut.FindAll("tr").First(tr => tr.TextContent.Contains("Semaine 1")).QuerySelectorAll("td")[2].Click(), Wait);
        Click(cut, "Save", ".mud-dialog");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-dialog")), Wait);
    }

    [Fact]
    public async Task MenuPage_ShowsItsRecipesIngredientsAndShoppingList()
    {
        var cut = await LoggedIn("/");
        var (kitchen, cake, menu) = await KitchenWithAMenu();
        Go($"/Kitchen/{kitchen.Id}/Menu/{menu.Id}");
        Shows(cut, "8 portions");
        Assert.Contains(cut.FindAll("a"), a => a.GetAttribute("href") == $"/Kitchen/{kitchen.Id}/Recipe/{cake.Id}");

        Check(cut, "Afficher les ingrédients");
        // The quantities follow the menu's portions: the 8 portions double the cake, so 2 cups of
        // flour show as 4 t and 100 g of sugar as 200 g.
        Shows(cut, "4 t | Farine");
        Shows(cut, "200 g | Sucre");

        Check(cut, "Liste d'épicerie");
        Shows(cut, "Liste d'épicerie (selon l'inventaire)");
        // Stock is subtracted: 4 cups at 125 g is 0.5 kg, and less the 0.1 kg in stock that leaves
        // 0.4 kg. The 200 g of sugar fit within its 500 g, so sugar gets no row.
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("table tbody tr"), tr => tr.TextContent.Contains("Farine") && tr.TextContent.Contains("0.4 kg")), Wait);
        Assert.DoesNotContain(cut.FindAll("table tbody tr"), tr => tr.TextContent.Contains("Sucre"));

        // Edited from the page, with twice the portions: the shopping list follows.
        Fab(cut).Click();
        Field(cut, "Nom", ".mud-dialog").Change("Semaine de fête");
        cut.FindAll(".mud-dialog tbody tr")[0].QuerySelectorAll("td")[2].QuerySelector("input")!.Change("16");
        Click(cut, "Modifier", ".mud-dialog-actions");
        Shows(cut, "Menu Semaine de fête modifié");
        // With 16 portions, 8 cups at 125 g make 1 kg; less the 0.1 kg of stock, that gives 0.9
        // kg.
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("table tbody tr"), tr => tr.TextContent.Contains("Farine") && tr.TextContent.Contains("0.9 kg")), Wait);
        Assert.Equal("Semaine de fête", TestServer.Store.Menus.Single(m => m.Id == menu.Id).Name);
    }
}

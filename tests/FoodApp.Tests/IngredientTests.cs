/*
 * Drives a kitchen's ingredient pages through bUnit with a logged-in user, then checks the
 * rendered markup and the test server's in-memory store. Each test logs in, seeds its kitchen
 * through the hub clients or the store, and only then navigates, so the page loads that data when
 * it opens. The flows cover several cases: adding, cancelling and grid-editing an ingredient, then
 * deleting it; replacing one ingredient by another in the kitchen's recipes; adding and updating
 * ingredients from the grocery search; the single-ingredient page; and the refusal to delete an
 * ingredient that a recipe uses.
 */
using Bunit;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;
using MudBlazor;

namespace FoodApp.Tests;

public class IngredientTests : AppTest
{
    [Fact]
    public async Task Ingredients_AddEditInTheGridAndDelete()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith();
        // Sel is saved with only a name, so it has no category: the later search must drop it, and
        // the Épicerie cell can only belong to Farine.
        await (await Clients()).Kitchens.SaveIngredient(UserContext, new Ingredient { KitchenId = kitchen.Id, Name = "Sel" });
        Go($"/Kitchen/{kitchen.Id}/Ingredients");
        // The click is retried until the floating button has rendered after the page's load.
        cut.WaitForAssertion(() => Fab(cut).Click(), Wait);
        Field(cut, "Nom", ".mud-dialog").Change("Farine");
        Field(cut, "Catégorie", ".mud-dialog").Change("Épicerie");
        Field(cut, "Quantité en stock", ".mud-dialog").Change("2");
        Pick(cut, ".mud-dialog", "Kilogramme");
        Click(cut, "Ajouter", ".mud-dialog");
        Shows(cut, "Ingrédient Farine ajouté");
        // The dialog's values are read back from the server store, proving they were persisted
        // with the right unit. The object is kept for the later checks.
        var farine = TestServer.Store.Ingredients.Single(i => i.KitchenId == kitchen.Id && i.Name == "Farine");
        Assert.Equal((QuantityType.Kg, 2m), (farine.QuantityType!.Value, farine.QuantityInStock!.Value));

        // The search passes over Sel, which has no category; the pencil dialog's Annuler leaves the row as it was.
        cut.Find("input[placeholder=Rechercher]").Input("farine");
        cut.WaitForAssertion(() => Assert.DoesNotContain(cut.FindAll("td"), td => td.TextContent.Trim() == "Sel"), Wait);
        // After the search only the Farine row is left, so its first icon button is the pencil
        // that opens the edit dialog.
        cut.FindAll("td button.mud-icon-button")[0].Click();
        Field(cut, "Coût", ".mud-dialog").Change("9.99");
        Click(cut, "Annuler", ".mud-dialog");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-dialog")), Wait);
        Assert.DoesNotContain(cut.FindAll("td"), td => td.TextContent.Trim() == "9.99");

        // The row form saves with its optional numbers (cost, grams and units per cup) left empty.
        Click(cut, "Modifier");
        // Modifier switches the grid to row editing, and clicking the Épicerie cell opens the row
        // form of Farine.
        cut.WaitForAssertion(() => cut.FindAll("td").First(td => td.TextContent.Trim() == "Épicerie").Click(), Wait);
        Field(cut, "Quantité en stock", ".mud-dialog").Change("3");
        Click(cut, "Save", ".mud-dialog");
        // farine is the object taken from the store, so the wait polls it until the saved stock of
        // 3 appears.
        cut.WaitForAssertion(() => Assert.Equal(3m, farine.QuantityInStock), Wait);

        // The second icon button of the remaining row deletes it once Oui confirms.
        cut.FindAll("td button.mud-icon-button")[1].Click();
        Click(cut, "Oui");
        Shows(cut, "Ingrédient Farine supprimé");
        Assert.DoesNotContain(farine, TestServer.Store.Ingredients);
    }

    [Fact]
    public async Task Ingredients_ReplacedInTheKitchensRecipes()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Farine blanche", QuantityType.Cup, 0, 125), ("Farine", QuantityType.Kg, 2, 125));
        // The test takes the ingredients in the order given. Index 0 is the one Crêpes uses, and
        // index 1 is the replacement.
        var (white, flour) = (kitchen.Ingredients[0], kitchen.Ingredients[1]);
        await (await Clients()).Kitchens.SaveRecipe(UserContext, RecipeOf(kitchen, "Crêpes", (white, 1, QuantityType.Cup)));

        Go($"/Kitchen/{kitchen.Id}/Ingredients");
        Click(cut, "Remplacer");
        var container = cut.FindComponent<MudDropContainer<FoodApp.Frontend.Components.Dialogs.FixIngredientsDialog.IngredientDropItem>>();
        var item = container.Instance.Items.Single(i => i.Ingredient.Id == white.Id);
        // The drop is simulated by invoking the container's ItemDropped callback on the renderer's
        // dispatcher, with the item moved into the "selected" zone at index 0.
        await cut.InvokeAsync(() => container.Instance.ItemDropped.InvokeAsync(new MudItemDropInfo<FoodApp.Frontend.Components.Dialogs.FixIngredientsDialog.IngredientDropItem>(item, "selected", 0)));
        Field(cut, "Ingrédient de remplacement", ".mud-dialog").Input("Farine");
        // The typed filter also matches Farine blanche, so the entry is picked by its exact text.
        cut.WaitForAssertion(() => cut.FindAll(".mud-popover-open .mud-list-item").First(i => i.TextContent.Trim() == "Farine (Épicerie)").Click(), Wait);
        Click(cut, "Lancer le remplacement", ".mud-dialog");

        Shows(cut, "Ingrédients remplacés dans les recettes : Crêpes");
        // Single fails if the replacement added a line instead of swapping it. The recipe's only
        // line must therefore now carry Farine's id.
        Assert.Equal(flour.Id, TestServer.Store.Recipes.Single(r => r.KitchenId == kitchen.Id).RecipeIngredients.Single().IngredientId);
    }

    [Fact]
    public async Task Ingredients_AddedAndUpdatedFromTheGrocerySite()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Sucre", QuantityType.Kg, 1, 200));
        Go($"/Kitchen/{kitchen.Id}/Ingredients");
        // The page button, the dialog's field and the dialog's button share the label Rechercher,
        // so the ".mud-dialog" scope tells the last two apart.
        Click(cut, "Rechercher");
        Field(cut, "Rechercher", ".mud-dialog").Input("farine five");
        Click(cut, "Rechercher", ".mud-dialog");
        Shows(cut, "Farine tout usage");
        Click(cut, "Choisir", ".mud-dialog");
        Shows(cut, "Ingrédient Farine tout usage ajouté");
        // The brand and the cost come from the grocery result, not from anything typed.
        Assert.Contains(TestServer.Store.Ingredients, i => i.KitchenId == kitchen.Id && i.Brand == "Five Roses" && i.CostPerQuantityType == 2.40m);

        // The grocery button of the Sucre line searches its name and updates it.
        cut.FindAll("tr").First(tr => tr.TextContent.Contains("Sucre")).QuerySelectorAll("button").Last().Click();
        // Choosing the result updates the existing Sucre rather than adding a new ingredient. The
        // modifié message and the new brand on its id show this.
        Shows(cut, "Sucre granulé");
        Click(cut, "Choisir", ".mud-dialog");
        Shows(cut, "Ingrédient Sucre granulé modifié");
        Assert.Equal("Lantic", TestServer.Store.Ingredients.Single(i => i.Id == kitchen.Ingredients[0].Id).Brand);
    }

    [Fact]
    public async Task IngredientPage_ShowsItsRecipes_AndFillsItsNutritionalValues()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Farine", QuantityType.Kg, 2, 125));
        var recipe = await (await Clients()).Kitchens.SaveRecipe(UserContext, RecipeOf(kitchen, "Crêpes", (kitchen.Ingredients[0], 1, QuantityType.Cup)));
        // The cost is written straight into the store, bypassing the hub. The page must then show
        // the stored 0.0024 with all four decimals.
        TestServer.Store.Ingredients.Single(i => i.Id == kitchen.Ingredients[0].Id).CostPerQuantityType = 0.0024m;
        Go($"/Kitchen/{kitchen.Id}/Ingredient/{kitchen.Ingredients[0].Id}");
        Shows(cut, "Crêpes");
        Shows(cut, "Coût: 0.0024");
        // Each recipe using the ingredient is listed with a link to that recipe's page.
        Assert.Contains(cut.FindAll("a"), a => a.GetAttribute("href") == $"/Kitchen/{kitchen.Id}/Recipe/{recipe.Id}");

        Click(cut, "Remplir les valeurs nutritives");
        // The filled calories are both rendered and saved on the ingredient.
        Shows(cut, "Calories 364");
        Assert.Equal(364m, TestServer.Store.Ingredients.Single(i => i.Id == kitchen.Ingredients[0].Id).NvCalories);
    }

    [Fact]
    public async Task AnIngredientInUse_CantBeDeleted()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Farine", QuantityType.Kg, 2, 125), ("Sel", QuantityType.Gram, 10, 300));
        var hubs = await Clients();
        await hubs.Kitchens.SaveRecipe(UserContext, RecipeOf(kitchen, "Crêpes", (kitchen.Ingredients[0], 1, QuantityType.Cup)));
        Go($"/Kitchen/{kitchen.Id}/Ingredients");
        Shows(cut, "Sel");
        // Counts a row's icon buttons. Farine, used by Crêpes, has one fewer than Sel because its
        // delete action is not offered.
        int Buttons(string name) => cut.FindAll("tr").First(tr => tr.TextContent.Contains(name)).QuerySelectorAll("button.mud-icon-button").Length;
        Assert.Equal(Buttons("Sel") - 1, Buttons("Farine"));

        // Calling the hub directly gets past the missing button. The call returns null, the open
        // page shows the in-use message, and the ingredient stays in the store.
        Assert.Null(await hubs.Kitchens.DeleteIngredient(UserContext, kitchen.Ingredients[0].Id));
        Shows(cut, "Cet ingrédient est utilisé par des recettes");
        Assert.Contains(TestServer.Store.Ingredients, i => i.Id == kitchen.Ingredients[0].Id);
    }
}

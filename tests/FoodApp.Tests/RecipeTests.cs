/*
 * Tests a kitchen's recipes: the list's add, edit and delete dialogs, import from text and from an
 * image, generation from the kitchen's ingredients, and sorting, searching and rating in the card
 * and grid views. It also covers the recipe page: missing ingredients, stock, shopping list,
 * nutrition, links, images, editing and translation. Each test logs in, seeds a kitchen through
 * the hub clients, then navigates and drives the dialogs, checking results in the markup and in
 * the store. Seeded ingredients are used by index in the order given.
 */
using Bunit;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;

namespace FoodApp.Tests;

public class RecipeTests : AppTest
{
    [Fact]
    public async Task Recipes_AddEditAndDelete()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Farine", QuantityType.Kg, 2, 125), ("Sucre", QuantityType.Gram, 500, 200));
        var cake = RecipeOf(kitchen, "Gâteau", (kitchen.Ingredients[0], 2, QuantityType.Cup), (kitchen.Ingredients[1], 100, QuantityType.Gram));
        cake.Category = "Dessert";
        // The recipe returned by the hub is kept, since later lookups go by its Id.
        cake = await (await Clients()).Kitchens.SaveRecipe(UserContext, cake);
        Go($"/Kitchen/{kitchen.Id}/Recipes");
        cut.WaitForAssertion(() => Fab(cut).Click(), Wait);
        // The category field lists the kitchen's categories before anything is typed.
        Field(cut, "Catégorie", ".mud-dialog").Click();
        // Dessert comes from the cake saved above, the kitchen's only categorised recipe.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".mud-popover-open .mud-list-item"), i => i.TextContent.Trim() == "Dessert"), Wait);
        Field(cut, "Nom", ".mud-dialog").Change("Tarte");
        Click(cut, "Ajouter", ".mud-dialog-actions");
        Shows(cut, "Tarte");
        Assert.Contains(TestServer.Store.Recipes, r => r.KitchenId == kitchen.Id && r.Name == "Tarte");

        // Edit the cake: new name, its first line deleted (the dialog marks it with a quantity of -1), its second line edited in its cells.
        cut.FindAll(".mud-paper").Last(p => p.TextContent.Contains("Gâteau")).QuerySelectorAll("button").First(b => b.TextContent.Trim() == "Modifier").Click();
        Field(cut, "Nom", ".mud-dialog").Change("Gâteau au sucre");
        // The last cell of the first line holds its delete button, and the sugar line stays at row
        // index 1 for the edits below.
        cut.WaitForAssertion(() => cut.FindAll(".mud-dialog tbody tr")[0].QuerySelectorAll("td").Last().QuerySelector("button")!.Click(), Wait);
        // Cell 0 is the line's section and cell 3 its quantity. The unit is picked in the second
        // row's Unité cell.
        cut.FindAll(".mud-dialog tbody tr")[1].QuerySelectorAll("td")[0].QuerySelector("input")!.Change("Sec");
        cut.FindAll(".mud-dialog tbody tr")[1].QuerySelectorAll("td")[3].QuerySelector("input")!.Change("150");
        Pick(cut, ".mud-dialog tbody tr:nth-child(2) td[data-label=Unité]", "Kilogramme");
        Click(cut, "Modifier", ".mud-dialog-actions");
        Shows(cut, "Gâteau au sucre");
        // Single confirms that the flour line was dropped. The sugar line keeps its ingredient
        // with the new section, quantity and unit.
        var line = TestServer.Store.Recipes.Single(r => r.Id == cake.Id).RecipeIngredients.Single();
        Assert.Equal((kitchen.Ingredients[1].Id, "Sec", 150m, QuantityType.Kg), (line.IngredientId, line.Section, line.Quantity, line.QuantityType));

        cut.FindAll(".mud-paper").Last(p => p.TextContent.Contains("Tarte")).QuerySelectorAll("button").First(b => b.TextContent.Trim() == "Supprimer").Click();
        Click(cut, "Oui");
        cut.WaitForAssertion(() => Assert.DoesNotContain(TestServer.Store.Recipes, r => r.KitchenId == kitchen.Id && r.Name == "Tarte"), Wait);
    }

    [Fact]
    public async Task Recipes_ImportedFromText()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Farine", QuantityType.Kg, 2, 125));
        Go($"/Kitchen/{kitchen.Id}/Recipes");
        Click(cut, "Par texte ou URL");
        // The pasted text holds the name, the portions, the ingredient lines and the preparation
        // on separate lines.
        cut.WaitForElement(".mud-dialog textarea").Input("Crêpes\n4 portions\n2 tasses farine\n3 oeufs\nMélanger le tout.");
        Click(cut, "Importer", ".mud-dialog");

        Shows(cut, "Recette Crêpes importée");
        var recipe = TestServer.Store.Recipes.Single(r => r.KitchenId == kitchen.Id);
        // After the import the app navigates to the new recipe's page.
        cut.WaitForAssertion(() => Assert.EndsWith($"/Kitchen/{kitchen.Id}/Recipe/{recipe.Id}", Navigation.Uri), Wait);
        Assert.Equal("Mélanger le tout.", recipe.Preparation);
        // The final line becomes the preparation. "2 tasses farine" is matched to the existing
        // Farine at 2 cups, and "oeufs", unknown to the kitchen, is added as a new Oeufs
        // ingredient.
        Assert.Equal(kitchen.Ingredients[0].Id, recipe.RecipeIngredients[0].IngredientId);
        Assert.Equal((2m, QuantityType.Cup), (recipe.RecipeIngredients[0].Quantity, recipe.RecipeIngredients[0].QuantityType));
        Assert.Contains(TestServer.Store.Ingredients, i => i.KitchenId == kitchen.Id && i.Name == "Oeufs");
    }

    [Fact]
    public async Task Recipes_SortedSearched_AndRatedInTheGrid()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith();
        var hubs = await Clients();
        foreach (var (name, rating) in new[] { ("Tarte", 2), ("Gâteau", 5), ("Brioche", 3) })
            await hubs.Kitchens.SaveRecipe(UserContext, new Recipe { KitchenId = kitchen.Id, Name = name, Category = "Dessert", Rating = rating });
        Go($"/Kitchen/{kitchen.Id}/Recipes");
        string[] Cards() => cut.FindAll(".mud-paper h5 a").Select(a => a.TextContent.Trim()).ToArray();
        // The default order is alphabetical.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Brioche", "Gâteau", "Tarte" }, Cards()), Wait);

        Click(cut, "Alphabétique");
        cut.WaitForAssertion(() => cut.FindAll(".mud-popover-open .mud-list-item").First(i => i.TextContent.Trim() == "Note").Click(), Wait);
        // Sorting by Note puts the highest rating first: Gâteau 5, Brioche 3, Tarte 2.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Gâteau", "Brioche", "Tarte" }, Cards()), Wait);
        cut.FindAll("input.mud-input-slot").Last().Change("tar");
        // The lowercase "tar" still finds Tarte, so the search ignores case and matches part of
        // the name.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Tarte" }, Cards()), Wait);

        // The first toggle item switches to the grid. There, Modifier enables row editing, and
        // Brioche's second cell opens its rating form.
        cut.FindAll(".mud-toggle-item")[0].Click();
        Click(cut, "Modifier");
        cut.WaitForAssertion(() => cut.FindAll("tr").First(tr => tr.TextContent.Contains("Brioche")).QuerySelectorAll("td")[1].Click(), Wait);
        cut.WaitForAssertion(() => cut.FindAll(".mud-dialog .mud-rating-item")[5].Click(), Wait);
        // The rating item at index 5 stores a rating of 6.
        cut.WaitForAssertion(() => Assert.Equal(6, TestServer.Store.Recipes.Single(r => r.KitchenId == kitchen.Id && r.Name == "Brioche").Rating), Wait);
    }

    [Fact]
    public async Task Recipes_ImportedFromImages_AndGenerated()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Pommes", QuantityType.Unit, 6, 0));
        Go($"/Kitchen/{kitchen.Id}/Recipes");
        Click(cut, "Générer une recette");
        // The prompt is prefilled with the kitchen's ingredient names, here just Pommes.
        Assert.Equal("Pommes", cut.WaitForElement(".mud-dialog textarea").GetAttribute("value"));
        Click(cut, "Générer", ".mud-dialog");
        Shows(cut, "Poêlée de Pommes");
        cut.Find(".mud-dialog button[aria-label='Close dialog']").Click();

        Click(cut, "Par image");
        // bUnit's InputFile support uploads three bytes under the given file name.
        cut.WaitForComponent<Microsoft.AspNetCore.Components.Forms.InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "tarte-aux-pommes.png"));
        Click(cut, "Importer", ".mud-dialog");
        cut.WaitForAssertion(() => Assert.Contains(TestServer.Store.Recipes, r => r.KitchenId == kitchen.Id && r.Name == "Tarte aux pommes"), Wait);
        var recipe = TestServer.Store.Recipes.Single(r => r.KitchenId == kitchen.Id);
        cut.WaitForAssertion(() => Assert.EndsWith($"/Kitchen/{kitchen.Id}/Recipe/{recipe.Id}", Navigation.Uri), Wait);
        // The uploaded image is stored as a RecipeImage of the new recipe.
        Assert.Contains(TestServer.Store.RecipeImages, i => i.RecipeId == recipe.Id);
    }

    [Fact]
    public async Task RecipePage_MissingIngredientsStockShoppingListAndNutrition()
    {
        var cut = await LoggedIn("/");
        // The flour stock of 0.1 kg falls short of what the cake needs, while the 500 g of sugar
        // cover it.
        var kitchen = await KitchenWith(("Farine", QuantityType.Kg, 0.1m, 125), ("Sucre", QuantityType.Gram, 500, 200));
        var hubs = await Clients();
        kitchen.Ingredients[0].NvCalories = 364;
        // Calories are set on Farine alone, so the nutrition figure comes only from flour.
        await hubs.Kitchens.SaveIngredient(UserContext, kitchen.Ingredients[0]);
        var cake = await hubs.Kitchens.SaveRecipe(UserContext,
            RecipeOf(kitchen, "Gâteau", (kitchen.Ingredients[0], 2, QuantityType.Cup), (kitchen.Ingredients[1], 100, QuantityType.Gram)));
        Go($"/Kitchen/{kitchen.Id}/Recipe/{cake.Id}");
        Shows(cut, "2 t");
        Shows(cut, "100 g");

        Check(cut, "Ingrédients manquants");
        // 2 cups at 125 g is 0.25 kg against 0.1 kg in stock, so the shortfall shows as -0.15 Kg.
        // Its button opens a stock dialog.
        Click(cut, "-0.15 Kg");
        cut.WaitForElement(".mud-dialog input").Input("5 kg");
        Click(cut, "OK", ".mud-dialog");
        // An entry with its unit also closes the dialog. The stock change is asserted only for the
        // plain number entered next.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-dialog")), Wait);
        Click(cut, "-0.15 Kg");
        cut.WaitForElement(".mud-dialog input").Input("5");
        Click(cut, "OK", ".mud-dialog");
        Shows(cut, "Stock de Farine mis à jour");
        cut.WaitForAssertion(() => Assert.Equal(5m, TestServer.Store.Ingredients.Single(i => i.Id == kitchen.Ingredients[0].Id).QuantityInStock), Wait);
        // With 5 kg in stock, the 0.25 kg the cake uses leaves 4.75 Kg.
        Shows(cut, "4.75 Kg");

        Check(cut, "Liste d'épicerie");
        Shows(cut, "Liste d'épicerie (selon l'inventaire)");
        // Both stocks now cover the cake, so the shopping list has no rows.
        Assert.Empty(cut.FindAll("table tbody tr"));

        Check(cut, "Valeurs nutritives");
        Shows(cut, "1 portions");
        // 250 g of flour at 364 calories per 100 g gives 910, and 910 spread over the cake's 4
        // portions gives 227.5 for one.
        Shows(cut, "Calories 227.5");
    }

    [Fact]
    public async Task RecipePage_ImageEditAndTranslation()
    {
        var cut = await LoggedIn("/");
        var kitchen = await KitchenWith(("Farine", QuantityType.Kg, 2, 125));
        var hubs = await Clients();
        var cake = RecipeOf(kitchen, "Gâteau", (kitchen.Ingredients[0], 2, QuantityType.Cup));
        cake.ExternalLink = "javascript:alert(1)";
        cake = await hubs.Kitchens.SaveRecipe(UserContext, cake);
        // An unknown recipe shows nothing; a link opens only on the web, in a tab that can't reach this one.
        Go($"/Kitchen/{kitchen.Id}/Recipe/{cake.Id + 1000}");
        // For an id no recipe has, the view is expected to settle at two renders.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindComponent<FoodApp.Frontend.Pages.Kitchen.RecipeView>().RenderCount), Wait);
        Go($"/Kitchen/{kitchen.Id}/Recipes");
        Shows(cut, "Gâteau");
        // The javascript: link yields no new-tab anchor, neither on the list nor on the recipe
        // page.
        Assert.Empty(cut.FindAll("a[target=_blank]"));
        Go($"/Kitchen/{kitchen.Id}/Recipe/{cake.Id}");
        Shows(cut, "2 t");
        Assert.Empty(cut.FindAll("a[target=_blank]"));
        cake.ExternalLink = "https://www.example.com/gateau";
        cake = await hubs.Kitchens.SaveRecipe(UserContext, cake);
        Go($"/Kitchen/{kitchen.Id}/Recipes");
        // Once the link is an https one, both pages render it in a new tab with rel set to
        // noopener noreferrer.
        cut.WaitForAssertion(() => Assert.Equal("noopener noreferrer", cut.Find("a[target=_blank]").GetAttribute("rel")), Wait);
        Go($"/Kitchen/{kitchen.Id}/Recipe/{cake.Id}");
        cut.WaitForAssertion(() => Assert.Equal("noopener noreferrer", cut.Find("a[target=_blank]").GetAttribute("rel")), Wait);

        // The floating buttons are used by index on the recipe page: 0 opens the image dialog, 1
        // the edit dialog and 2 the translation dialog.
        cut.WaitForAssertion(() => Fab(cut, 0).Click(), Wait);
        Click(cut, "Générer une image", ".mud-dialog");
        // A generated image is stored under the recipe's name followed by " (Photo).png".
        cut.WaitForAssertion(() => Assert.Contains(TestServer.Store.RecipeImages, i => i.RecipeId == cake.Id && i.FileName == "Gâteau (Photo).png"), Wait);
        cut.WaitForComponent<Microsoft.AspNetCore.Components.Forms.InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "gateau.png"));
        cut.WaitForAssertion(() => Assert.Contains(TestServer.Store.RecipeImages, i => i.RecipeId == cake.Id && i.FileName == "gateau.png"), Wait);
        Click(cut, "Fermer", ".mud-dialog");
        // The uploaded bytes are shown inline as a base64 PNG data URI.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("img"), img => img.GetAttribute("src") == "data:image/png;base64,AQID"), Wait);

        Fab(cut, 1).Click();
        Field(cut, "Nom", ".mud-dialog").Change("Gâteau de farine");
        Click(cut, "Modifier", ".mud-dialog-actions");
        Shows(cut, "Recette Gâteau de farine modifiée");

        Fab(cut, 2).Click();
        Pick(cut, ".mud-dialog", "English");
        Click(cut, "Traduire", ".mud-dialog");
        Shows(cut, "Recette traduite en en");
        Shows(cut, "Cake of flour");
        // Translating also renames the recipe's ingredients in the store, not only the recipe's
        // own text.
        Assert.Equal("Flour", TestServer.Store.Ingredients.Single(i => i.Id == kitchen.Ingredients[0].Id).Name);
    }
}

// Stand-in for the grocery site (IGA) that SearchGroceriesSite scrapes in the real backend: a small product list, searched here.
using System.Globalization;
using System.Text;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;

namespace FoodApp.Server;

public class GroceryStandIn
{
    private static readonly (string Id, string Name, string Brand, string Category, QuantityType Type, decimal Cost, string ShelfLife)[] Products =
    {
        ("10001", "Farine tout usage", "Five Roses", "Épicerie", QuantityType.Kg, 2.40m, "y"),
        ("10002", "Sucre granulé", "Lantic", "Épicerie", QuantityType.Kg, 2.10m, "y"),
        ("10003", "Beurre salé", "Lactantia", "Produits laitiers", QuantityType.Lb, 5.99m, "m"),
        ("10004", "Oeufs gros", "Burnbrae", "Produits laitiers", QuantityType.Unit, 0.42m, "w"),
        ("10005", "Lait 2%", "Natrel", "Produits laitiers", QuantityType.Liter, 2.35m, "w"),
        ("10006", "Riz basmati", "Tilda", "Épicerie", QuantityType.Kg, 5.50m, "y"),
        ("10007", "Tomates italiennes", "Compliments", "Fruits et légumes", QuantityType.Lb, 1.99m, "w"),
        ("10008", "Poitrines de poulet", "Exceldor", "Viandes", QuantityType.Kg, 17.61m, "d"),
        ("10009", "Pommes McIntosh", "Compliments", "Fruits et légumes", QuantityType.Lb, 1.49m, "m"),
        ("10010", "Huile d'olive extra vierge", "Bertolli", "Épicerie", QuantityType.Liter, 14.99m, "y"),
        ("10011", "Fromage cheddar fort", "Black Diamond", "Produits laitiers", QuantityType.Gram, 0.018m, "m"),
        ("10012", "Carottes", "Compliments", "Fruits et légumes", QuantityType.Lb, 0.99m, "m"),
        ("10013", "Oignons jaunes", "Compliments", "Fruits et légumes", QuantityType.Lb, 0.89m, "m"),
        ("10014", "Pâtes spaghetti", "Catelli", "Épicerie", QuantityType.Gram, 0.005m, "y"),
    };

    /// <returns>The products whose name or brand holds every word searched (accents and case aside)</returns>
    public List<Ingredient> Search(string? search)
    {
        var words = Simplify(search ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return Products.Where(p => words.All(w => Simplify(p.Name + " " + p.Brand).Contains(w)))
            .Select(p => new Ingredient
            {
                Name = p.Name, Brand = p.Brand, Category = p.Category, QuantityType = p.Type, CostPerQuantityType = p.Cost, ShelfLife = p.ShelfLife,
                SourceSite = "iga", SiteProductId = p.Id, Link = $"https://www.iga.net/fr/produit/{p.Id}",
            }).ToList();
    }

    private static string Simplify(string text)
    {
        var letters = text.ToLowerInvariant().Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
        return new string(letters.ToArray());
    }
}

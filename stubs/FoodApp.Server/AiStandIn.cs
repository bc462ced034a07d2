// Stand-in for the AI service (OpenAI) that the real backend calls: no model runs here. Each answer is worked out from its
// input by plain rules (a line parser, a small glossary, a small nutrition table, a drawn picture), and each call writes
// an AiAuditLog as the real service does.
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;

namespace FoodApp.Server;

public class AiStandIn(Store store)
{
    private void Audit(UserContext userContext, string model, string requestType, string input, string output, Stopwatch watch)
    {
        // TokensInput and TokensOutput here count whitespace-separated words, while OpenAI reports
        // usage in tokens from its tokenizer, which split many words into several pieces, so these
        // figures run lower than a real call's would.
        int Words(string text) => text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries).Length;
        store.AiAuditLogs.Add(new AiAuditLog
        {
            Id = store.NextId(), UserId = userContext.User!.Id, Created = DateTime.UtcNow, Duration = watch.Elapsed,
            Model = model, RequestType = requestType, TokensInput = Words(input), TokensOutput = Words(output),
        });
    }

    private static readonly Dictionary<string, QuantityType> Units = new(StringComparer.OrdinalIgnoreCase)
    {
        ["g"] = QuantityType.Gram, ["gr"] = QuantityType.Gram, ["gramme"] = QuantityType.Gram, ["grammes"] = QuantityType.Gram, ["grams"] = QuantityType.Gram,
        ["kg"] = QuantityType.Kg, ["ml"] = QuantityType.Ml, ["l"] = QuantityType.Liter, ["litre"] = QuantityType.Liter, ["litres"] = QuantityType.Liter,
        ["liter"] = QuantityType.Liter, ["t"] = QuantityType.Cup, ["tasse"] = QuantityType.Cup, ["tasses"] = QuantityType.Cup, ["cup"] = QuantityType.Cup,
        ["cups"] = QuantityType.Cup, ["tbsp"] = QuantityType.Tbsp, ["c.à.s"] = QuantityType.Tbsp, ["cs"] = QuantityType.Tbsp,
        ["tsp"] = QuantityType.Tsp, ["c.à.t"] = QuantityType.Tsp, ["cc"] = QuantityType.Tsp, ["oz"] = QuantityType.Oz, ["once"] = QuantityType.Oz,
        ["onces"] = QuantityType.Oz, ["lb"] = QuantityType.Lb, ["livre"] = QuantityType.Lb, ["livres"] = QuantityType.Lb,
    };

    private static readonly Regex IngredientLine = new(@"^[-*•]?\s*(\d+(?:[.,]\d+)?)\s*(\S+)?\s+(.+)$");

    /// <summary>Import by URL (the page can't be fetched here: the name comes from the address) or by text: the first line is
    /// the name, "4 portions" the portions, lines that start with a quantity are ingredients (unknown ones are added to the
    /// kitchen), the rest is the preparation.</summary>
    public Recipe ImportRecipe(UserContext userContext, int kitchenId, string urlOrText, KitchenBff kitchens)
    {
        var watch = Stopwatch.StartNew();
        var recipe = new Recipe { KitchenId = kitchenId, NumberOfPortions = 4 };
        var text = urlOrText?.Trim() ?? "";
        if (Uri.TryCreate(text, UriKind.Absolute, out var url) && url.Scheme.StartsWith("http"))
        {
            var slug = url.Segments.Select(s => s.Trim('/')).LastOrDefault(s => s.Length > 0) ?? url.Host;
            recipe.Name = Capitalize(Regex.Replace(Path.GetFileNameWithoutExtension(slug), "[-_]+", " "));
            recipe.ExternalLink = text;
        }
        else
        {
            var lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            recipe.Name = lines.FirstOrDefault()?.TrimStart('#', ' ') ?? "";
            var preparation = new List<string>();
            foreach (var line in lines.Skip(1))
            {
                var portions = Regex.Match(line, @"^(\d+)\s*(portions?|servings?)$", RegexOptions.IgnoreCase);
                var match = IngredientLine.Match(line);
                if (portions.Success)
                    recipe.NumberOfPortions = int.Parse(portions.Groups[1].Value);
                else if (match.Success)
                    recipe.RecipeIngredients.Add(IngredientFromLine(userContext, kitchenId, match, recipe.RecipeIngredients.Count + 1, kitchens));
                else
                    preparation.Add(line);
            }
            recipe.Preparation = string.Join("\n", preparation);
        }
        Audit(userContext, "gpt-4-turbo-preview", "RecipeImportText", text, recipe.Name + " " + recipe.Preparation, watch);
        return recipe;
    }

    private RecipeIngredient IngredientFromLine(UserContext userContext, int kitchenId, Match match, int order, KitchenBff kitchens)
    {
        var quantity = decimal.Parse(match.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
        var unitWord = match.Groups[2].Value;
        var name = match.Groups[3].Value;
        QuantityType type;
        if (Units.TryGetValue(unitWord.TrimEnd('.'), out var unit))
            type = unit;
        else
        {
            type = QuantityType.Unit;
            name = (unitWord + " " + name).Trim();
        }
        name = Regex.Replace(name, "^(de |d')", "", RegexOptions.IgnoreCase).Trim();

        var ingredient = store.Ingredients.FirstOrDefault(i => i.KitchenId == kitchenId && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase))
                         ?? kitchens.SaveIngredient(userContext, new Ingredient { KitchenId = kitchenId, Name = Capitalize(name), QuantityType = type }).Result;
        return new RecipeIngredient { IngredientId = ingredient.Id, Quantity = quantity, QuantityType = type, OrderInRecipe = order };
    }

    public Recipe ImportRecipeFromImages(UserContext userContext, int kitchenId, List<(string Name, byte[] Data)> images)
    {
        var watch = Stopwatch.StartNew();
        // Only each image's file name and byte length are used here and its pixels are never read,
        // whereas a vision model reads the image content itself. An empty list fails at names[0]
        // below.
        var names = images.Select(i => Path.GetFileNameWithoutExtension(i.Name)).ToList();
        var recipe = new Recipe
        {
            KitchenId = kitchenId,
            Name = Capitalize(Regex.Replace(names[0], "[-_]+", " ")),
            NumberOfPortions = 4,
            Preparation = string.Join("\n", images.Select((i, n) => $"{n + 1}. {i.Name} ({i.Data.Length / 1024} KB)")),
        };
        Audit(userContext, "gpt-4-vision-preview", "RecipeImportImage", string.Join(" ", names), recipe.Preparation, watch);
        return recipe;
    }

    public string GenerateRecipe(UserContext userContext, string ingredients, string instructions)
    {
        var watch = Stopwatch.StartNew();
        var items = (ingredients ?? "").Split(',', '\n').Select(i => i.Trim()).Where(i => i.Length > 0).ToList();
        var text = new StringBuilder();
        text.AppendLine(items.Count == 0 ? "Recette du chef" : "Poêlée de " + string.Join(", ", items.Take(3)));
        text.AppendLine();
        text.AppendLine("4 portions");
        foreach (var item in items)
            text.AppendLine("1 " + item);
        text.AppendLine();
        text.AppendLine("1. Préparer et couper les ingrédients.");
        text.AppendLine("2. Cuire à feu moyen 15 minutes en remuant.");
        if (!string.IsNullOrWhiteSpace(instructions))
            text.AppendLine("3. " + instructions.Trim());
        Audit(userContext, "gpt-3.5-turbo-1106", "RecipeGeneration", ingredients + " " + instructions, text.ToString(), watch);
        return text.ToString();
    }

    private static readonly Dictionary<string, string> Glossary = new(StringComparer.OrdinalIgnoreCase)
    {
        ["farine"] = "flour", ["sucre"] = "sugar", ["beurre"] = "butter", ["oeuf"] = "egg", ["oeufs"] = "eggs", ["œufs"] = "eggs", ["lait"] = "milk",
        ["sel"] = "salt", ["poivre"] = "pepper", ["eau"] = "water", ["huile"] = "oil", ["pomme"] = "apple", ["pommes"] = "apples",
        ["tomate"] = "tomato", ["tomates"] = "tomatoes", ["poulet"] = "chicken", ["riz"] = "rice", ["oignon"] = "onion", ["oignons"] = "onions",
        ["carotte"] = "carrot", ["carottes"] = "carrots", ["fromage"] = "cheese", ["tarte"] = "pie", ["soupe"] = "soup", ["gâteau"] = "cake",
        ["mélanger"] = "mix", ["cuire"] = "cook", ["ajouter"] = "add", ["four"] = "oven", ["minutes"] = "minutes", ["et"] = "and",
        ["aux"] = "with", ["au"] = "with", ["avec"] = "with", ["de"] = "of", ["le"] = "the", ["la"] = "the", ["les"] = "the",
    };

    /// <summary>Word by word, through a small French-English glossary, in the direction asked.</summary>
    public void Translate(UserContext userContext, Recipe recipe, List<Ingredient> ingredients, string language)
    {
        var watch = Stopwatch.StartNew();
        var glossary = language == "fr" ? Glossary.GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key, StringComparer.OrdinalIgnoreCase) : Glossary;
        string Tr(string? text) => Regex.Replace(text ?? "", @"[\p{L}œ]+", m =>
        {
            if (!glossary.TryGetValue(m.Value, out var word))
                return m.Value;
            return char.IsUpper(m.Value[0]) ? Capitalize(word) : word;
        });
        var before = recipe.Name + " " + recipe.Preparation;
        recipe.Name = Tr(recipe.Name);
        recipe.Preparation = Tr(recipe.Preparation);
        recipe.Category = Tr(recipe.Category);
        foreach (var ingredient in ingredients)
            ingredient.Name = Tr(ingredient.Name);
        Audit(userContext, "gpt-3.5-turbo-1106", "RecipeTranslate", before, recipe.Name + " " + recipe.Preparation, watch);
    }

    // Per 100 g: calories, protein, carbohydrates, fats, fiber, sugar, sodium (mg)
    private static readonly (string[] Words, decimal[] Values)[] Nutrition =
    {
        (new[] { "pomme de terre", "potato" }, new[] { 77m, 2m, 17m, 0.1m, 2.2m, 0.8m, 6m }),
        (new[] { "farine", "flour" }, new[] { 364m, 10m, 76m, 1m, 2.7m, 0.3m, 2m }),
        (new[] { "sucre", "sugar" }, new[] { 387m, 0m, 100m, 0m, 0m, 100m, 1m }),
        (new[] { "beurre", "butter" }, new[] { 717m, 0.9m, 0.1m, 81m, 0m, 0.1m, 11m }),
        (new[] { "oeuf", "œuf", "egg" }, new[] { 143m, 12.6m, 0.7m, 9.5m, 0m, 0.4m, 142m }),
        (new[] { "lait", "milk" }, new[] { 42m, 3.4m, 5m, 1m, 0m, 5m, 44m }),
        (new[] { "riz", "rice" }, new[] { 365m, 7m, 80m, 0.7m, 1.3m, 0.1m, 5m }),
        (new[] { "pâtes", "pates", "pasta" }, new[] { 371m, 13m, 75m, 1.5m, 3.2m, 2.7m, 6m }),
        (new[] { "tomate", "tomato" }, new[] { 18m, 0.9m, 3.9m, 0.2m, 1.2m, 2.6m, 5m }),
        (new[] { "poulet", "chicken" }, new[] { 239m, 27m, 0m, 14m, 0m, 0m, 82m }),
        (new[] { "pomme", "apple" }, new[] { 52m, 0.3m, 14m, 0.2m, 2.4m, 10m, 1m }),
        (new[] { "huile", "oil" }, new[] { 884m, 0m, 0m, 100m, 0m, 0m, 0m }),
        (new[] { "fromage", "cheese" }, new[] { 402m, 25m, 1.3m, 33m, 0m, 0.5m, 621m }),
        (new[] { "carotte", "carrot" }, new[] { 41m, 0.9m, 10m, 0.2m, 2.8m, 4.7m, 69m }),
        (new[] { "oignon", "onion" }, new[] { 40m, 1.1m, 9.3m, 0.1m, 1.7m, 4.2m, 4m }),
        (new[] { "sel", "salt" }, new[] { 0m, 0m, 0m, 0m, 0m, 0m, 38758m }),
    };

    /// <returns>false when the ingredient's name matches nothing in the nutrition table</returns>
    public bool FillNutritionalValues(UserContext userContext, Ingredient ingredient)
    {
        var watch = Stopwatch.StartNew();
        var name = ingredient.Name?.ToLowerInvariant() ?? "";
        var found = Nutrition.FirstOrDefault(n => n.Words.Any(w => Regex.IsMatch(name, $@"\b{w}")));
        if (found.Words == null)
            return false;
        var v = found.Values;
        (ingredient.NvCalories, ingredient.NvProtein, ingredient.NvCarbohydrates, ingredient.NvFats, ingredient.NvFiber, ingredient.NvSugar, ingredient.NvSodium)
            = (v[0], v[1], v[2], v[3], v[4], v[5], v[6]);
        Audit(userContext, "gpt-4-turbo-preview", "UpdateNutritionnalValues", name, string.Join(" ", v), watch);
        return true;
    }

    /// <returns>A 96x96 PNG: a plate drawn in colours that come from the recipe's name and the style</returns>
    public byte[] GenerateThumbnail(UserContext userContext, Recipe recipe, string style)
    {
        // The picture is a fixed 96x96 drawing made from a hash of the name and the style, while
        // the dall-e-3 model generates images no smaller than 1024x1024.
        var watch = Stopwatch.StartNew();
        var hash = (recipe.Name + "|" + style).Aggregate(17, (h, c) => h * 31 + c);
        byte R(int shift) => (byte)(80 + ((hash >> shift) & 0x7f));
        var (plate, food, back) = ((R(0), R(7), R(14)), (R(21), R(3), R(10)), ((byte)245, (byte)240, (byte)230));
        const int size = 96;
        var raw = new byte[size * (size * 3 + 1)];
        for (var y = 0; y < size; y++)
        for (var x = 0; x < size; x++)
        {
            var d = Math.Sqrt((x - 48) * (x - 48) + (y - 48) * (y - 48));
            var (r, g, b) = d < 22 ? food : d < 40 ? plate : back;
            var i = y * (size * 3 + 1) + 1 + x * 3;
            (raw[i], raw[i + 1], raw[i + 2]) = (r, g, b);
        }
        var png = Png(size, size, raw);
        Audit(userContext, "dall-e-3", "ImageGeneration", recipe.Name + " " + style, "image", watch);
        return png;
    }

    private static byte[] Png(int width, int height, byte[] raw)
    {
        using var output = new MemoryStream();
        output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        var header = new byte[13];
        WriteInt(header, 0, width);
        WriteInt(header, 4, height);
        header[8] = 8;
        header[9] = 2;
        Chunk(output, "IHDR", header);
        using (var data = new MemoryStream())
        {
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
                zlib.Write(raw);
            Chunk(output, "IDAT", data.ToArray());
        }
        Chunk(output, "IEND", Array.Empty<byte>());
        return output.ToArray();
    }

    private static void Chunk(Stream stream, string type, byte[] data)
    {
        var bytes = new byte[12 + data.Length];
        WriteInt(bytes, 0, data.Length);
        Encoding.ASCII.GetBytes(type).CopyTo(bytes, 4);
        data.CopyTo(bytes, 8);
        var crc = 0xFFFFFFFFu;
        for (var i = 4; i < 8 + data.Length; i++)
        {
            crc ^= bytes[i];
            for (var k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
        }
        WriteInt(bytes, 8 + data.Length, (int)~crc);
        stream.Write(bytes);
    }

    private static void WriteInt(byte[] bytes, int offset, int value)
    {
        bytes[offset] = (byte)(value >> 24);
        bytes[offset + 1] = (byte)(value >> 16);
        bytes[offset + 2] = (byte)(value >> 8);
        bytes[offset + 3] = (byte)value;
    }

    private static string Capitalize(string text) => text.Length == 0 ? text : char.ToUpper(text[0]) + text[1..];
}

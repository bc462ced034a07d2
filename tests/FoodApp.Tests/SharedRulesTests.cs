/*
 * Runs without rendering any page; only the text test calls the test server, to load the language
 * files. The two user contexts differ only in language code and select French or English output.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Entities.Finance;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Extensions;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Tests;

/// <summary>The shared library's rules: conversion, formatting, nutrition, pricing and texts.</summary>
public class SharedRulesTests
{
    private static readonly UserContext French = new() { User = new UserAuthDto { Language = "fr" } };
    private static readonly UserContext English = new() { User = new UserAuthDto { Language = "en" } };

    [Fact]
    public void Convert_WithinAKind_UsesTheUnitsRatio()
    {
        // With both per-cup factors null, these conversions rest on fixed ratios alone, such as
        // 250 ml per cup.
        Assert.Equal(1.5m, QuantityConverterV2.Convert(French, 1500, QuantityType.Gram, QuantityType.Kg, null, null));
        Assert.Equal(500m, QuantityConverterV2.Convert(French, 2, QuantityType.Cup, QuantityType.Ml, null, null));
        Assert.Equal(3m, QuantityConverterV2.Convert(French, 1, QuantityType.Tbsp, QuantityType.Tsp, null, null));
        Assert.Equal(453.59237m, QuantityConverterV2.Convert(French, 1, QuantityType.Lb, QuantityType.Gram, null, null));
        Assert.Equal(7m, QuantityConverterV2.Convert(French, 7, QuantityType.Unit, QuantityType.Unit, null, null));
    }

    [Fact]
    public void Convert_AcrossKinds_GoesThroughGramsAndUnitsPerCup()
    {
        // Weight and volume meet through grams per cup: 2 cups × 125 g = 250 g, and 500 g ÷ 125 =
        // 4 cups. Units meet through units per cup: 4 units ÷ 4 = 1 cup = 200 g, and 125 ml = 0.5
        // cup × 4 = 2 units.
        Assert.Equal(250m, QuantityConverterV2.Convert(French, 2, QuantityType.Cup, QuantityType.Gram, 125, null));
        Assert.Equal(4m, QuantityConverterV2.Convert(French, 0.5m, QuantityType.Kg, QuantityType.Cup, 125, null));
        Assert.Equal(200m, QuantityConverterV2.Convert(French, 4, QuantityType.Unit, QuantityType.Gram, 200, 4));
        Assert.Equal(2m, QuantityConverterV2.Convert(French, 125, QuantityType.Ml, QuantityType.Unit, null, 4));
    }

    [Fact]
    public void Convert_WithoutTheFactorNeeded_GivesZero()
    {
        // A missing factor yields 0. Unit to kilograms passes through both cups and grams, so a
        // null grams per cup gives 0 even when units per cup is set.
        Assert.Equal(0m, QuantityConverterV2.Convert(French, 2, QuantityType.Cup, QuantityType.Gram, null, 4));
        Assert.Equal(0m, QuantityConverterV2.Convert(French, 3, QuantityType.Unit, QuantityType.Ml, 125, null));
        Assert.Equal(0m, QuantityConverterV2.Convert(French, 3, QuantityType.Unit, QuantityType.Kg, null, 4));
    }

    [Fact]
    public void FormattedQuantity_FollowsLanguagePluralAndDecimals()
    {
        // French uses short unit names and English full ones, and Unit takes a plural above 1.
        // Millilitres round to whole numbers, while kilograms keep two decimals, with 0.125
        // rounding its midpoint up to 0.13.
        Assert.Equal("1.5 t", QuantityType.Cup.GetFormattedQuantity(1.5m, French));
        Assert.Equal("2 Cup", QuantityType.Cup.GetFormattedQuantity(2m, English));
        Assert.Equal("1 Unité", QuantityType.Unit.GetFormattedQuantity(1m, French));
        Assert.Equal("3 Unités", QuantityType.Unit.GetFormattedQuantity(3m, French));
        Assert.Equal("3 Units", QuantityType.Unit.GetFormattedQuantity(3m, English));
        Assert.Equal("13 ml", QuantityType.Ml.GetFormattedQuantity(12.6m, French));
        Assert.Equal("0.13 kg", QuantityType.Kg.GetFormattedQuantity(0.125m, French));
    }

    [Fact]
    public void IngredientQuantity_IsInTheStockUnit()
    {
        var line = new RecipeIngredient { Quantity = 2, QuantityType = QuantityType.Cup, Ingredient = new Ingredient { QuantityType = QuantityType.Kg, GramsPerCup = 125 } };
        // 2 cups × 125 g = 250 g, which is 0.25 in the ingredient's kg stock unit. With no stock
        // unit, the line's own unit and quantity come back.
        Assert.Equal((QuantityType.Kg, 0.25m), FoodExtensions.GetIngredientQuantity(line, French));
        line.Ingredient.QuantityType = null;
        Assert.Equal((QuantityType.Cup, 2m), FoodExtensions.GetIngredientQuantity(line, French));
    }

    [Fact]
    public void RecipeNutrition_ScalesToThePortionsAsked()
    {
        var flour = new Ingredient { Name = "Farine", GramsPerCup = 125, NvCalories = 364, NvProtein = 10 };
        var sugar = new Ingredient { Name = "Sucre", NvCalories = 387 };
        var recipe = new Recipe
        {
            Name = "Gâteau", NumberOfPortions = 4,
            RecipeIngredients = [new() { Quantity = 2, QuantityType = QuantityType.Cup, Ingredient = flour }, new() { Quantity = 100, QuantityType = QuantityType.Gram, Ingredient = sugar }],
        };
        // Nutrients are per 100 g: flour's 250 g gives 910 calories and 25 of protein. Sugar's 100
        // g line is already in grams, so it adds 387 without a per-cup factor.
        var whole = recipe.GetNutritionnalValuesDto(French);
        Assert.Equal(910m + 387m, whole.Calories);
        Assert.Equal(25m, whole.Protein);
        // Asking for 1 portion divides the whole recipe by its 4 portions.
        var one = recipe.GetNutritionnalValuesDto(French, 1);
        Assert.Equal((910m + 387m) / 4, one.Calories);
        Assert.Equal("Gâteau", one.Title);
    }

    [Fact]
    public void CreditBundleSellPrice_DependsOnTheTier()
    {
        // The price per credit falls with the tier: 0.04 up to 100 credits, 0.03 at 250, 0.02 at
        // 500, and 0.015 from 750.
        Assert.Equal(2.0m, PricingStructure.GetCreditBundleSellPrice(50));
        Assert.Equal(4.0m, PricingStructure.GetCreditBundleSellPrice(100));
        Assert.Equal(7.5m, PricingStructure.GetCreditBundleSellPrice(250));
        Assert.Equal(10.0m, PricingStructure.GetCreditBundleSellPrice(500));
        Assert.Equal(11.25m, PricingStructure.GetCreditBundleSellPrice(750));
        Assert.Equal(15.0m, PricingStructure.GetCreditBundleSellPrice(1000));
        // The plan list agrees with the bundle price for 100 credits.
        Assert.Equal(4.0m, PricingStructure.AiCredits.First(p => p.AiCreditsPerBillingPeriod == 100).Price);
    }

    [Fact]
    public async Task Txt_FormatsInTheUsersLanguage_AndFallsBackToTheKey()
    {
        using var http = new HttpClient { BaseAddress = new Uri(TestServer.BaseUri) };
        // Both language files are loaded from the running test server before any lookup.
        await LanguagesManager.LoadLanguageFromUrl(http, "/Users/GetLanguage", "en");
        await LanguagesManager.LoadLanguageFromUrl(http, "/Users/GetLanguage", "fr");

        Assert.Equal("Ingrédient Farine ajouté", "IngredientXAdded".Txt(French, "Farine"));
        Assert.Equal("Ingredient Farine added", "IngredientXAdded".Txt(English, "Farine"));
        Assert.Equal("Kitchens", English.Txt("Kitchens"));
        // With a null context, the French text is returned.
        Assert.Equal("Cuisines", LanguagesExtensions.Txt("Kitchens", null));
        // An unknown key comes back unchanged, and any format arguments are ignored.
        Assert.Equal("NoSuchKey", "NoSuchKey".Txt(French));
        Assert.Equal("NoSuchKey", "NoSuchKey".Txt(French, "ignored"));
    }
}

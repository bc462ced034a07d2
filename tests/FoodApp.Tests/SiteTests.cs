/*
 * UI tests that render the app through shared base-class helpers and check the plans page, the
 * help page and the dark-mode switch. Some tests start signed in and wait for content that arrives
 * after the first render.
 */
using Bunit;

namespace FoodApp.Tests;

public class SiteTests : AppTest
{
    [Fact]
    public void Plans_SwitchBetweenMonthlyAndYearly_AndLeadVisitorsToRegister()
    {
        var cut = RenderApp("/Plans");
        Shows(cut, "Basique - Par mois");
        Shows(cut, "100 crédits AI");
        Assert.DoesNotContain("Basique - Par année", Text(cut));
        // Assert.All passes when nothing matches, so this only checks links that were actually
        // rendered.
        Assert.All(cut.FindAll(".mud-card-actions a"), a => Assert.Equal("/User/Register", a.GetAttribute("href")));

        // This picks the second switch on the page by position, so reordering the switches changes
        // which one this toggles.
        cut.FindAll("input.mud-switch-input")[1].Change(true);
        Shows(cut, "Basique - Par année");
        Shows(cut, "23.99 €");
    }

    [Fact]
    public async Task Plans_LeadAUserToTheCheckout()
    {
        var cut = await LoggedIn("/Plans");
        // Waiting once is enough: after this check passes, the links are rendered and the next
        // check needs no retry.
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".mud-card-actions a"), a => a.GetAttribute("href") == "/Billing/Checkout?plan=basic-monthly"), Wait);
        Assert.Contains(cut.FindAll(".mud-card-actions a"), a => a.GetAttribute("href") == "/Billing/Checkout?plan=credits-ai-100");
    }

    [Fact]
    public async Task Help_ListsTheSectionsAndOpensOne()
    {
        var cut = await LoggedIn("/Help");
        Shows(cut, "Suivi corporel");
        // The click is inside the retry because First throws until a "Recettes" item exists.
        cut.WaitForAssertion(() => cut.FindAll(".mud-list-item").First(i => i.TextContent.Contains("Recettes")).Click(), Wait);
        Shows(cut, "Ajoutez une recette à la main");
    }

    [Fact]
    public async Task DarkMode_IsKeptInLocalStorage_InBothLayouts()
    {
        // This needs an exact count, so a second write during one toggle fails the test.
        // Forty-four counts calls made since the test began.
        bool Saved(int times) => JSInterop.Invocations.Count(i => i.Identifier == "localStorage.setItem" && (string)i.Arguments[0]! == "isDarkMode" && (string)i.Arguments[1]! == "true") == times;
        var cut = await LoggedIn("/Home");
        cut.WaitForElement("header input.mud-switch-input").Change(true);
        cut.WaitForAssertion(() => Assert.True(Saved(1)), Wait);

        Go("/Kitchen");
        Shows(cut, "Ajouter une cuisine");
        cut.Find("header input.mud-switch-input").Change(true);
        // A count of two means the switch on the second page wrote its own value.
        cut.WaitForAssertion(() => Assert.True(Saved(2)), Wait);
    }
}

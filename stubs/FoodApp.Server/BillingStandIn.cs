// Stand-in for the billing service (Stripe checkout): no payment can be made here. The checkout address that PriceCard and
// CreditPriceCard lead to answers that nothing was paid; no subscription, credit or transaction is ever added by it.
using System.Net;
using FoodApp.Shared.Entities.Finance;

namespace FoodApp.Server;

public static class BillingStandIn
{
    public static IResult Checkout(string? plan, Texts texts)
    {
        var found = PricingStructure.Plans.Concat(PricingStructure.AiCredits).FirstOrDefault(p => p.PlanKey == plan);
        if (found == null)
            return Results.NotFound();
        var html = $"""
            <!DOCTYPE html><html><head><meta charset="utf-8"><title>Food App</title></head>
            <body style="font-family: sans-serif; margin: 2em;">
            <h2>{WebUtility.HtmlEncode(found.Name)} : {found.Price:0.00} €</h2>
            <p>{WebUtility.HtmlEncode(texts.T("PaymentNotCompleted", "fr"))}</p>
            <p><a href="/Plans">{WebUtility.HtmlEncode(texts.T("Plans", "fr"))}</a></p>
            </body></html>
            """;
        return Results.Content(html, "text/html; charset=utf-8");
    }
}

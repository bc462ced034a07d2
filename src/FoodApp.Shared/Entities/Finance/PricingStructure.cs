/*
 * Defines what each AI feature costs in credits and sells credits in bundles and subscription
 * plans. GetCreditBundleSellPrice multiplies a credit count by a fixed base cost and a tier
 * multiplier. The static AiCredits list calls it during initialization to price four bundles.
 * Plans holds six fixed plans, a monthly and a yearly form of three tiers.
 */
namespace FoodApp.Shared.Entities.Finance
{
    public class PricingStructure
    {
        /// <summary>
        /// Credits each AI feature consumes: for example, an image costs 8 credits, which is 8 ×
        /// 0.02 = 0.16 at base cost. Only these six usage types have an entry, and reading an
        /// absent key through the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<AiUsageType, int> UsageCreditCosts = new Dictionary<AiUsageType, int> {
            { AiUsageType.ImageGeneration, 8 },
            { AiUsageType.RecipeGeneration, 1 },
            { AiUsageType.RecipeImportText, 1 },
            { AiUsageType.RecipeImportImage, 2 },
            { AiUsageType.UpdateNutritionnalValues, 1 },
            { AiUsageType.RecipeTranslate, 1 },
        };
        /// <summary>
        /// Base price of one credit before the tier multiplier. This field and the multiplier table
        /// must stay above AiCredits, because static initializers run in textual order. Placed
        /// below, AiCredits would be built from a zero cost and a null table.
        /// </summary>
        public static readonly decimal CreditCost = 0.02m;

        //1€ donne 50 credits AI
        public static Dictionary<int, decimal> CreditSoldMultipliers = new Dictionary<int, decimal> {
            { 100, 2.0m },
            { 250, 1.5m },
            { 500, 1.0m },
            { 1000, 0.75m }
        };

        /// <summary>
        /// Uses the multiplier of the smallest tier the amount does not exceed, and every amount
        /// above 500 takes the 1000 tier. Worked prices: 100 → 2.00 × 2.0 = 4.00, 250 → 5.00 × 1.5
        /// = 7.50, 500 → 10.00 × 1.0 = 10.00, 1000 → 20.00 × 0.75 = 15.00, and 600 → 12.00 × 0.75 =
        /// 9.00. Zero or negative amounts fall into the first tier and give 0 or a negative price.
        /// </summary>
        public static decimal GetCreditBundleSellPrice(int creditAmount)
        {
            var price = creditAmount * CreditCost;

            decimal sell;
            // The indexer lookups rely on the keys 100, 250, 500 and 1000 staying in
            // CreditSoldMultipliers; removing one throws KeyNotFoundException.
            if (creditAmount <= 500)
            {
                if (creditAmount <= 100)
                {
                    sell = price * CreditSoldMultipliers[100];
                }
                else if (creditAmount <= 250)
                {
                    sell = price * CreditSoldMultipliers[250];
                }
                else
                {
                    sell = price * CreditSoldMultipliers[500];
                }
            }
            else
            {
                if (creditAmount >= 1000)
                {
                    sell = price * CreditSoldMultipliers[1000];
                }
                else
                {
                    sell = price * CreditSoldMultipliers[1000];
                }
            }

            return sell;
        }

        /// <summary>
        /// Bundle prices are computed once, when the class is first initialized, so later changes
        /// to CreditSoldMultipliers do not reprice these entries.
        /// </summary>
        public static List<Plan> AiCredits =
            [
                new Plan(){
                    PlanKey = "credits-ai-100",
                    Name = "100 crédits AI",
                    Description = "100 crédits pour l'utilisation de l'IA",
                    AiCreditsPerBillingPeriod = 100,
                    Price = GetCreditBundleSellPrice(100)
                },
                new Plan(){
                    PlanKey = "credits-ai-250",
                    Name = "250 crédits AI",
                    Description = "250 crédits pour l'utilisation de l'IA",
                    AiCreditsPerBillingPeriod = 250,
                    Price = GetCreditBundleSellPrice(250)
                },
                new Plan(){
                    PlanKey = "credits-ai-500",
                    Name = "500 crédits AI",
                    Description = "500 crédits pour l'utilisation de l'IA",
                    AiCreditsPerBillingPeriod = 500,
                    Price = GetCreditBundleSellPrice(500)
                },
                new Plan(){
                    PlanKey = "credits-ai-1000",
                    Name = "1000 crédits AI",
                    Description = "1000 crédits pour l'utilisation de l'IA",
                    AiCreditsPerBillingPeriod = 1000,
                    Price = GetCreditBundleSellPrice(1000)
                },
            ];

        /// <summary>
        /// Each yearly plan grants twelve times its monthly credits (100 → 1200, 250 → 3000, 500 →
        /// 6000) and keeps the same limits as the monthly form. Prices here are fixed literals, not
        /// derived from CreditCost.
        /// </summary>
        public static List<Plan> Plans =
        [
            new Plan(){
                PlanKey = "basic-monthly",
                Name = "Basique - Par mois",
                Description = "Plan de base pour les cuisiniers amateurs",
                IsYearly = false,
                AiCreditsPerBillingPeriod = 100,
                Price = 2.99m,
                NbKitchens = 1,
                NbRecipes = 250,
                NbMenus = 10,
                NbIngredients = 1000,
                NbUsers = 5,
            },
            new Plan(){
                PlanKey = "basic-yearly",
                Name = "Basique - Par année",
                Description = "Plan de base pour les cuisiniers amateurs",
                IsYearly = true,
                AiCreditsPerBillingPeriod = 1200,
                Price = 23.99m,
                NbKitchens = 1,
                NbRecipes = 250,
                NbMenus = 10,
                NbIngredients = 1000,
                NbUsers = 5,
            },
            new Plan(){
                PlanKey = "premium-monthly",
                Name = "Premium - Par mois",
                Description = "Plan pour les cuisiniers professionnels",
                IsYearly = false,
                AiCreditsPerBillingPeriod = 250,
                Price = 5.99m,
                NbKitchens = 10,
                NbRecipes = 1000,
                NbMenus = 50,
                NbIngredients = 5000,
                NbUsers = 10,
            },
            new Plan(){
                PlanKey = "premium-yearly",
                Name = "Premium - Par année",
                Description = "Plan pour les cuisiniers professionnels",
                IsYearly = true,
                AiCreditsPerBillingPeriod = 3000,
                Price = 47.99m,
                NbKitchens = 10,
                NbRecipes = 1000,
                NbMenus = 50,
                NbIngredients = 5000,
                NbUsers = 10,
            },
            new Plan(){
                PlanKey = "enterprise-monthly",
                Name = "Entreprise - Par mois",
                Description = "Plan pour les entreprises de restauration",
                IsYearly = false,
                AiCreditsPerBillingPeriod = 500,
                Price = 11.98m,
                NbKitchens = 50,
                NbRecipes = 5000,
                NbMenus = 500,
                NbIngredients = 10000,
                NbUsers = 25,
            },
            new Plan(){
                PlanKey = "enterprise-yearly",
                Name = "Entreprise - Par année",
                Description = "Plan pour les entreprises de restauration",
                IsYearly = true,
                AiCreditsPerBillingPeriod = 6000,
                Price = 95.99m,
                NbKitchens = 50,
                NbRecipes = 5000,
                NbMenus = 500,
                NbIngredients = 10000,
                NbUsers = 25,
            }
        ];
    }

    public class Plan
    {
        public string Name { get; set; }
        public string PlanKey { get; set; }
        public string Description { get; set; }
        public bool IsYearly { get; set; } = false;
        /// <summary>
        /// Credit bundles set only the credit count and price, so their Nb limits stay 0 and
        /// IsYearly stays false.
        /// </summary>
        public int AiCreditsPerBillingPeriod { get; set; } = 0;
        public decimal Price { get; set; } = 0;
        public int NbKitchens { get; set; } = 0;
        public int NbRecipes { get; set; } = 0;
        public int NbMenus { get; set; } = 0;
        public int NbIngredients { get; set; } = 0;
        public int NbUsers { get; set; } = 0;
    }
}

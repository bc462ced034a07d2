/*
 * Convert checks its cases in order: the same unit, then two volumes through the milliliter table,
 * then two weights through the gram table. Because of this order, a conversion within one kind
 * never needs a density. Only a conversion across kinds goes through cups: ToCups turns the source
 * into cups and FromCups turns cups into the target. Each of them reads the ingredient's density
 * only when its unit needs it.
 */
using FoodApp.Shared.Dto;

namespace FoodApp.Shared.Enums
{
    /// <summary>
    /// Converts quantities between units. Volumes go through milliliters, weights through grams, units are counted;
    /// across kinds the ingredient's grams per cup and units per cup are used (0 when the one needed is missing).
    /// </summary>
    public static class QuantityConverterV2
    {
        /// <summary>
        /// This is the pivot of every cross-kind conversion as well as the cup's own entry below,
        /// so changing it also changes gram-to-milliliter and unit-to-milliliter results.
        /// </summary>
        private const decimal MlPerCup = 250m;

        /// <summary>
        /// Factors to milliliters for one of each unit; every value is non-zero, so dividing by one
        /// cannot fail.
        /// </summary>
        private static readonly Dictionary<QuantityType, decimal> MlPer = new()
        {
            { QuantityType.Ml, 1m },
            { QuantityType.Tsp, 5m },
            { QuantityType.Tbsp, 15m },
            { QuantityType.Cup, MlPerCup },
            { QuantityType.Liter, 1000m },
        };

        /// <summary>
        /// Factors to grams. A unit found in neither table, such as Unit, takes the units-per-cup
        /// path.
        /// </summary>
        private static readonly Dictionary<QuantityType, decimal> GramsPer = new()
        {
            { QuantityType.Gram, 1m },
            { QuantityType.Kg, 1000m },
            { QuantityType.Oz, 28.349523125m },
            { QuantityType.Lb, 453.59237m },
        };

        /// <summary>
        /// Example: 2 Tbsp to Tsp gives 2 * 15 / 5 = 6, and 1 Lb to Kg gives 453.59237 / 1000 =
        /// 0.45359237.
        /// </summary>
        public static decimal Convert(UserContext? userContext, decimal quantity, QuantityType from, QuantityType to,
            decimal? gramsPerCup, decimal? unitsPerCup)
        {
            if (from == to)
                return quantity;
            if (MlPer.TryGetValue(from, out var mlFrom) && MlPer.TryGetValue(to, out var mlTo))
                return quantity * mlFrom / mlTo;
            if (GramsPer.TryGetValue(from, out var gramsFrom) && GramsPer.TryGetValue(to, out var gramsTo))
                return quantity * gramsFrom / gramsTo;

            // Example: 200 g at 125 g per cup is 200 * 1 / 125 = 1.6 cups, and FromCups to Ml then
            // gives 1.6 * 250 / 1 = 400 mL.
            var cups = ToCups(quantity, from, gramsPerCup, unitsPerCup);
            // A missing or non-positive density gives 0, not an error, so a result of 0 can mean
            // either an empty quantity or a conversion that could not be made.
            if (cups == null)
                return 0m;

            var result = FromCups(cups.Value, to, gramsPerCup, unitsPerCup);
            return result ?? 0m;
        }

        private static decimal? ToCups(decimal quantity, QuantityType from, decimal? gramsPerCup, decimal? unitsPerCup)
        {
            if (MlPer.TryGetValue(from, out var ml))
                return quantity * ml / MlPerCup;
            if (GramsPer.TryGetValue(from, out var grams))
                return gramsPerCup > 0 ? quantity * grams / gramsPerCup : null;
            // Example: 3 units at 4 units per cup is 0.75 cups. Two different units found in
            // neither table divide and then multiply by the same unitsPerCup, so the count comes
            // back unchanged.
            return unitsPerCup > 0 ? quantity / unitsPerCup : null;
        }

        private static decimal? FromCups(decimal cups, QuantityType to, decimal? gramsPerCup, decimal? unitsPerCup)
        {
            if (MlPer.TryGetValue(to, out var ml))
                return cups * MlPerCup / ml;
            if (GramsPer.TryGetValue(to, out var grams))
                return gramsPerCup > 0 ? cups * gramsPerCup / grams : null;
            // Example: 0.75 cups at 4 units per cup gives 3.
            return unitsPerCup > 0 ? cups * unitsPerCup : null;
        }
    }
}

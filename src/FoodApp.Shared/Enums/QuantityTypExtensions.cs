/*
 * Turns a QuantityType and a number into display text. GetMetaData reads the
 * QuantityTypeMetaDataAttribute on the enum member by reflection. GetFormattedQuantity uses that
 * metadata to round, format the number and pick a French or English label.
 */
using System.Globalization;
using System.Reflection;
using FoodApp.Shared.Dto;

namespace FoodApp.Shared.Enums
{
    public static class QuantityTypExtensions
    {
        public static QuantityTypeMetaDataAttribute GetMetaData(this QuantityType quantityType)
        {
            // Every member needs the attribute: without it the result is null despite the !, and a
            // value that names no member makes GetField return null and the attribute lookup
            // throw.
            return typeof(QuantityType).GetField(quantityType.ToString())!.GetCustomAttribute<QuantityTypeMetaDataAttribute>()!;
        }

        /// <returns>The quantity with its unit in the user's language, e.g. "1.5 t", "250 g", "2 Unités"</returns>
        public static string GetFormattedQuantity(this QuantityType quantityType, decimal quantity, UserContext? userContext)
        {
            var meta = quantityType.GetMetaData();
            // Rounding comes before the plural test. 2.5 becomes 3 and -2.5 becomes -3, away from
            // zero, and 1.4 becomes 1, which is singular.
            if (!meta.DecimalPartUsed)
                quantity = Math.Round(quantity, 0, MidpointRounding.AwayFromZero);

            // Invariant culture keeps a point as the decimal separator whatever the user's
            // culture; the metadata's format string receives the quantity as {0}.
            var number = string.Format(CultureInfo.InvariantCulture, meta.PluralQuantityLabelFormat, quantity);
            // Only an absolute value above 1 is plural: 0.5 and 1 take the singular, 1.5 the
            // plural.
            var plural = Math.Abs(quantity) > 1;
            // A missing user or language counts as French; any other language gets the English
            // texts.
            var french = (userContext?.User?.Language ?? "fr") == "fr";

            var abbreviation = french ? meta.FrenchAbbreviation : meta.EnglishAbbreviation;
            string label;
            // An abbreviation, when present, replaces the name in both singular and plural.
            // English plurals add s to the name, while French ones come from their own field.
            if (!string.IsNullOrEmpty(abbreviation))
                label = abbreviation;
            else if (french)
                label = plural ? meta.FrenchPluralName : meta.FrenchName;
            else
                label = plural ? meta.EnglishName + "s" : meta.EnglishName;

            return number + " " + label;
        }
    }
}

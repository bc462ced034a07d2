/*
 * Holds the display data of one QuantityType member: names and abbreviations in English and
 * French, whether decimals are shown, the number format and the French plural. Every value is set
 * once in the constructor and read through GetMetaData.
 */
namespace FoodApp.Shared.Enums
{
    [AttributeUsage(AttributeTargets.Field)]
    public class QuantityTypeMetaDataAttribute : Attribute
    {
        public string EnglishName { get; }
        public string EnglishAbbreviation { get; }
        public string FrenchName { get; }
        public string FrenchAbbreviation { get; }
        public bool DecimalPartUsed { get; }
        /// <summary>
        /// GetFormattedQuantity uses this format for singular and plural quantities alike.
        /// </summary>
        public string PluralQuantityLabelFormat { get; }
        public string FrenchPluralName { get; }

        public QuantityTypeMetaDataAttribute(string englishName, string englishAbbreviation, string frenchName, string frenchAbbreviation,
            bool decimalPartUsed, string pluralQuantityLabelFormat, string frenchPluralName)
        {
            EnglishName = englishName;
            EnglishAbbreviation = englishAbbreviation;
            FrenchName = frenchName;
            FrenchAbbreviation = frenchAbbreviation;
            DecimalPartUsed = decimalPartUsed;
            PluralQuantityLabelFormat = pluralQuantityLabelFormat;
            FrenchPluralName = frenchPluralName;
        }
    }
}

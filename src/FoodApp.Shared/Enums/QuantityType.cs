/*
 * Units for expressing food quantities, each tagged through QuantityTypeMetaData with English and
 * French display text, a decimalPartUsed flag and a format string for plural quantity labels.
 * Underlying values follow declaration order from 0.
 */
namespace FoodApp.Shared.Enums
{
    public enum QuantityType
    {
        [QuantityTypeMetaData("Unit", "", "Unité", "", decimalPartUsed: true, pluralQuantityLabelFormat: "{0:#0.##}", "Unités")]
        Unit,
        [QuantityTypeMetaData("Cup", "Cup", "Tasse", "t", decimalPartUsed: true, pluralQuantityLabelFormat: "{0:#0.##}", "Tasses")]
        Cup,
        [QuantityTypeMetaData("Teaspoon", "Tsp", "Cuillère à thé", "c. à t.", decimalPartUsed: true, pluralQuantityLabelFormat: "{0:#0.##}", "Cuillères à thé")]
        Tsp,
        [QuantityTypeMetaData("Tablespoon", "Tbsp", "Cuillère à soupe", "c. à s.", decimalPartUsed: true, pluralQuantityLabelFormat: "{0:#0.##}", "Cuillères à soupe")]
        Tbsp,
        [QuantityTypeMetaData("Ounce", "Oz", "Once", "once", decimalPartUsed: false, pluralQuantityLabelFormat: "{0:#0.##}", "Onces")]
        Oz,
        /// <summary>
        /// Ml and Gram use the whole-number format {0:#0}, so 250.4 renders as "250". The others
        /// use {0:#0.##}, so 1.5 renders as "1.5" and 2.0 as "2".
        /// </summary>
        [QuantityTypeMetaData("Milliliter", "Ml", "Millilitre", "ml", decimalPartUsed: false, pluralQuantityLabelFormat: "{0:#0}", "Millilitres")]
        Ml,
        [QuantityTypeMetaData("Gram", "G", "Gramme", "g", decimalPartUsed: false, pluralQuantityLabelFormat: "{0:#0}", "Grammes")]
        Gram,
        [QuantityTypeMetaData("Kilogram", "Kg", "Kilogramme", "kg", decimalPartUsed: true, pluralQuantityLabelFormat: "{0:#0.##}", "Kilogrammes")]
        Kg,
        [QuantityTypeMetaData("Pound", "Lb", "Livre", "lb", decimalPartUsed: true, pluralQuantityLabelFormat: "{0:#0.##}", "Livres")]
        Lb,
        [QuantityTypeMetaData("Liter", "L", "Litre", "l", decimalPartUsed: true, pluralQuantityLabelFormat: "{0:#0.##}", "Litres")]
        Liter,
    }
}

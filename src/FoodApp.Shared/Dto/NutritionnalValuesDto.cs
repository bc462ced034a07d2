/*
 * Holds one item's nutrient amounts as decimals under short JSON keys, and lets two sets be added
 * field by field with the + operator to build totals. Every numeric field starts at zero, so a new
 * instance is a neutral starting point for repeated addition. Title and quantity text are not
 * combined: a sum takes them from its left operand.
 */
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Dto
{
    public class NutritionnalValuesDto
    {
        /// <summary>
        /// Title and qty are free-text labels, and qty holds a description string rather than a
        /// number.
        /// </summary>
        [JsonPropertyName("title")]
        public string? Title { get; set; }
        [JsonPropertyName("qty")]
        public string? QuantityDescription { get; set; }

        /// <summary>
        /// Nutrient fields are non-nullable and default to 0. A JSON payload that omits a key
        /// therefore deserializes to 0 for that nutrient, and sums stay defined.
        /// </summary>
        [JsonPropertyName("cal")]
        public decimal Calories { get; set; } = 0;
        [JsonPropertyName("prot")]
        public decimal Protein { get; set; } = 0;
        [JsonPropertyName("carbs")]
        public decimal Carbohydrates { get; set; } = 0;
        [JsonPropertyName("fiber")]
        public decimal Fiber { get; set; } = 0;
        [JsonPropertyName("sugar")]
        public decimal Sugar { get; set; } = 0;
        [JsonPropertyName("fats")]
        public decimal Fats { get; set; } = 0;
        [JsonPropertyName("chol")]
        public decimal Cholesterol { get; set; } = 0;
        [JsonPropertyName("sat")]
        public decimal Saturated { get; set; } = 0;
        [JsonPropertyName("mono")]
        public decimal Monounsaturated { get; set; } = 0;
        [JsonPropertyName("poly")]
        public decimal Polyunsaturated { get; set; } = 0;
        [JsonPropertyName("vitA")]
        public decimal VitaminA { get; set; } = 0;
        [JsonPropertyName("vitC")]
        public decimal VitaminC { get; set; } = 0;
        [JsonPropertyName("vitD")]
        public decimal VitaminD { get; set; } = 0;
        [JsonPropertyName("vitE")]
        public decimal VitaminE { get; set; } = 0;
        [JsonPropertyName("vitB6")]
        public decimal VitaminB6 { get; set; } = 0;
        [JsonPropertyName("vitB12")]
        public decimal VitaminB12 { get; set; } = 0;
        [JsonPropertyName("folate")]
        public decimal Folate { get; set; } = 0;
        [JsonPropertyName("sodium")]
        public decimal Sodium { get; set; } = 0;
        [JsonPropertyName("calcium")]
        public decimal Calcium { get; set; } = 0;
        [JsonPropertyName("iron")]
        public decimal Iron { get; set; } = 0;
        [JsonPropertyName("magnesium")]
        public decimal Magnesium { get; set; } = 0;
        [JsonPropertyName("phosphorus")]
        public decimal Phosphorus { get; set; } = 0;
        [JsonPropertyName("potassium")]
        public decimal Potassium { get; set; } = 0;
        [JsonPropertyName("zinc")]
        public decimal Zinc { get; set; } = 0;
        [JsonPropertyName("copper")]
        public decimal Copper { get; set; } = 0;
        [JsonPropertyName("manganese")]
        public decimal Manganese { get; set; } = 0;
        [JsonPropertyName("selenium")]
        public decimal Selenium { get; set; } = 0;

        /// <summary>
        /// Returns a new instance and leaves both operands unchanged. Each nutrient is added
        /// pairwise: Calories 120 + 80 gives 200, and Sodium 0.3 + 0 gives 0.3. Title and
        /// QuantityDescription come only from a, so in total + x + y the first operand's labels
        /// survive. A nutrient added to the class but not listed here comes out as 0 in every sum.
        /// A null operand throws NullReferenceException, because its fields are read without
        /// checks.
        /// </summary>
        public static NutritionnalValuesDto operator +(NutritionnalValuesDto a, NutritionnalValuesDto b)
        {
            return new NutritionnalValuesDto
            {
                Title = a.Title,
                QuantityDescription = a.QuantityDescription,
                Calories = a.Calories + b.Calories,
                Protein = a.Protein + b.Protein,
                Carbohydrates = a.Carbohydrates + b.Carbohydrates,
                Fiber = a.Fiber + b.Fiber,
                Sugar = a.Sugar + b.Sugar,
                Fats = a.Fats + b.Fats,
                Cholesterol = a.Cholesterol + b.Cholesterol,
                Saturated = a.Saturated + b.Saturated,
                Monounsaturated = a.Monounsaturated + b.Monounsaturated,
                Polyunsaturated = a.Polyunsaturated + b.Polyunsaturated,
                VitaminA = a.VitaminA + b.VitaminA,
                VitaminC = a.VitaminC + b.VitaminC,
                VitaminD = a.VitaminD + b.VitaminD,
                VitaminE = a.VitaminE + b.VitaminE,
                VitaminB6 = a.VitaminB6 + b.VitaminB6,
                VitaminB12 = a.VitaminB12 + b.VitaminB12,
                Folate = a.Folate + b.Folate,
                Sodium = a.Sodium + b.Sodium,
                Calcium = a.Calcium + b.Calcium,
                Iron = a.Iron + b.Iron,
                Magnesium = a.Magnesium + b.Magnesium,
                Phosphorus = a.Phosphorus + b.Phosphorus,
                Potassium = a.Potassium + b.Potassium,
                Zinc = a.Zinc + b.Zinc,
                Copper = a.Copper + b.Copper,
                Manganese = a.Manganese + b.Manganese,
                Selenium = a.Selenium + b.Selenium,
            };
        }
    }
}

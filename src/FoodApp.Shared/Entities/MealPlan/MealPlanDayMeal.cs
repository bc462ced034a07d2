/*
 * A named meal with a summary, linked to a meal-plan day; its Ingredients list has no initializer
 * and stays null until assigned.
 */
namespace FoodApp.Shared.Entities.MealPlan
{
    public class MealPlanDayMeal
    {
        public int Id { get; set; }
        public int MealPlanDayId { get; set; }
        public string? MealName { get; set; }
        public string? MealSummary { get; set; }

        public List<MealPlanDayMealIngredient> Ingredients { get; set; }
    }
}

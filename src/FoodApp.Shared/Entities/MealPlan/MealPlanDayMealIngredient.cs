/*
 * Declares a meal-plan ingredient type that currently holds no members.
 */
namespace FoodApp.Shared.Entities.MealPlan
{
    public class MealPlanDayMealIngredient
    {
    }
}

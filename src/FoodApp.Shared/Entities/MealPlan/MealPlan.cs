/*
 * Names a user's meal plan and holds its list of days.
 */
namespace FoodApp.Shared.Entities.MealPlan;

public class MealPlan
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string Name { get; set; }
    public List<MealPlanDay> Days { get; set; }
}

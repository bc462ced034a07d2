/*
 * Holds a person's age, sex and base metabolism value.
 */
namespace FoodApp.Shared.Entities;

public class PersonMealConfig
{
    public int Age { get; set; }
    //Male, Female
    public string Sex { get; set; }
    public int BaseMetabolism { get; set; }
}

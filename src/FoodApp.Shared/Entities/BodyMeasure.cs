/*
 * Holds one dated body measurement value of a given type for a user.
 */
using FoodApp.Shared.Enums;

namespace FoodApp.Shared.Entities;

public class BodyMeasure
{
    public int Id { get; set; }
    
    public int UserId { get; set; }
    
    public BodyMeasureType MeasureType { get; set; }
    
    public double MeasureValue { get; set; }
    
    public DateTime Date { get; set; }
}

using System.Text.Json.Serialization;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Enums;

namespace FoodApp.Shared.Entities;

public class Menu
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("nm")]
    public string? Name { get; set; }
    
    [JsonPropertyName("d")]
    public string? Description { get; set; }
    
    [JsonPropertyName("kid")]
    public int? KitchenId { get; set; }
    
    /// <summary>
    /// Concrete date. If you want menu displayed under weed day, just add a year few years into the past...  
    /// </summary>
    [JsonPropertyName("sd")]
    public DateTime? StartDate { get; set; }
    
    /// <summary>
    /// Concrete date. If you want menu displayed under weed day, just add a year few years into the past...
    /// </summary>
    [JsonPropertyName("ed")]
    public DateTime? EndDate { get; set; }
    
    /// <summary>
    /// Starts empty so SpawnCopy can iterate without a null check on new menus.
    /// </summary>
    [JsonPropertyName("mr")]
    public virtual List<MenuRecipe> MenuRecipes { get; set; } = new();

    /// <summary>
    /// The copy keeps the same Id. Each MenuRecipe is copied, but every copy still shares its
    /// original Recipe object.
    /// </summary>
    public Menu SpawnCopy()
    {
        return new Menu
        {
            Id = Id,
            Name = Name,
            Description = Description,
            KitchenId = KitchenId,
            StartDate = StartDate,
            EndDate = EndDate,
            MenuRecipes = MenuRecipes.Select(v => v.SpawnCopy()).ToList()
        };
    }
}

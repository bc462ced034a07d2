/*
 * Holds one image for a recipe as a Base64 string and its file name, under short JSON keys.
 */
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Entities;

public class RecipeImage
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("rid")]
    public int RecipeId { get; set; }
    
    [JsonPropertyName("bd")]
    public string? Base64Data { get; set; }
    
    [JsonPropertyName("fn")]
    public string? FileName { get; set; }
}

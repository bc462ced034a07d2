/*
 * Records one AI request (user, time, duration, model, request type and token counts) and prices
 * it from a static per-token cost table keyed by model name. GetPrice prices one log, and the
 * static helpers run it over a list, grouped by model or summed into one total.
 */
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Entities;

public class AiAuditLog
{
    public int Id { get; set; }
    
    [JsonPropertyName("uid")]
    public int UserId { get; set; }
    
    [JsonPropertyName("c")]
    public DateTime Created { get; set; }
    
    [JsonPropertyName("d")]
    public TimeSpan Duration { get; set; }
    
    [JsonPropertyName("m")]
    public string Model { get; set; }
    
    [JsonPropertyName("r")]
    public string RequestType { get; set; }
    
    [JsonPropertyName("ti")]
    public int TokensInput { get; set; }
    
    [JsonPropertyName("to")]
    public int TokensOutput { get; set; }
    
    /// <summary>
    /// [Model, (CostInput per token, CostOutput per token)]
    /// </summary>
    private static readonly Dictionary<string, (decimal CostInput, decimal CostOutput)> _tokenCosts = new()
    {
        { "gpt-3.5-turbo-1106", (5 / (decimal)10e6, 15 / (decimal)10e6) },
        { "dall-e-3", (0, 40 / (decimal)10e2) },
        { "gpt-4-vision-preview", (10 / (decimal)10e5, 30 / (decimal)10e5) },
        { "gpt-4-turbo-preview", (10 / (decimal)10e5, 30 / (decimal)10e5) },
    };
    
    /// <summary>
    /// Multiplies the raw token cost in GetPrice; at 1 the price equals the table cost.
    /// </summary>
    private const decimal SellingPriceFactor = 1;

    /// <summary>
    /// Price is input tokens times input cost plus output tokens times output cost, and a model
    /// absent from the table prices at zero. With costs 0.00001 and 0.00003, 1000 input and 500
    /// output tokens give 0.01 + 0.015 = 0.025.
    /// </summary>
    public decimal GetPrice()
    {
        if (!_tokenCosts.ContainsKey(Model))
            return decimal.Zero;
        
        var (inputCost, outputCost) = _tokenCosts[Model];
        var price = ((TokensInput * inputCost) + (TokensOutput * outputCost)) * SellingPriceFactor;
        return price;
    }
    
    /// <summary>
    /// Two logs of one model with 100+50 and 200+0 tokens give TotalTokens 350; unpriced models
    /// still appear, with price 0, and an empty list gives an empty dictionary.
    /// </summary>
    public static Dictionary<string, (decimal TotalPrice, int TotalTokens)> GetPricePerModel(List<AiAuditLog> logs)
    {
        var result = new Dictionary<string, (decimal TotalPrice, int TotalTokens)>();

        foreach (var log in logs)
        {
            if (!result.ContainsKey(log.Model))
              result[log.Model] = (0, 0);
            
            result[log.Model] = (result[log.Model].TotalPrice + log.GetPrice(), result[log.Model].TotalTokens + log.TokensInput + log.TokensOutput);
        }

        return result;
    }
    
    public static decimal GetTotalPrice(List<AiAuditLog> logs)
    {
        return logs.Sum(x => x.GetPrice());
    }
}

/*
 * Extends the user profile with an auth token, postal code, email, update time and error message,
 * all under short JSON keys. Of these added fields, only AuthToken is non-nullable.
 */
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Dto
{
    public class UserAuthDto : UserDto
    {
        [JsonPropertyName("auth")]
        public string AuthToken { get; set; }
        [JsonPropertyName("pc")]
        public string? PostalCode { get; set; }
        [JsonPropertyName("em")]
        public string? Email { get; set; }
        [JsonPropertyName("up")]
        public DateTime? UpdatedOn { get; set; }
        [JsonPropertyName("err")]
        public string? Error { get; set; }
    }

}

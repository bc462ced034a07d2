/*
 * Request body that carries an access token and a refresh token. Both are required and are sent
 * under the JSON names token and refreshToken.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Dto.Jwt
{
    public class TokenRequest
    {
        [Required]
        [JsonPropertyName("token")]
        public string Token { get; set; } = null!;

        [Required]
        [JsonPropertyName("refreshToken")]
        public string RefreshToken { get; set; } = null!;
    }
}

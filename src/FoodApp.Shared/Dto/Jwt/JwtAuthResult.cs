/*
 * Outcome of an authentication step: whether it succeeded, plus an optional message.
 */
namespace FoodApp.Shared.Dto.Jwt
{
    public class JwtAuthResult
    {
        public bool IsSuccess { get; set; }
        public string? Message { get; set; }
    }
}

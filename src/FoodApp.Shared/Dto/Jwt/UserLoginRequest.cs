/*
 * Login payload with optional email, password and token, a registration response that adds nothing
 * to JwtAuthResult, and an error holding a type and a message.
 */
namespace FoodApp.Shared.Dto.Jwt
{
    public class UserLoginRequest
    {
        public string? email { get; set; }
        public string? password { get; set; }
        public string? token { get; set; }
    }
    public class RegistrationResponse : JwtAuthResult
    {
    }

    public class ResultError
    {
        public string? type { get; set; }
        public string? message { get; set; }
    }
}

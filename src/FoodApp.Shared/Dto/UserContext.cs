using System.Security.Claims;

namespace FoodApp.Shared.Dto
{
    /// <summary>
    /// Every member is nullable, so callers must check each one before using it.
    /// </summary>
    public class UserContext
    {
        public ClaimsPrincipal? Claims { get; set; }        //Claims in the JWT token
        public UserAuthDto? User { get; set; }              //All the user informations
        public string? AccessToken { get; set; }                 //Access Token for the JWT request

    }
}

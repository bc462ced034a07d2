/*
 * Declares the user-side calls of the backend together with their request and response types. Most
 * calls take the caller's UserContext. The sign-in, password reset, registration, email resend and
 * verification calls do not. GetLanguage returns a key-to-text map of the same shape as the one
 * LanguagesManager stores for each language.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Dto.Jwt;
using FoodApp.Shared.Entities.Finance;

namespace FoodApp.Shared.Interfaces;

public interface IUserBff
{
    Task<UserAuthDto> AuthenticateWithToken(string token);
    Task<UserAuthDto> Authenticate(UserAuth userAuth);
    Task<UserAuthDto> AuthenticateWithGoogle(string code);
    Task<UserAuthDto> RequestResetPassword(string email);
    Task<UserAuthDto> ValidateResetPasswordToken(string token);
    Task<UserAuthDto> SubmitResetPassword(ResetPasswordRequest request);
    /// <summary>
    /// ChangePassword takes the signed-in user's context, while SubmitResetPassword identifies the
    /// account only by the token inside its request.
    /// </summary>
    Task<UserAuthDto> ChangePassword(UserContext authenticatedUser, ChangePasswordRequest request);
    Task<UserDto> GetUserByDisplayName(UserContext userContext, string username);
    Task<UserDto> GetUser(UserContext userContext, int userId);
    Task UpdateUser(UserContext userContext, UpdateUserRequest request);
    Task<RegisterResponse> Register(RegisterRequest request);
    /// <summary>
    /// Identifies the account by id alone, with no UserContext.
    /// </summary>
    Task ResendEmail(int userId);
    Task<UserDto> VerifyEmail(string verificationCode);
    Task<List<UserDto>> Search(UserContext userContext, string searchString);
    Task<SubscriptionDto> GetSubscription(UserContext userContext);
    Task<AiCreditsResponse> GetAiCredits(UserContext userContext);
    Task<List<Transaction>> GetTransactions(UserContext userContext);
    /// <summary>
    /// The nested dictionary has the shape of LanguagesManager.Texts: a string key over a
    /// key-to-text map.
    /// </summary>
    Task<Dictionary<string, Dictionary<string, string>>> GetLanguages(UserContext userContext);
    Task<Dictionary<string, string>> GetLanguage(UserContext userContext, string language);
    Task<Dictionary<string, string>> GetDocumentationSections(UserContext userContext, string language);
    Task<string> GetDocumentationPage(UserContext userContext, string page, string language);

    /// <summary>
    /// Adds no members to UserLoginRequest; it only gives Authenticate its own parameter type.
    /// </summary>
    public class UserAuth : UserLoginRequest
    {
    }

    public record ResetPasswordRequest(string Token, string Password);
    public record ChangePasswordRequest(string CurrentPassword, string NewPassword);
    public record RegisterRequest(string Email, string Password, string FirstName, string LastName);
    /// <summary>
    /// Nullable annotations mark the fields that may be left out. They are not enforced at run
    /// time, so a null can still reach the others.
    /// </summary>
    public record UpdateUserRequest(string? ProfilePicture, string? CoverPicture, string FirstName, string LastName, string? DisplayName,
        string? AboutMe, string Country, string? PostalCode, int BirthYear, int BaseMetabolism, string Sex, string Language);

    /// <summary>
    /// RegisterResponse and SubscriptionDto add no members; they only name their base types inside
    /// this interface.
    /// </summary>
    public class RegisterResponse : RegistrationResponse
    {
    }

    public class SubscriptionDto : Subscription
    {
    }

    /// <summary>
    /// Total is a separate value, not computed here from Credits. Credits starts as an empty list,
    /// so a new instance never holds null there.
    /// </summary>
    public class AiCreditsResponse
    {
        public int Total { get; set; }
        public List<AiCredit> Credits { get; set; } = new();
    }

    /// <summary>
    /// Description starts empty and Date at DateTime's default until set.
    /// </summary>
    public class Transaction
    {
        public DateTime Date { get; set; }
        public string Description { get; set; } = "";
        public decimal Amount { get; set; }
    }
}

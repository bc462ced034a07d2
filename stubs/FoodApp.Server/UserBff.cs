// Stand-in backend: users, sign-in, languages, help pages and the user's billing state.
// E-mail is a stand-in too: the verification and reset links are written to the server's output.
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Server;

public class UserBff(Store store, Auth auth, Texts texts, Session session) : IUserBff
{
    private string T(string key, params object[] args) => texts.T(key, session.Language, args);

    private static Task<UserAuthDto> Fail(string error) => Task.FromResult(new UserAuthDto { Error = error });

    private User? FindByEmail(string? email) =>
        store.Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    private User CurrentUser(UserContext userContext) => store.Users.First(u => u.Id == userContext.User!.Id);

    private Task<UserAuthDto> SignIn(User user)
    {
        user.AuthToken = auth.CreateToken(user);
        user.LastLogin = DateTime.UtcNow;
        return Task.FromResult(user.ToAuthDto());
    }

    private void SendMail(User user, string subject, string link)
    {
        Console.WriteLine($"[e-mail stand-in] To: {user.Email} | {subject}: {link}");
    }

    public Task<UserAuthDto> AuthenticateWithToken(string token)
    {
        var user = store.Users.FirstOrDefault(u => u.Id == auth.ValidateToken(token));
        if (user == null)
            return Fail(T("InvalidToken"));
        user.AuthToken = token;
        user.LastLogin = DateTime.UtcNow;
        return Task.FromResult(user.ToAuthDto());
    }

    public Task<UserAuthDto> Authenticate(IUserBff.UserAuth userAuth)
    {
        var user = FindByEmail(userAuth.email);
        if (user == null || !Auth.CheckPassword(user, userAuth.password))
            return Fail(T("WrongEmailOrPassword"));
        if (!user.IsVerified)
            return Task.FromResult(new UserAuthDto { Id = user.Id, Error = T("EmailNotVerified") });
        return SignIn(user);
    }

    /// <summary>Google sign-in stand-in: the code that Google would exchange for the account's profile is taken as the account's e-mail.</summary>
    public Task<UserAuthDto> AuthenticateWithGoogle(string code)
    {
        var email = code?.Trim() ?? "";
        if (!email.Contains('@'))
            return Fail(T("GoogleLoginFailed"));
        var user = FindByEmail(email);
        if (user == null)
        {
            user = new User { Id = store.NextId(), Email = email, DisplayName = email.Split('@')[0], FirstName = email.Split('@')[0], LastName = "", IsVerified = true };
            store.Users.Add(user);
        }
        return SignIn(user);
    }

    public Task<UserAuthDto> RequestResetPassword(string email)
    {
        var user = FindByEmail(email);
        if (user == null)
            return Fail(T("UnknownEmail"));
        user.ResetPasswordToken = Auth.NewCode();
        user.ResetPasswordTokenExpiration = DateTime.UtcNow.AddHours(1);
        SendMail(user, "Reset your password", $"{session.BaseUri}/User/ResetPassword?token={user.ResetPasswordToken}");
        return Task.FromResult(new UserAuthDto { Email = user.Email });
    }

    private User? FindByResetToken(string? token) => string.IsNullOrEmpty(token) ? null :
        store.Users.FirstOrDefault(u => u.ResetPasswordToken == token && u.ResetPasswordTokenExpiration > DateTime.UtcNow);

    public Task<UserAuthDto> ValidateResetPasswordToken(string token)
    {
        var user = FindByResetToken(token);
        return user == null ? Fail(T("InvalidOrExpiredToken")) : Task.FromResult(new UserAuthDto { Id = user.Id, Email = user.Email });
    }

    public Task<UserAuthDto> SubmitResetPassword(IUserBff.ResetPasswordRequest request)
    {
        var user = FindByResetToken(request.Token);
        if (user == null)
            return Fail(T("InvalidOrExpiredToken"));
        if (string.IsNullOrWhiteSpace(request.Password))
            return Fail(T("PasswordIsRequired"));
        Auth.SetPassword(user, request.Password);
        user.ResetPasswordToken = null;
        user.ResetPasswordTokenExpiration = null;
        return Task.FromResult(new UserAuthDto { Id = user.Id, Email = user.Email });
    }

    public Task<UserAuthDto> ChangePassword(UserContext authenticatedUser, IUserBff.ChangePasswordRequest request)
    {
        var user = CurrentUser(authenticatedUser);
        if (!Auth.CheckPassword(user, request.CurrentPassword))
            return Fail(T("WrongCurrentPassword"));
        Auth.SetPassword(user, request.NewPassword);
        return Task.FromResult(user.ToAuthDto());
    }

    public Task<UserDto> GetUserByDisplayName(UserContext userContext, string username)
    {
        var user = store.Users.FirstOrDefault(u => u.DisplayName == username) ?? throw new BffException(T("UserNotFound"), 404);
        return Task.FromResult(user.ToDto());
    }

    public Task<UserDto> GetUser(UserContext userContext, int userId)
    {
        var user = store.Users.FirstOrDefault(u => u.Id == userId) ?? throw new BffException(T("UserNotFound"), 404);
        return Task.FromResult(user.ToDto());
    }

    public Task UpdateUser(UserContext userContext, IUserBff.UpdateUserRequest request)
    {
        var user = CurrentUser(userContext);
        user.ProfilePicture = request.ProfilePicture;
        user.CoverPicture = request.CoverPicture;
        user.FirstName = request.FirstName;
        user.LastName = request.LastName;
        user.DisplayName = request.DisplayName;
        user.AboutMe = request.AboutMe;
        user.Country = request.Country;
        user.PostalCode = request.PostalCode ?? "";
        user.BirthYear = request.BirthYear;
        user.BaseMetabolism = request.BaseMetabolism;
        user.Sex = request.Sex;
        user.Language = LanguagesManager.SupportedLanguages.Contains(request.Language) ? request.Language : user.Language;
        user.UpdatedOn = DateTime.UtcNow;
        return Task.CompletedTask;
    }

    public Task<IUserBff.RegisterResponse> Register(IUserBff.RegisterRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.Email) || string.IsNullOrWhiteSpace(request.Password))
            return Task.FromResult(new IUserBff.RegisterResponse { Message = T("EmailAndPasswordRequired") });
        if (FindByEmail(request.Email) != null)
            return Task.FromResult(new IUserBff.RegisterResponse { Message = T("EmailAlreadyUsed") });

        var user = new User
        {
            Id = store.NextId(),
            Email = request.Email.Trim(),
            FirstName = request.FirstName,
            LastName = request.LastName,
            DisplayName = $"{request.FirstName} {request.LastName}".Trim(),
            VerificationCode = Auth.NewCode(),
        };
        Auth.SetPassword(user, request.Password);
        store.Users.Add(user);
        SendVerification(user);
        return Task.FromResult(new IUserBff.RegisterResponse { IsSuccess = true });
    }

    private void SendVerification(User user) =>
        SendMail(user, "Verify your e-mail", $"{session.BaseUri}/User/VerifyEmail/{user.VerificationCode}");

    public Task ResendEmail(int userId)
    {
        var user = store.Users.FirstOrDefault(u => u.Id == userId && !u.IsVerified) ?? throw new BffException(T("UserNotFound"), 404);
        SendVerification(user);
        return Task.CompletedTask;
    }

    public Task<UserDto> VerifyEmail(string verificationCode)
    {
        var user = store.Users.FirstOrDefault(u => u.VerificationCode != null && u.VerificationCode == verificationCode);
        if (user == null)
            return Task.FromResult(new UserDto { IsVerified = false, DisplayName = T("InvalidVerificationCode") });
        user.IsVerified = true;
        return Task.FromResult(user.ToDto());
    }

    public Task<List<UserDto>> Search(UserContext userContext, string searchString)
    {
        bool Has(string? value) => value?.Contains(searchString ?? "", StringComparison.OrdinalIgnoreCase) == true;
        return Task.FromResult(store.Users.Where(u => Has(u.Email) || Has(u.DisplayName) || Has(u.FirstName) || Has(u.LastName))
            .Select(u => u.ToDto()).ToList());
    }

    public Task<IUserBff.SubscriptionDto> GetSubscription(UserContext userContext)
    {
        var subscription = store.Subscriptions.LastOrDefault(s => s.UserId == userContext.User!.Id);
        return Task.FromResult(subscription == null ? null! : new IUserBff.SubscriptionDto
        {
            Id = subscription.Id, UserId = subscription.UserId, PlanId = subscription.PlanId, Status = subscription.Status,
            StartDate = subscription.StartDate, EndDate = subscription.EndDate, TrialEndDate = subscription.TrialEndDate,
            CanceledAt = subscription.CanceledAt, CancelsAt = subscription.CancelsAt,
        });
    }

    public Task<IUserBff.AiCreditsResponse> GetAiCredits(UserContext userContext)
    {
        var credits = store.AiCredits.Where(c => c.UserId == userContext.User!.Id).OrderByDescending(c => c.AtDate).ToList();
        return Task.FromResult(new IUserBff.AiCreditsResponse { Total = credits.Sum(c => c.Amount), Credits = credits });
    }

    public Task<List<IUserBff.Transaction>> GetTransactions(UserContext userContext)
    {
        return Task.FromResult(store.Transactions.Where(t => t.UserId == userContext.User!.Id).Select(t => t.Transaction)
            .OrderByDescending(t => t.Date).ToList());
    }

    public Task<Dictionary<string, Dictionary<string, string>>> GetLanguages(UserContext userContext) => Task.FromResult(texts.Languages);

    public Task<Dictionary<string, string>> GetLanguage(UserContext userContext, string language) => Task.FromResult(texts.Language(language));

    public Task<Dictionary<string, string>> GetDocumentationSections(UserContext userContext, string language) =>
        Task.FromResult(texts.HelpSections(language));

    public Task<string> GetDocumentationPage(UserContext userContext, string page, string language) =>
        Task.FromResult(texts.HelpPage(page, language));
}

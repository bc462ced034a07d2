/*
 * Client for account operations: the base client is given "Users", and each method builds a
 * relative path and returns the inherited Get or Post result. Sign-in calls and user updates also
 * reload the interface language through LanguagesManager, using the base client's httpClient.
 * GetUser keeps a private per-instance cache of users keyed by id. It also uses a static counter
 * shared by all instances, so callers that arrive while a fetch is in progress wait and then
 * re-check the cache instead of sending their own request.
 */
using FoodApp.Shared.Entities;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static FoodApp.Shared.Interfaces.IUserBff;
using MudBlazor;
using FoodApp.Shared.Entities.Finance;

namespace FoodApp.Frontend.Services
{
    public class UserServerClient : BaseServerClient, IUserBff
    {
        private IMemoryCache _cache;

        /// <summary>
        /// Counts the GetUser requests in progress across all instances, since the field is static;
        /// GetUser treats any value above zero as a signal to wait.
        /// </summary>
        public static int GetUserCount = 0;
        public UserServerClient(NavigationManager Navigation, UserContext userContext, ISnackbar snackbar)
            : base(Navigation, "Users", userContext, snackbar)
        {
            // Each instance creates its own cache, so cached users are not shared between
            // instances, although the counter is.
            _cache = new MemoryCache(new MemoryCacheOptions());
        }

        public async Task<UserAuthDto> AuthenticateWithToken(string token)
        {
            var result = await Post<UserAuthDto>("AuthenticateWithToken", token);
            // The language is loaded only when authentication returned a user, and it uses the
            // language that user carries.
            if (result != null)
                await LanguagesManager.LoadLanguageFromUrl(httpClient, "/Users/GetLanguage", result.Language);
            return result;
        }

        object lockGetUser = new object();

        public async Task<UserAuthDto> Authenticate(UserAuth userAuth)
        {
            var result = await Post<UserAuthDto>("Authenticate", userAuth);
            if (result != null)
                await LanguagesManager.LoadLanguageFromUrl(httpClient, "/Users/GetLanguage", result.Language);
            return result;
        }

        public Task<UserAuthDto> RequestResetPassword(string email)
        {
            return Post<UserAuthDto>("RequestResetPassword", email);
        }

        public Task<UserAuthDto> ValidateResetPasswordToken(string token)
        {
            return Post<UserAuthDto>("ValidateResetPasswordToken", token);
        }
        public Task<UserAuthDto> SubmitResetPassword(ResetPasswordRequest request)
        {
            return Post<UserAuthDto>("SubmitResetPassword", request);
        }

        public Task<UserAuthDto> ChangePassword(UserContext authenticatedUser, ChangePasswordRequest request)
        {
            return Post<UserAuthDto>("ChangePassword", request);
        }

        public Task<UserDto> GetUserByDisplayName(UserContext userContext, string username)
        {
            // The name is percent-encoded, so a display name containing & or # stays a single
            // parameter.
            return Get<UserDto>($"GetUserByDisplayName?username=" + Uri.EscapeDataString(username));
        }

        public async Task<UserDto> GetUser(UserContext userContext, int userId)
        {
            UserDto cached = _cache.Get<UserDto>(userId);
            if (cached != null) return cached;
            // Another fetch is under way, so the call waits 25 ms and starts over. Starting over
            // re-checks the cache first, so a user just stored by that fetch is returned without a
            // second request.
            if (GetUserCount > 0)
            {
                await Task.Delay(25);
                return await GetUser(userContext, userId);
            }
            GetUserCount++;
            var result = await Get<UserDto>($"{nameof(GetUser)}?userId={userId}");
            if (result != null)
                _cache.Set(userId, result, TimeSpan.FromMinutes(15));
            GetUserCount--;
            return result;
        }

        public async Task UpdateUser(UserContext userContext, UpdateUserRequest request)
        {
            await Post("UpdateUser", request);
            // The language falls back from the requested one to the current user's, then to "fr".
            // For example, a request with no language and a user set to "en" reloads "en".
            await LanguagesManager.LoadLanguageFromUrl(httpClient, "/Users/GetLanguage", request.Language ?? userContext.User?.Language ?? "fr");
        }

        public async Task ReloadLanguage(UserContext userContext)
        {
            await LanguagesManager.LoadLanguageFromUrl(httpClient, "/Users/GetLanguage", userContext.User?.Language ?? "fr");
        }

        public Task<RegisterResponse> Register(RegisterRequest request)
        {
            return Post<RegisterResponse>("Register", request);
        }

        public Task ResendEmail(int userId)
        {
            return Post("ResendEmail", userId);
        }

        public Task<UserDto> VerifyEmail(string verificationCode)
        {
            return Post<UserDto>("VerifyEmail", verificationCode);
        }

        public async Task<List<UserDto>> Search(UserContext userContext, string searchString)
        {
            // The result is copied into a new list, and the search text is percent-encoded as in
            // GetUserByDisplayName.
            return (await Get<List<UserDto>>("Search?searchString=" + Uri.EscapeDataString(searchString))).ToList();
        }

        public Task<SubscriptionDto> GetSubscription(UserContext userContext)
        {
            return Get<SubscriptionDto>($"{nameof(GetSubscription)}");
        }

        public Task<AiCreditsResponse> GetAiCredits(UserContext userContext)
        {
            return Get<AiCreditsResponse>($"{nameof(GetAiCredits)}");
        }

        public Task<List<Transaction>> GetTransactions(UserContext userContext)
        {
            return Get<List<Transaction>>("GetTransactions");
        }

        public Task<Dictionary<string, Dictionary<string, string>>> GetLanguages(UserContext userContext)
        {
            return Get<Dictionary<string, Dictionary<string, string>>>("GetLanguages");
        }

        public Task<Dictionary<string, string>> GetLanguage(UserContext userContext, string language)
        {
            return Get<Dictionary<string, string>>("GetLanguage?language=" + language);
        }

        public Task<Dictionary<string, string>> GetDocumentationSections(UserContext userContext, string language)
        {
            return Get<Dictionary<string, string>>($"GetDocumentationSections?language=" + language);
        }

        public Task<string> GetDocumentationPage(UserContext userContext, string page, string language)
        {
            return Get<string>($"{nameof(GetDocumentationPage)}?page=" + page + "&language=" + language);
        }

        public async Task<UserAuthDto> AuthenticateWithGoogle(string code)
        {
            return await Post<UserAuthDto>("AuthenticateWithGoogle", code);
        }
    }
}

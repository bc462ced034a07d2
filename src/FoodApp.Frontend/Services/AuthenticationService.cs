/*
 * Keeps the signed-in user as a ClaimsPrincipal and announces each replacement through
 * UserChanged, and provides a base for HTTP clients that talk to one server area under the app's
 * base address. BaseServerClient sends GET and POST requests and deserializes JSON replies with
 * the shared options. On a refused request it shows the error message in a snackbar and returns
 * default instead of throwing. Initialize copies the bearer token from UserContext onto the
 * client, and IsConnected reports whether that has happened.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;
using FoodApp.Shared.Dto;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using System.IdentityModel.Tokens.Jwt;
using MudBlazor;
using FoodApp.Shared.Exceptions;
using System.Text.Json;
using FoodApp.Shared;

namespace FoodApp.Frontend.Services;

public class AuthenticationService
{
    private ClaimsPrincipal? currentUser = null;

    public AuthenticationService()
    {
    }

    public event Action<ClaimsPrincipal>? UserChanged;

    public ClaimsPrincipal CurrentUser
    {
        // An unset user reads as a new, empty, unauthenticated principal, so callers never need a
        // null check.
        get => currentUser ?? new ClaimsPrincipal();

        set
        {
            currentUser = value;
            // Subscribers such as CustomAuthenticationStateProvider rebuild their state from the
            // value just stored.
            UserChanged?.Invoke(currentUser);
        }
    }
}

public abstract class BaseServerClient : IAsyncDisposable
{
    private readonly UserContext _userContext;
    protected readonly HttpClient httpClient;
    private readonly ISnackbar _snackbar;

    protected BaseServerClient(NavigationManager Navigation, string hubName, UserContext userContext,
        ISnackbar snackbar)
    {
        _userContext = userContext;
        _snackbar = snackbar;
        httpClient = new HttpClient { BaseAddress = new Uri(Navigation.BaseUri + hubName + "/") };
    }

    /// <summary>
    /// The extra headers apply to this request only, unlike the Authorization header that
    /// Initialize puts on DefaultRequestHeaders.
    /// </summary>
    protected async Task<T> Get<T>(string url, Dictionary<string, string> additionalHeaders = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);

        if (additionalHeaders != null)
            foreach (var (key, value) in additionalHeaders)
                request.Headers.Add(key, value);


        var response = await httpClient.SendAsync(request);
        var stringContent = await response.Content.ReadAsStringAsync();

        // Callers get default (null for reference types) both on failure and on an empty body, so
        // they must handle it.
        if (!response.IsSuccessStatusCode)
        {
            var errorResponseDto = ReadError(response, stringContent);

            _snackbar.Add(errorResponseDto.Message, Severity.Error);

            return default;
        }

        return string.IsNullOrWhiteSpace(stringContent) ? default : JsonSerializer.Deserialize<T>(stringContent, Constants.JsonOptions);
    }

    /// <summary>
    /// The success body is never read; only failures are reported, through the snackbar.
    /// </summary>
    protected async Task Post(string url, object data)
    {
        var response = await httpClient.PostAsJsonAsync(url, data);
        if (!response.IsSuccessStatusCode)
        {
            var errorResponseDto = ReadError(response, await response.Content.ReadAsStringAsync());
            _snackbar.Add(errorResponseDto.Message, Severity.Error);
        }
    }

    protected async Task<T?> Post<T>(string url, object data)
    {
        // Multipart content is posted as it is, keeping its own boundary content type. Any other
        // object is serialized to JSON by PostAsJsonAsync.
        if (data is MultipartFormDataContent multipartContent)
        {
            var responseMultipart = await httpClient.PostAsync(url, multipartContent);

            var stringMultipartContent = await responseMultipart.Content.ReadAsStringAsync();

            if (!responseMultipart.IsSuccessStatusCode)
            {
                var errorResponseDto = ReadError(responseMultipart, stringMultipartContent);

                _snackbar.Add(errorResponseDto.Message, Severity.Error);

                return default;
            }

            // Only an exactly empty body maps to default here, where Get also accepts whitespace.
            return stringMultipartContent == "" ? default : JsonSerializer.Deserialize<T>(stringMultipartContent, Constants.JsonOptions);
        }
        else
        {
            var response = await httpClient.PostAsJsonAsync(url, data);

            var stringContent = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                var errorResponseDto = ReadError(response, stringContent);

                _snackbar.Add(errorResponseDto.Message, Severity.Error);

                return default;
            }

            return stringContent == "" ? default : JsonSerializer.Deserialize<T>(stringContent, Constants.JsonOptions);
        }
    }

    /// <summary>The refusal's ErrorResponseDto, or the status when its body is empty or not one (e.g. a proxy's error page).</summary>
    private static ErrorResponseDto ReadError(HttpResponseMessage response, string content)
    {
        try
        {
            var error = JsonSerializer.Deserialize<ErrorResponseDto>(content, Constants.JsonOptions);
            if (!string.IsNullOrEmpty(error?.Message))
                return error;
        }
        catch (JsonException)
        {
        }
        // A body of "null" or one without a message also lands here, e.g. a 502 with an HTML page
        // becomes "502 Bad Gateway".
        return new ErrorResponseDto { Message = $"{(int)response.StatusCode} {response.ReasonPhrase}" };
    }

    public Task Initialize()
    {
        // With no token, no header is set and IsConnected stays false. Calling again after a token
        // arrives sets the header then.
        if (_userContext.AccessToken == null)
            return Task.CompletedTask;

        httpClient.DefaultRequestHeaders.Authorization =
            new AuthenticationHeaderValue("Bearer", _userContext.AccessToken);

        return Task.CompletedTask;
    }

    public ValueTask DisposeAsync()
    {
        // The client is created by this class, so it is released here; requests after disposal
        // will fail.
        httpClient.Dispose();
        return ValueTask.CompletedTask;
    }

    public bool IsConnected => httpClient.DefaultRequestHeaders.Authorization != null;
}

/*
 * Supplies Blazor's authentication state, starting from AuthenticationService's current user and
 * following its UserChanged event. SetIdentity replaces that state with the claims read from a
 * JWT, and LogoutUser replaces it with an anonymous principal. Neither of these two writes back to
 * AuthenticationService.
 */
using System.Security.Claims;
using FoodApp.Shared.Dto;
using Microsoft.AspNetCore.Components.Authorization;
using System.IdentityModel.Tokens.Jwt;

namespace FoodApp.Frontend.Services;
public class CustomAuthenticationStateProvider : AuthenticationStateProvider
{
    private AuthenticationState authenticationState;

    public CustomAuthenticationStateProvider(AuthenticationService service)
    {
        authenticationState = new AuthenticationState(service.CurrentUser);
        // The lambda holds this provider, so the service keeps it alive for as long as the service
        // lives.
        service.UserChanged += (newUser) =>
        {
            authenticationState = new AuthenticationState(newUser);
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(newUser)));
        };
    }

    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        return Task.FromResult(authenticationState);
    }

    public void SetIdentity(UserAuthDto user)
    {
        var identity = DecodeJwt(user.AuthToken);
        authenticationState = new AuthenticationState(identity);
        NotifyAuthenticationStateChanged(Task.FromResult(authenticationState));
    }

    private static ClaimsPrincipal DecodeJwt(string jwt)
    {
        var handler = new JwtSecurityTokenHandler();
        // ReadJwtToken only parses: the signature and expiry are not checked, and a malformed
        // string throws.
        var token = handler.ReadJwtToken(jwt);
        // A non-empty authentication type such as "jwt" makes IsAuthenticated true.
        var identity = new ClaimsIdentity(token.Claims, "jwt");
        return new(identity);
    }

    public void LogoutUser()
    {
        // A principal with no identity counts as not authenticated.
        authenticationState = new AuthenticationState(new ClaimsPrincipal());
        NotifyAuthenticationStateChanged(Task.FromResult(authenticationState));
    }
}

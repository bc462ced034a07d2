// Stand-in backend: JWT sign-in tokens and salted password hashes.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using Microsoft.IdentityModel.Tokens;

namespace FoodApp.Server;

public class Auth
{
    private readonly SymmetricSecurityKey _key = new(RandomNumberGenerator.GetBytes(32));
    private readonly JwtSecurityTokenHandler _handler = new();

    public string CreateToken(User user)
    {
        var claims = new[]
        {
            new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
            new Claim(ClaimTypes.Email, user.Email),
            new Claim(ClaimTypes.Name, user.DisplayName ?? user.Email),
            new Claim(ClaimTypes.Role, user.UserType == UserType.Admin ? RoleNames.Administrator : RoleNames.User),
        };
        var token = new JwtSecurityToken("FoodApp", "FoodApp", claims, expires: DateTime.UtcNow.AddDays(30),
            signingCredentials: new SigningCredentials(_key, SecurityAlgorithms.HmacSha256));
        return _handler.WriteToken(token);
    }

    /// <returns>The id of the user the token was issued to, or null when it is not one of ours or has expired</returns>
    public int? ValidateToken(string? token)
    {
        if (string.IsNullOrWhiteSpace(token))
            return null;
        try
        {
            var principal = _handler.ValidateToken(token, new TokenValidationParameters
            {
                ValidIssuer = "FoodApp",
                ValidAudience = "FoodApp",
                IssuerSigningKey = _key,
            }, out _);
            return int.Parse(principal.FindFirstValue(ClaimTypes.NameIdentifier)!);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static void SetPassword(User user, string password)
    {
        user.Salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
        user.HashedPassword = Hash(password, user.Salt);
    }

    public static bool CheckPassword(User user, string? password)
    {
        return user.HashedPassword != null && password != null && Hash(password, user.Salt!) == user.HashedPassword;
    }

    private static string Hash(string password, string salt)
    {
        return Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(salt), 100_000, HashAlgorithmName.SHA256, 32));
    }

    public static string NewCode() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
}

/*
 * Stores a user account in the "User" table: credentials, verification and password-reset state,
 * profile data, language and metabolism fields, under short JSON keys. ToDto and ToAuthDto project
 * it into two DTOs. ToDto copies profile fields only. ToAuthDto also carries AuthToken, Email,
 * PostalCode, UpdatedOn and Error. Neither copies UserType, HashedPassword, Salt,
 * VerificationCode, ResetPasswordToken, its expiration or LastLogin.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Enums;

namespace FoodApp.Shared.Entities;

[Table("User")]
public class User
{
    /// <summary>
    /// New users default to the plain User type.
    /// </summary>
    [JsonPropertyName("ut")]
    public UserType UserType { get; set; } = UserType.User;

    [JsonPropertyName("id")] 
    public int Id { get; set; }

    [JsonPropertyName("hp")]
    public string? HashedPassword { get; set; }

    [JsonPropertyName("s")]
    public string? Salt { get; set; }

    [JsonPropertyName("e")]
    public string Email { get; set; }

    [JsonPropertyName("v")] 
    public bool IsVerified { get; set; } = false;

    [JsonPropertyName("vc")] 
    public string? VerificationCode { get; set; }

    [JsonPropertyName("rpt")]
    public string? ResetPasswordToken { get; set; }

    [JsonPropertyName("rpte")]
    public DateTime? ResetPasswordTokenExpiration { get; set; }

    [JsonPropertyName("prp")]
    public string? ProfilePicture { get; set; }

    [JsonPropertyName("cp")]
    public string? CoverPicture { get; set; }

    [JsonPropertyName("fn")]
    public string? FirstName { get; set; }

    [JsonPropertyName("ln")]
    public string? LastName { get; set; }

    [JsonPropertyName("dn")]
    public string? DisplayName { get; set; }

    [JsonPropertyName("am")]
    public string? AboutMe { get; set; }

    [JsonPropertyName("co")] 
    public string Country { get; set; } = "Français";

    [JsonPropertyName("pc")] 
    public string PostalCode { get; set; } = string.Empty;

    [JsonPropertyName("att")]
    public string? AuthToken { get; set; }
    /// <summary>
    /// Set to the current UTC time when the object is constructed. A loaded or deserialized value
    /// replaces it when one is present.
    /// </summary>
    [JsonPropertyName("cro")]
    public DateTime? CreatedOn { get; set; } = DateTime.UtcNow;

    [JsonPropertyName("ll")]
    public DateTime? LastLogin { get; set; }

    [JsonPropertyName("uo")]
    public DateTime? UpdatedOn { get; set; }

    /// <summary>
    /// fr, en
    /// </summary>
    [JsonPropertyName("lang")] 
    public string? Language { get; set; } = "fr";

    /// <summary>
    /// BirthYear and BaseMetabolism start at 0 when no value is given.
    /// </summary>
    [JsonPropertyName("by")]
    public int BirthYear { get; set; } = 0;
    
    [JsonPropertyName("sex")]
    public string? Sex { get; set; }
    
    [JsonPropertyName("bmeta")]
    public int BaseMetabolism { get; set; } = 0;
    
    /// <summary>
    /// Not stored in the database. ToAuthDto is what carries it into the response.
    /// </summary>
    [NotMapped]
    public string? Error { get; set; }

    /// <summary>
    /// Gives the profile view: identity, pictures, names, about text, country, creation date,
    /// verification flag, metabolism, birth year, sex and language. Email and tokens are left out.
    /// </summary>
    public UserDto ToDto()
    {
        return new UserDto
        {
            Id = Id,
            ProfilePicture = ProfilePicture,
            CoverPicture = CoverPicture,
            FirstName = FirstName,
            LastName = LastName,
            DisplayName = DisplayName,
            AboutMe = AboutMe,
            Country = Country,
            CreatedOn = CreatedOn,
            IsVerified = IsVerified,
            BaseMetabolism = BaseMetabolism,
            BirthYear = BirthYear,
            Sex = Sex,
            Language = Language
        };
    }

    /// <summary>
    /// Copies the same fields as ToDto plus AuthToken, UpdatedOn, Email, PostalCode and Error.
    /// </summary>
    public UserAuthDto ToAuthDto()
    {
        return new UserAuthDto
        {
            Id = Id,
            ProfilePicture = ProfilePicture,
            CoverPicture = CoverPicture,
            FirstName = FirstName,
            LastName = LastName,
            DisplayName = DisplayName,
            AboutMe = AboutMe,
            Country = Country,
            CreatedOn = CreatedOn,
            IsVerified = IsVerified,
            AuthToken = AuthToken,
            UpdatedOn = UpdatedOn,
            Email = Email,
            PostalCode = PostalCode,
            Error = Error,
            BaseMetabolism = BaseMetabolism,
            BirthYear = BirthYear,
            Sex = Sex,
            Language = Language
        };
    }
}

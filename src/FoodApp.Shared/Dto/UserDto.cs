/*
 * User profile serialized with abbreviated JSON names. It covers identity, pictures, a
 * verification flag, and the country, sex, language, birth year and base metabolism grouped under
 * measurement-unit settings.
 */
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Dto
{
    public class UserDto
    {
        //Basics
        [JsonPropertyName("id")]
        public int Id { get; set; }
        [JsonPropertyName("pp")]
        public string? ProfilePicture { get; set; }
        [JsonPropertyName("cp")]
        public string? CoverPicture { get; set; }
        /// <summary>
        /// FirstName and LastName are declared non-null but start as null!, so reading them before
        /// assignment or deserialization yields null.
        /// </summary>
        [JsonPropertyName("fn")]
        public string FirstName { get; set; } = null!;
        [JsonPropertyName("ln")]
        public string LastName { get; set; } = null!;
        [JsonPropertyName("dn")]
        public string? DisplayName { get; set; }
        [JsonPropertyName("ab")]
        public string? AboutMe { get; set; }
        [JsonPropertyName("cro")]
        public DateTime? CreatedOn { get; set; }
        [JsonPropertyName("iv")]
        public bool IsVerified { get; set; }


        #region Gestion des unité de mesures

        [JsonPropertyName("ct")]
        public string Country { get; set; } = string.Empty;

        [JsonPropertyName("sex")]
        public string Sex { get; set; } = string.Empty;

        /// <summary>
        /// Language falls back to "fr" when no value is supplied, while Country and Sex fall back
        /// to empty strings.
        /// </summary>
        [JsonPropertyName("lang")]
        public string Language { get; set; } = "fr";

        [JsonPropertyName("by")]
        public int BirthYear { get; set; }
        [JsonPropertyName("bmeta")]
        public int BaseMetabolism { get; set; }

        #endregion
    }


}

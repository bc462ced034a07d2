/*
 * State object pairing a User entity's settings with a list of connected users held as strings.
 */
using FoodApp.Shared.Entities;
using System.Text.Json.Serialization;

namespace FoodApp.Shared.Dto
{
    public class UserState
    {
        [JsonPropertyName("us")]
        public User? UserSettings { get; set; }
        [JsonPropertyName("cu")]
        public List<string>? ConnectedUsers { get; set; }
    }
}

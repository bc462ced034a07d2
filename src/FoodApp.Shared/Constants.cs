/*
 * Shares one System.Text.Json setting with web defaults: camel-case names, case-insensitive
 * reading.
 */
using System.Text.Json;

namespace FoodApp.Shared
{
    public static class Constants
    {
        public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    }
}

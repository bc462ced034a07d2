/*
 * Keeps the UI texts of each loaded language, and which language is current, in static state
 * shared by every caller in the process. LoadLanguageFromUrl fetches one language's key-to-text
 * map and, on success, stores it and makes that language current. Txt reads Texts to look keys up.
 */
using System.Net.Http.Json;

namespace FoodApp.Shared.Interfaces
{
    /// <summary>Holds the UI texts of each language loaded from the server, by key.</summary>
    public static class LanguagesManager
    {
        public static readonly List<string> SupportedLanguages = ["fr", "en"];

        /// <summary>
        /// GetDescription falls back to the code itself, so "de" gives "de".
        /// </summary>
        private static readonly Dictionary<string, string> Descriptions = new() { { "fr", "Français" }, { "en", "English" } };

        internal static readonly Dictionary<string, Dictionary<string, string>> Texts = new();

        public static string CurrentLanguage { get; private set; } = "fr";

        public static string GetDescription(string language)
        {
            return Descriptions.GetValueOrDefault(language, language);
        }

        public static async Task LoadLanguageFromUrl(HttpClient httpClient, string url, string language)
        {
            // GetFromJsonAsync throws on a non-success status or bad JSON. A JSON null returns
            // early and leaves Texts and CurrentLanguage unchanged.
            var texts = await httpClient.GetFromJsonAsync<Dictionary<string, string>>(url + "?language=" + language, Constants.JsonOptions);
            if (texts == null)
                return;
            Texts[language] = texts;
            CurrentLanguage = language;
        }
    }
}

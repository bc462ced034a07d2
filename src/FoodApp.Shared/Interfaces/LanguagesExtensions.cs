using FoodApp.Shared.Dto;

namespace FoodApp.Shared.Interfaces
{
    public static class LanguagesExtensions
    {
        /// <returns>The text of the key in the user's language (the key itself when none is loaded), formatted with the args</returns>
        public static string Txt(string key, UserContext? userContext, params object?[] args)
        {
            // The user's language wins, then the current language.
            var language = userContext?.User?.Language ?? LanguagesManager.CurrentLanguage;
            // With no texts for the user's language, the current language's texts are used.
            if (!LanguagesManager.Texts.TryGetValue(language, out var texts))
                LanguagesManager.Texts.TryGetValue(LanguagesManager.CurrentLanguage, out texts);

            // A missing key, or no texts at all, returns the key itself.
            var text = texts != null && texts.TryGetValue(key, out var found) ? found : key;
            // With no args, the text is returned as is, so braces are harmless. With args,
            // unescaped braces throw FormatException.
            return args.Length == 0 ? text : string.Format(text, args);
        }

        public static string Txt(this UserContext? userContext, string key, params object?[] args)
        {
            return Txt(key, userContext, args);
        }
    }

    /// <summary>The <c>"Key".Txt(userContext)</c> form, apart so that <c>using static LanguagesExtensions</c> can call <c>Txt(key, userContext)</c>.</summary>
    public static class LanguagesStringExtensions
    {
        /// <summary>
        /// Kept in its own class so that using static LanguagesExtensions does not also bring in
        /// this overload.
        /// </summary>
        public static string Txt(this string key, UserContext? userContext, params object?[] args)
        {
            return LanguagesExtensions.Txt(key, userContext, args);
        }
    }
}

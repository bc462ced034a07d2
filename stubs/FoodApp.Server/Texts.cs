// Stand-in backend: serves the app's own texts and help pages (FoodApp.Shared/Resources) and uses them for its messages.
using System.Text.Json;
using System.Text.RegularExpressions;

namespace FoodApp.Server;

public class Texts
{
    private readonly string _folder = Path.Combine(AppContext.BaseDirectory, "Resources");

    public Dictionary<string, Dictionary<string, string>> Languages { get; }

    public Texts()
    {
        Languages = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(Path.Combine(_folder, "languages.json")))!;
    }

    public Dictionary<string, string> Language(string? language)
    {
        return Languages.GetValueOrDefault(language ?? "fr") ?? Languages["fr"];
    }

    public string T(string key, string? language, params object[] args)
    {
        var text = Language(language).GetValueOrDefault(key, key);
        return args.Length == 0 ? text : string.Format(text, args);
    }

    /// <returns>Each help page of the language, by file name, with the title of its first heading</returns>
    public Dictionary<string, string> HelpSections(string? language)
    {
        return HelpFiles(language).ToDictionary(Path.GetFileNameWithoutExtension,
            f => Regex.Match(File.ReadAllText(f), "<h\\d>(.*?)</h\\d>").Groups[1].Value);
    }

    public string HelpPage(string page, string? language)
    {
        var file = HelpFiles(language).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == page);
        return file == null ? "" : File.ReadAllText(file);
    }

    private IEnumerable<string> HelpFiles(string? language)
    {
        var folder = Path.Combine(_folder, "Help", Languages.ContainsKey(language ?? "") ? language! : "fr");
        return Directory.GetFiles(folder, "*.html").OrderBy(f => f);
    }
}

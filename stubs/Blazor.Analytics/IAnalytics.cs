// Stand-in for the Blazor.Analytics package (not served here): it reports each event to the browser console.
using System.Text.Json;

namespace Blazor.Analytics;

public interface IAnalytics
{
    Task TrackEvent(string eventName, object eventData);
}

public class ConsoleAnalytics : IAnalytics
{
    public Task TrackEvent(string eventName, object eventData)
    {
        Console.WriteLine($"[analytics] {eventName} {JsonSerializer.Serialize(eventData)}");
        return Task.CompletedTask;
    }
}

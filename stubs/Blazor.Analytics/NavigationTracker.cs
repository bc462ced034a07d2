// Stand-in for the Blazor.Analytics package (not served here): reports each page the user opens as a "page_view" event.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace Blazor.Analytics.Components;

public class NavigationTracker : ComponentBase, IDisposable
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IAnalytics Analytics { get; set; } = null!;

    protected override Task OnInitializedAsync()
    {
        NavigationManager.LocationChanged += OnLocationChanged;
        return Analytics.TrackEvent("page_view", new { page = NavigationManager.Uri });
    }

    private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        Analytics.TrackEvent("page_view", new { page = e.Location });
    }

    public void Dispose()
    {
        NavigationManager.LocationChanged -= OnLocationChanged;
    }
}

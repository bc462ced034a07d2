/*
 * Component code-behind that takes a bool view state and a bool-receiving callback from its
 * parent.
 */
using Microsoft.AspNetCore.Components;

namespace FoodApp.Frontend.Components.General;

public partial class GridViewToggle : ComponentBase
{
    [Parameter]
    public bool isViewGrid { get; set; } = false;
    /// <summary>
    /// A plain delegate, unlike EventCallback, does not re-render the parent automatically.
    /// </summary>
    [Parameter]
    public OnChangeViewGrid OnChange { get; set; }

    public delegate void OnChangeViewGrid(bool isViewGrid);
}

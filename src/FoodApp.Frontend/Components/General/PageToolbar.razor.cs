/*
 * Component code-behind whose only parameter receives markup nested inside its tag.
 */
using Microsoft.AspNetCore.Components;

namespace FoodApp.Frontend.Components.General;

public partial class PageToolbar : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }
}

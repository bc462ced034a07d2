/*
 * Blazor page that loads one kitchen for the signed-in user and shows its menus under a breadcrumb
 * trail. Each time parameters are set, and only if a user is present, it asks the cascading hub
 * for kitchens matching the routed id, keeps the first result and rebuilds the breadcrumbs. Menu
 * save results are then applied directly to the loaded kitchen's Menus list rather than fetched
 * again.
 */
using FoodApp.Frontend.Components;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using static FoodApp.Frontend.Components.ListMenus;
using IDialogService = MudBlazor.IDialogService;

namespace FoodApp.Frontend.Pages.Kitchen;

[Route("/Kitchen/{KitchenId:int}/Menus")]
public partial class MenuList : ComponentBase
{
    [Inject] private UserContext? UserContext { get; set; }

    [Inject] private NavigationManager? NavigationManager { get; set; }

    [CascadingParameter] private Hubs? Hubs { get; set; }

    [Inject] private IDialogService? DialogService { get; set; }

    [Inject] private IJSRuntime? JSRuntime { get; set; }

    [Parameter] public int KitchenId { get; set; }

    private FoodApp.Shared.Entities.Kitchen? Kitchen { get; set; }

    private List<BreadcrumbItem> Breadcrumbs { get; set; } = new();

    protected override async Task OnParametersSetAsync()
    {
        if (UserContext?.User != null)
        {
            // FirstOrDefault leaves Kitchen null when the hub returns no kitchens.
            Kitchen = (await Hubs?.Kitchens.GetKitchens(UserContext, KitchenId)).FirstOrDefault();

            RefreshBreadcrumb();
        }
    }

    private void RefreshBreadcrumb()
    {
        // Labels are localised through the user context, and links come from KitchenId: for
        // example, 5 gives /Kitchen/5 and /Kitchen/5/Menus.
        Breadcrumbs = new()
        {
            new(LanguagesExtensions.Txt("Home", UserContext), "/", false, Icons.Material.Filled.Home),
            new(LanguagesExtensions.Txt("Kitchen", UserContext), $"/Kitchen/{KitchenId}", false, Icons.Material.Filled.Restaurant),
            new(LanguagesExtensions.Txt("Menus", UserContext), $"/Kitchen/{KitchenId}/Menus", false, Icons.Material.Filled.List)
        };
    }

    /// <summary>
    /// Applies a saved menu to the in-memory Menus list according to the operation type.
    /// </summary>
    private Task OnMenuSaved(Menu menu, OperationType operationtype)
    {
        switch (operationtype)
        {
            case OperationType.Create:
                // A created menu goes to index 0, so it is listed first.
                Kitchen.Menus.Insert(0, menu);

                break;
            case OperationType.Update:
                // Updates and deletes find the entry by Id, so the menu passed in must carry the
                // Id of an entry already in the list.
                var i = Kitchen.Menus.FindIndex(i => i.Id == menu.Id);

                Kitchen.Menus[i] = menu;

                break;
            case OperationType.Delete:
                i = Kitchen.Menus.FindIndex(i => i.Id == menu.Id);

                Kitchen.Menus.RemoveAt(i);

                break;
            default:
                break;
        }

        // All the work is synchronous, so a completed task satisfies the Task-returning signature.
        return Task.CompletedTask;
    }
}

/*
 * Backs a MudBlazor grid of one kitchen's menus with view, edit, delete, add and inline-change
 * actions. Edits and additions go through the edit-menu dialog, and the confirmed menu is saved
 * through Hubs.Kitchens. The menu the hub returns is then handed to the parent through
 * SavedCallback with the matching OperationType. Viewing only navigates to the menu's page.
 */
using FoodApp.Frontend.Components.General;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using static FoodApp.Frontend.Components.ListMenus;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Frontend.Components;

public partial class ListMenus
{
    [Inject] private UserContext UserContext { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [CascadingParameter] private Hubs Hubs { get; set; } = null!;
    [Parameter] public List<Menu> Menus { get; set; } = null!;
    [Parameter] public List<Recipe> Recipes { get; set; } = null!;
    [Parameter] public int KitchenId { get; set; } = 0!;
    [Parameter] public bool IsAdmin { get; set; }
    /// <summary>
    /// Set by the parent and invoked with no null check by every saving or deleting action, so it
    /// must be supplied.
    /// </summary>
    [Parameter] public OnMenuSaved SavedCallback { get; set; } = null!;

    private MudDataGrid<Menu> _dataGrid = null!;

    private bool ReadOnlyGrid { get; set; } = true;

    public delegate Task OnMenuSaved(Menu menu, OperationType operationType);

    private Task View(Menu contextItem)
    {
        NavigationManager.NavigateTo($"/Kitchen/{contextItem.KitchenId}/Menu/{contextItem.Id}");
        return Task.CompletedTask;
    }

    private async Task Update(Menu contextItem)
    {
        // A null result from the dialog skips both the save and the callback.
        var edit = await Services.Dialogs.ShowEditMenuDialog(UserContext, DialogService, contextItem, Recipes);
        if (edit != null)
        {
            var saved = await Hubs.Kitchens.SaveMenu(UserContext, edit);
            await SavedCallback.Invoke(saved, OperationType.Update);
        }
    }

    private async Task Delete(Menu contextItem)
    {
        // ShowMessageBox returns a nullable bool, and only true goes on, so both a refusal and a
        // dismissal leave the menu in place.
        bool? result = await DialogService.ShowMessageBox("Supprimer le menu ?", "Suppression", yesText: "Oui", cancelText: "Non");
        if (result != true) return;

        var deleted = await Hubs.Kitchens.DeleteMenu(UserContext, contextItem.Id);
        // The parent gets the menu the hub returns, not the row that was clicked.
        await SavedCallback.Invoke(deleted, OperationType.Delete);
    }

    private async Task Add()
    {
        // The new menu carries only its KitchenId and an empty MenuRecipes list, so the dialog
        // starts with no recipe lines and Id keeps its default.
        var menu = await Services.Dialogs.ShowEditMenuDialog(UserContext, DialogService,
            new Menu { KitchenId = KitchenId, MenuRecipes = new List<MenuRecipe>() },
            Recipes);
        
        if (menu != null)
        {
            var saved = await Hubs.Kitchens.SaveMenu(UserContext, menu);
            await SavedCallback.Invoke(saved, OperationType.Create);
        }
    }

    /// <summary>
    /// Saves a changed row without a dialog. If SaveMenu throws, neither the callback nor the
    /// snackbar runs. The message uses the name on the edited row, not on the saved one.
    /// </summary>
    private async Task ItemChanged(Menu menu)
    {
        var saved = await Hubs.Kitchens.SaveMenu(UserContext, menu);
        await SavedCallback.Invoke(saved, OperationType.Update);
        var msg = LanguagesExtensions.Txt("MenuXModified", UserContext, menu.Name);
        Snackbar.Add(msg, Severity.Success);
    }
}

/*
 * Renders one kitchen's ingredients as a searchable data grid with a toolbar, and turns each user
 * action into a dialog, then a save or delete through Hubs.Kitchens, then an awaited call to
 * SavedCallback. Each call to SavedCallback carries an OperationType, so the parent that supplies
 * Ingredients can refresh. The only local state is the search text and the ReadOnlyGrid toggle.
 * FilteredIngredients derives the grid rows from Ingredients and search on every render. Adding,
 * replacing, toggling edit mode and the per-row actions column are rendered only when IsAdmin is
 * true.
 */
using FoodApp.Frontend.Components.General;
using FoodApp.Frontend.Services;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace FoodApp.Frontend.Components;

public class ListIngredients: ComponentBase
    {
    [Inject]
    private UserContext UserContext { get; set; }
    [Inject]
    private IDialogService DialogService { get; set; }
    [Inject]
    private ISnackbar Snackbar { get; set; }
    [CascadingParameter]
    private Hubs Hubs { get; set; }
    [Parameter]
    public List<Ingredient> Ingredients { get; set; }
    [Parameter]
    public int KitchenId { get; set; }
    [Parameter]
    public bool IsAdmin { get; set; }
    [Parameter]
    public OnIngredientSaved SavedCallback { get; set; }
    
    /// <summary>
    /// Starts true, so the grid opens read-only. The Modify/Completed toolbar button flips it, and
    /// the grid's ReadOnly parameter follows it on the next render.
    /// </summary>
    private bool ReadOnlyGrid { get; set; } = true;
    
    /// <summary>
    /// An empty string means no filter. SearchChanged overwrites it on each change in the text
    /// field.
    /// </summary>
    private string search { get; set; } = "";
    
    /// <summary>
    /// Keeps an item when search is a case-insensitive substring of Name or of Category. A null
    /// Category only fails its own half of the test, because ?. yields null and null == true is
    /// false. Example: "oil" keeps "Olive Oil" and an item whose Category is "Oils". With an empty
    /// search the same Ingredients instance is returned; otherwise a new list is built.
    /// </summary>
    private List<Ingredient> FilteredIngredients
    {
        get
        {
            return search == ""
                ? Ingredients
                : Ingredients.Where(x => x.Name.Contains(search, StringComparison.OrdinalIgnoreCase) || x.Category?.Contains(search, StringComparison.OrdinalIgnoreCase) == true).ToList();
        }
    }
    
    /// <summary>
    /// A null dialog result means the dialog was dismissed, and nothing is saved. The entity
    /// returned by the hub, not the dialog's copy, is passed on as an Update. Unlike adding, no
    /// snackbar is shown.
    /// </summary>
    private async Task UpdateIngredient(Ingredient contextItem)
    {
        Ingredient newIngredient = await Services.Dialogs.ShowEditIngredientDialog(UserContext, DialogService, contextItem);
        if (newIngredient != null)
        {
            Ingredient saved = await Hubs.Kitchens.SaveIngredient(UserContext, newIngredient);

            await SavedCallback(saved, OperationType.Update);
        }
    }
    
    private async Task DeleteIngredient(Ingredient contextItem)
    {
        // Only the yes button yields true. Comparing to true treats the no button (false) and a
        // dismissed box (null) alike as a cancel.
        bool? result = await DialogService.ShowMessageBox(
            LanguagesExtensions.Txt("DeleteIngredient", UserContext), LanguagesExtensions.Txt("DeleteIngredientConfirmation", UserContext), LanguagesExtensions.Txt("Yes", UserContext), null, LanguagesExtensions.Txt("No", UserContext));
        if (result != true) return;
            
        // The hub's returned entity feeds both the callback and the snackbar text, so the name
        // shown is the deleted record's.
        Ingredient deletedIngredient = await Hubs.Kitchens.DeleteIngredient(UserContext, contextItem.Id);

        await SavedCallback(deletedIngredient, OperationType.Delete);
        string message = LanguagesExtensions.Txt("IngredientXDeleted", UserContext, deletedIngredient.Name);
        Snackbar.Add(message, Severity.Success);
    }
    
    private async Task AddIngredient()
    {
        // The blank ingredient carries KitchenId so the new record belongs to this kitchen. The
        // dialog returns null when dismissed, which skips the save and the message.
        Ingredient? newIngredient = await Services.Dialogs.ShowEditIngredientDialog(UserContext, DialogService, new ()
        {
            KitchenId = KitchenId
        });
        if (newIngredient != null)
        {
            Ingredient saved = await Hubs.Kitchens.SaveIngredient(UserContext, newIngredient);

            await SavedCallback(saved, OperationType.Create);
            string message = LanguagesExtensions.Txt("IngredientXAdded", UserContext, saved.Name);
            Snackbar.Add(message, Severity.Success);
        }
    }
    
    /// <summary>
    /// Handles CommittedItemChanges from the grid's form editing, and is also called by the
    /// QuantityType cell. It saves the row object as edited in place and reports an Update.
    /// </summary>
    private async Task ItemChanged(Ingredient ingredient)
    {
        Ingredient updatedIngredient = await Hubs.Kitchens.SaveIngredient(UserContext, ingredient);

        await SavedCallback(updatedIngredient, OperationType.Update);
        string message = LanguagesExtensions.Txt("IngredientXUpdated", UserContext, updatedIngredient.Name);
        Snackbar.Add(message, Severity.Success);
    }
    
    
    /// <summary>
    /// Only stores the text. The grid picks up the new filter because handling an EventCallback
    /// created with this receiver re-renders the component.
    /// </summary>
    private Task SearchChanged(string value)
    {
        search = value;
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Passes the kitchen and the current list to the replace dialog, then reports Import with a
    /// null ingredient whatever the dialog did. The SavedCallback handler must therefore accept a
    /// null ingredient.
    /// </summary>
    private async Task FixIngredients()
    {
        await Services.Dialogs.ShowFixIngredientsDialog(UserContext, DialogService, KitchenId, Ingredients);
        
        await SavedCallback(null, OperationType.Import);
    }

    /// <summary>
    /// Opens ShowSearchIgaDialog with no starting term. The chosen result gets this KitchenId
    /// before saving, so it is added to this kitchen and reported as Create.
    /// </summary>
    private async Task SearchIngredientsAtIga()
    {
        Ingredient ingredient = await Services.Dialogs.ShowSearchIgaDialog(UserContext, DialogService, KitchenId, null);

        if (ingredient != null)
        {
            ingredient.KitchenId = KitchenId;
            Ingredient updatedIngredient = await Hubs.Kitchens.SaveIngredient(UserContext, ingredient);
            await SavedCallback(updatedIngredient, OperationType.Create);
            string message = LanguagesExtensions.Txt("IngredientXAdded", UserContext, updatedIngredient.Name);
            Snackbar.Add(message, Severity.Success);
        }
    }
    
    /// <summary>
    /// The row's current Name seeds the search.
    /// </summary>
    private async Task UpdateIngredientFromIga(Ingredient ingredient)
    {
        Ingredient newIngredient = await Services.Dialogs.ShowSearchIgaDialog(UserContext, DialogService, KitchenId, ingredient.Name);

        if (newIngredient != null)
        {
            // Copies only the product fields onto the existing row object; its Id, KitchenId,
            // stock and conversion values stay as they were. The saved record is therefore this
            // row, with its own Id, reported as an Update.
            ingredient.CostPerQuantityType = newIngredient.CostPerQuantityType;
            ingredient.Name = newIngredient.Name;
            ingredient.Brand = newIngredient.Brand;
            ingredient.SiteProductId = newIngredient.SiteProductId;
            ingredient.SourceSite = newIngredient.SourceSite;
            ingredient.Link = newIngredient.Link;
            ingredient.ImageUrl = newIngredient.ImageUrl;
            ingredient.ShelfLife = newIngredient.ShelfLife;
            
            Ingredient updatedIngredient = await Hubs.Kitchens.SaveIngredient(UserContext, ingredient);
            await SavedCallback(updatedIngredient, OperationType.Update);
            string message = LanguagesExtensions.Txt("IngredientXUpdated", UserContext, updatedIngredient.Name);
            Snackbar.Add(message, Severity.Success);
        }
    }
    
    #region Component
    
    /// <summary>
    /// Builds the toolbar, then the grid. Sequence numbers let the renderer's diff match frames
    /// between renders, so they must stay constant; conditional blocks skip their numbers rather
    /// than shifting the later ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageToolbar>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar => {
            // The add, replace and edit-mode buttons appear only for admins; search stays
            // available to everyone.
            if (IsAdmin) {
                toolbar.OpenComponent<MudFab>(2);
                toolbar.AddComponentParameter(3, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1" +
                        "9 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                toolbar.AddComponentParameter(4, "Color", Color.Primary);
                toolbar.AddComponentParameter(5, "Size", Size.Small);
                toolbar.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddIngredient));
                toolbar.CloseComponent();
                toolbar.AddMarkupContent(7, "\n        ");
                toolbar.OpenComponent<MudFab>(8);
                toolbar.AddComponentParameter(9, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6" +
                        ".99 11L3 15l3.99 4v-3H14v-2H6.99v-3zM21 9l-3.99-4v3H10v2h7.01v3L21 9z\"/>");
                toolbar.AddComponentParameter(10, "Label", LanguagesExtensions.Txt("Replace", UserContext));
                toolbar.AddComponentParameter(11, "Color", Color.Primary);
                toolbar.AddComponentParameter(12, "Size", Size.Small);
                toolbar.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, FixIngredients));
                toolbar.CloseComponent();
                // The edit toggle is hidden while the list is empty. Its label and color show the
                // current mode: Modify with Primary while read-only, Completed with Success while
                // editable.
                if (Ingredients.Any()) {
                    toolbar.OpenComponent<MudFab>(14);
                    toolbar.AddComponentParameter(15, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M19," +
                            "7H9C7.9,7,7,7.9,7,9v10c0,1.1,0.9,2,2,2h10c1.1,0,2-0.9,2-2V9C21,7.9,20.1,7,19,7z M19,9v2H9V9H19z M13,15v-2h2v2H1" +
                            "3z M15,17v2h-2v-2H15z M11,15H9v-2h2V15z M17,13h2v2h-2V13z M9,17h2v2H9V17z M17,19v-2h2v2H17z M6,17H5c-1.1,0-2-0" +
                            ".9-2-2V5 c0-1.1,0.9-2,2-2h10c1.1,0,2,0.9,2,2v1h-2V5H5v10h1V17z\"/></g>");
                    toolbar.AddComponentParameter(16, "Size", Size.Small);
                    toolbar.AddComponentParameter(17, "Label", ReadOnlyGrid ? LanguagesExtensions.Txt("Modify", UserContext) : LanguagesExtensions.Txt("Completed", UserContext));
                    toolbar.AddComponentParameter(18, "Color", ReadOnlyGrid ? Color.Primary : Color.Success);
                    // The flip needs no explicit refresh, because the EventCallback re-renders
                    // this component and the new ReadOnly value reaches the grid.
                    toolbar.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ReadOnlyGrid = !ReadOnlyGrid; }));
                    toolbar.CloseComponent();
                }
            }
            // The spacer pushes the search button and text field to the far end of the toolbar.
            toolbar.OpenComponent<MudSpacer>(20);
            toolbar.CloseComponent();
            toolbar.AddMarkupContent(21, "\n    ");
            toolbar.OpenComponent<MudButton>(22);
            toolbar.AddComponentParameter(23, "Variant", Variant.Filled);
            toolbar.AddComponentParameter(24, "Color", Color.Primary);
            toolbar.AddComponentParameter(25, "Size", Size.Small);
            toolbar.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchIngredientsAtIga));
            toolbar.AddAttribute(27, "ChildContent", (RenderFragment)(button => {
                button.AddContent(28, LanguagesExtensions.Txt("Search", UserContext));
                button.AddContent(29, " ");
                button.OpenComponent<MudImage>(30);
                button.AddComponentParameter(31, "Class", "mx-1");
                button.AddComponentParameter(32, "Height", 22);
                button.AddComponentParameter(33, "Src", "/IGA_logo.svg");
                button.CloseComponent();
            }));
            toolbar.CloseComponent();
            toolbar.AddMarkupContent(34, "\n    ");
            toolbar.OpenElement(35, "div");
            toolbar.AddAttribute(36, "style", "width: 250px");
            // Shows search as the field's value and sends each change to SearchChanged, which
            // updates the rows the grid below receives.
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreateMudTextField_0<string>(toolbar, 37, 38, "height: 33px;", 39, Margin.Dense, 40, 100, 41, Variant.Outlined, 42, search, 43, LanguagesExtensions.Txt("Search", UserContext), 44, "mx-2", 45, EventCallback.Factory.Create<string>(this, SearchChanged));
            toolbar.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(46, "\n");
        builder.OpenComponent<MudDataGrid<Ingredient>>(47);
        // Recomputed from Ingredients and search on every render, so toggling or typing refilters
        // without extra state.
        builder.AddComponentParameter(48, "items", FilteredIngredients);
        builder.AddComponentParameter(49, "ReadOnly", ReadOnlyGrid);
        builder.AddComponentParameter(50, "Dense", true);
        builder.AddComponentParameter(51, "Filterable", true);
        builder.AddComponentParameter(52, "Bordered", false);
        builder.AddComponentParameter(53, "Hover", true);
        builder.AddComponentParameter(54, "Groupable", true);
        builder.AddComponentParameter(55, "RowsPerPage", 200);
        // Clicking a row opens its form editor, but only while ReadOnlyGrid is false. Committing
        // the form raises CommittedItemChanges, which ItemChanged saves.
        builder.AddComponentParameter(56, "EditMode", DataGridEditMode.Form);
        builder.AddComponentParameter(56, "EditTrigger", DataGridEditTrigger.OnRowClick);
        builder.AddComponentParameter(57, "CommittedItemChanges", EventCallback.Factory.Create<Ingredient>(this, ItemChanged));
        builder.AddAttribute(58, "Columns", (RenderFragment)(columns => {
            // The Name cell renders a link to the ingredient's page under this kitchen. For
            // example, KitchenId 3 and Id 12 give /Kitchen/3/Ingredient/12.
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_1<Ingredient, string>(columns, 59, null, 60, (Expression<Func<Ingredient, string>>)(x => x.Name), 61, LanguagesExtensions.Txt("Name", UserContext), 62, (RenderFragment<CellContext<Ingredient>>)(context => cell => {
                cell.OpenComponent<MudLink>(63);
                cell.AddComponentParameter(64, "Href", $"/Kitchen/{KitchenId}/Ingredient/{context.Item.Id}");
                cell.AddAttribute(65, "ChildContent", (RenderFragment)(link => {
                    link.AddContent(66, context.Item.Name);
                }));
                cell.CloseComponent();
            }));
            columns.AddMarkupContent(67, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_2<Ingredient, string>(columns, 68, null, 69, (Expression<Func<Ingredient, string>>)(x => x.Category), 70, LanguagesExtensions.Txt("Category", UserContext));
            columns.AddMarkupContent(71, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_3<Ingredient, decimal?>(columns, 72, null, 73, (Expression<Func<Ingredient, decimal?>>)(x => x.QuantityInStock), 74, false, 75, LanguagesExtensions.Txt("QuantityInStock", UserContext), 76, false);
            columns.AddMarkupContent(77, "\n        ");
            // This cell uses its own select instead of the form. A change writes the value onto
            // the row and passes the row straight to ItemChanged, even while the grid is
            // read-only.
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_4<Ingredient, QuantityType?>(columns, 78, null, 79, (Expression<Func<Ingredient, QuantityType?>>)(x => x.QuantityType), 80, LanguagesExtensions.Txt("QuantityType", UserContext), 81, false, 82, (RenderFragment<CellContext<Ingredient>>)(context => cell => {
                cell.OpenComponent<QuantityTypeSelect>(83);
                cell.AddComponentParameter(84, "Value", context.Item.QuantityType);
                cell.AddComponentParameter(85, "OnChanged", new QuantityTypeSelect.QuantityTypeChanged(e => {
                    context.Item.QuantityType = e;
                    ItemChanged(context.Item);
                }));
                cell.CloseComponent();
            }));
            columns.AddMarkupContent(86, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_5<Ingredient, decimal?>(columns, 87, null, 88, (Expression<Func<Ingredient, decimal?>>)(x => x.CostPerQuantityType), 89, false, 90, LanguagesExtensions.Txt("Cost", UserContext), 91, false);
            columns.AddMarkupContent(92, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_6<Ingredient, decimal?>(columns, 93, null, 94, (Expression<Func<Ingredient, decimal?>>)(x => x.GramsPerCup), 95, false, 96, LanguagesExtensions.Txt("GramsPerCup", UserContext), 97, false);
            columns.AddMarkupContent(98, "\n        ");
            __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreatePropertyColumn_7<Ingredient, decimal?>(columns, 99, null, 100, (Expression<Func<Ingredient, decimal?>>)(x => x.UnitsPerCup), 101, false, 102, LanguagesExtensions.Txt("UnitsPerCup", UserContext), 103, false);
            // The actions column exists only for admins. It offers the edit dialog, delete, and a
            // refresh through the Iga search.
            if (IsAdmin) {
                __Blazor.FoodApp.Frontend.Components.ListIngredients.TypeInference.CreateTemplateColumn_8<Ingredient>(columns, 104, null, 105, LanguagesExtensions.Txt("Actions", UserContext), 106, false, 107, false, 108, "false", 109, (RenderFragment<CellContext<Ingredient>>)(context => cell => {
                    cell.OpenComponent<MudStack>(110);
                    cell.AddComponentParameter(111, "Row", true);
                    cell.AddAttribute(112, "ChildContent", (RenderFragment)(stack => {
                        stack.OpenComponent<MudIconButton>(113);
                        stack.AddComponentParameter(114, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L1" +
                                "7.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83" +
                                " 3.75 3.75 1.83-1.83z\"/>");
                        stack.AddComponentParameter(115, "Color", Color.Primary);
                        stack.AddComponentParameter(116, "Size", Size.Small);
                        stack.AddComponentParameter(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateIngredient(context.Item)));
                        stack.CloseComponent();
                        // Delete is offered only for items whose CanDelete is true, so this grid
                        // reaches DeleteIngredient only for those rows.
                        if (context.Item.CanDelete) {
                            stack.OpenComponent<MudIconButton>(118);
                            stack.AddComponentParameter(119, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2" +
                                    " 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
                            stack.AddComponentParameter(120, "Color", Color.Error);
                            stack.AddComponentParameter(121, "Size", Size.Small);
                            stack.AddComponentParameter(122, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteIngredient(context.Item)));
                            stack.CloseComponent();
                        }
                        stack.OpenComponent<MudButton>(123);
                        stack.AddComponentParameter(124, "Variant", Variant.Text);
                        stack.AddComponentParameter(125, "Color", Color.Primary);
                        stack.AddComponentParameter(126, "Size", Size.Small);
                        // Passes the row itself, so UpdateIngredientFromIga edits that object in
                        // place before saving it.
                        stack.AddComponentParameter(127, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateIngredientFromIga(context.Item)));
                        stack.AddAttribute(128, "ChildContent", (RenderFragment)(button => {
                            button.OpenComponent<MudImage>(129);
                            button.AddComponentParameter(130, "Class", "mx-1");
                            button.AddComponentParameter(131, "Height", 22);
                            button.AddComponentParameter(132, "Src", "/IGA_logo.svg");
                            button.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }));
                    cell.CloseComponent();
                }));
            }
        }));
        builder.AddAttribute(133, "PagerContent", (RenderFragment)(pager => {
            pager.OpenComponent<MudDataGridPager<Ingredient>>(134);
            // Page sizes offered in the pager; 200 matches the RowsPerPage the grid starts with.
            pager.AddComponentParameter(135, "PageSizeOptions", new int[] { 10, 50, 100, 200, 1000 });
            pager.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    #endregion
    
    /// <summary>
    /// The shape of SavedCallback. It receives the hub's returned ingredient, or null for Import,
    /// together with the kind of change.
    /// </summary>
    public delegate Task OnIngredientSaved(Ingredient ingredient, OperationType operationType);
    
}

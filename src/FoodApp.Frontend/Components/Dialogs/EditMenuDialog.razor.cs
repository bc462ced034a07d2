/*
 * Builds a MudBlazor dialog, in code, that edits a Menu object in place. Its text fields and date
 * pickers write straight back into the menu parameter, and a cell-editable data grid lists the
 * menu's MenuRecipes. Each recipe cell is an autocomplete whose candidates and display names come
 * from the recipes parameter. The header button appends a new row, and each row's delete button
 * sets that row's portions to zero. The confirm button returns the edited menu through
 * MudDialog.Close only when the name is non-empty; Cancel closes the dialog but does not undo
 * edits already written into the menu.
 */
using System.Linq.Expressions;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace FoodApp.Frontend.Components.Dialogs
{
    /// <summary>
    /// Writes its render tree by hand instead of using markup; the dialog service supplies the
    /// parameters below.
    /// </summary>
    public class EditMenuDialog : ComponentBase
    {
        /// <summary>
        /// Supplied by the enclosing dialog; Close and Cancel use it to end the dialog and pass
        /// back the result.
        /// </summary>
        [CascadingParameter] MudDialogInstance MudDialog { get; set; } = null!;
        /// <summary>
        /// Every input writes into this object directly, so it must be non-null before the first
        /// render.
        /// </summary>
        [Parameter] public Menu menu { get; set; } = null!;
        /// <summary>
        /// Lookup source for both Search and RecipeName; if it is empty, the autocomplete offers
        /// nothing and recipe names render as null.
        /// </summary>
        [Parameter] public List<Recipe> recipes { get; set; } = [];
        [Inject] private ISnackbar Snackbar { get; set; } = null!;
        [Inject] private UserContext UserContext { get; set; } = null!;

        /// <summary>
        /// Sequence numbers only need to be unique within one RenderFragment lambda, so each nested
        /// lambda starts again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(0);
                content.AddAttribute(1, "Style", "max-height: calc(100vh - (var(--mud-appbar-height) + 80px));height: auto;overflow-y: scroll;margin-top: 0px;overflow-x: clip;padding-right: 6px;");
                content.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudGrid>(0);
                    stack.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
                    {
                        // Each field is wrapped in its own region so that the field's inner
                        // sequence numbers do not clash; each setter lambda assigns the matching
                        // menu property.
                        RenderGridItem(grid, 0, TextField(LanguagesExtensions.Txt("Name", UserContext), menu.Name, value => menu.Name = value));
                        RenderGridItem(grid, 1, TextField(LanguagesExtensions.Txt("Description", UserContext), menu.Description, value => menu.Description = value));
                        RenderGridItem(grid, 2, DatePicker(LanguagesExtensions.Txt("StartDate", UserContext), menu.StartDate, value => menu.StartDate = value));
                        RenderGridItem(grid, 3, DatePicker(LanguagesExtensions.Txt("EndDate", UserContext), menu.EndDate, value => menu.EndDate = value));
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudPaper>(2);
                    stack.AddAttribute(3, "Class", "m-1 p-2");
                    stack.AddAttribute(4, "Elevation", 0);
                    stack.AddAttribute(5, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudStack>(0);
                        paper.AddAttribute(1, "Row", true);
                        paper.AddAttribute(2, "AlignItems", AlignItems.Center);
                        paper.AddAttribute(3, "Spacing", 2);
                        paper.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
                        {
                            header.OpenComponent<MudText>(0);
                            header.AddAttribute(1, "Typo", Typo.h4);
                            header.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, LanguagesExtensions.Txt("Recipes", UserContext))));
                            header.CloseComponent();

                            header.OpenComponent<MudFab>(3);
                            header.AddAttribute(4, "Color", Color.Primary);
                            header.AddAttribute(5, "Size", Size.Small);
                            header.AddAttribute(6, "StartIcon", Icons.Material.Filled.Add);
                            header.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddRecipe));
                            header.AddAttribute(8, "Label", LanguagesExtensions.Txt("Add", UserContext));
                            header.CloseComponent();
                        }));
                        paper.CloseComponent();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudDataGrid<MenuRecipe>>(6);
                    // The grid reads the same collection that AddRecipe appends to, so the
                    // re-render after the click shows the new row.
                    stack.AddAttribute(7, "Items", menu.MenuRecipes);
                    stack.AddAttribute(8, "EditMode", DataGridEditMode.Cell);
                    stack.AddAttribute(9, "ReadOnly", false);
                    stack.AddAttribute(10, "Dense", true);
                    stack.AddAttribute(11, "Columns", (RenderFragment)RenderColumns);
                    stack.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(2, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(0);
                actions.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                actions.AddAttribute(2, "Variant", Variant.Filled);
                actions.AddAttribute(3, "Color", Color.Primary);
                // An Id of 0 is treated as a menu not yet stored, so the button reads "Add"; any
                // other Id reads "Modify".
                actions.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, menu.Id == 0 ? LanguagesExtensions.Txt("Add", UserContext) : LanguagesExtensions.Txt("Modify", UserContext))));
                actions.CloseComponent();

                actions.OpenComponent<MudButton>(5);
                actions.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.AddAttribute(7, "Variant", Variant.Outlined);
                actions.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, LanguagesExtensions.Txt("Cancel", UserContext))));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three property columns (recipe, info, portions) followed by a template column
        /// that holds the delete button.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<PropertyColumn<MenuRecipe, int>>(0);
            // Cell editing is turned off for this column; the autocomplete in its CellTemplate
            // writes RecipeId itself.
            columns.AddAttribute(1, "Property", (Expression<Func<MenuRecipe, int>>)(x => x.RecipeId));
            columns.AddAttribute(2, "Title", LanguagesExtensions.Txt("Recipe", UserContext));
            columns.AddAttribute(3, "CellTemplate", (RenderFragment<CellContext<MenuRecipe>>)RecipeCell);
            columns.AddAttribute(3, "Editable", false);
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<MenuRecipe, string>>(4);
            // Info and Portions have no Editable attribute, so cell edit mode lets the grid edit
            // them in place.
            columns.AddAttribute(5, "Property", (Expression<Func<MenuRecipe, string>>)(x => x.Info));
            columns.AddAttribute(6, "Title", LanguagesExtensions.Txt("Info", UserContext));
            columns.AddAttribute(7, "Sortable", false);
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<MenuRecipe, decimal?>>(8);
            columns.AddAttribute(9, "Property", (Expression<Func<MenuRecipe, decimal?>>)(x => x.Portions));
            columns.AddAttribute(10, "Title", LanguagesExtensions.Txt("Portions", UserContext));
            columns.CloseComponent();

            columns.OpenComponent<TemplateColumn<MenuRecipe>>(11);
            columns.AddAttribute(12, "Editable", false);
            columns.AddAttribute(12, "CellTemplate", (RenderFragment<CellContext<MenuRecipe>>)DeleteCell);
            columns.CloseComponent();
        }

        /// <summary>
        /// The autocomplete's values are recipe ids, and ToStringFunc and the two templates turn
        /// them into names. For example, typing "sou" calls Search, which returns the ids of
        /// recipes whose names contain "sou" in any case, such as "Soup".
        /// </summary>
        private RenderFragment RecipeCell(CellContext<MenuRecipe> context) => cell =>
        {
            cell.OpenComponent<MudAutocomplete<int>>(0);
            cell.AddAttribute(1, "Variant", Variant.Outlined);
            cell.AddAttribute(2, "MaxItems", 50);
            cell.AddAttribute(3, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<int>>>(Search));
            cell.AddAttribute(4, "ToStringFunc", new Func<int, string>(e => RecipeName(e)!));
            cell.AddAttribute(5, "Value", context.Item.RecipeId);
            // Copies the chosen id into this row's MenuRecipe, which is the same object held in
            // menu.MenuRecipes.
            cell.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<int>(this, value => context.Item.RecipeId = value));
            cell.AddAttribute(7, "ItemTemplate", (RenderFragment<int>)RecipeText);
            cell.AddAttribute(8, "ItemSelectedTemplate", (RenderFragment<int>)RecipeText);
            cell.CloseComponent();
        };

        private RenderFragment DeleteCell(CellContext<MenuRecipe> context) => cell =>
        {
            cell.OpenComponent<MudIconButton>(0);
            cell.AddAttribute(1, "Icon", Icons.Material.Filled.Delete);
            cell.AddAttribute(2, "Color", Color.Secondary);
            // Sets Portions to 0 but leaves the row in MenuRecipes, so it is still returned with
            // the menu.
            cell.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { context.Item.Portions = 0; }));
            cell.CloseComponent();
        };

        private RenderFragment RecipeText(int recipeId) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, RecipeName(recipeId))));
            builder.CloseComponent();
        };

        /// <summary>
        /// Takes the first recipe with a matching Id and returns null when none matches, for
        /// example for the RecipeId of 0 that AddRecipe assigns.
        /// </summary>
        private string? RecipeName(int recipeId)
        {
            return recipes.FirstOrDefault(x => x.Id == recipeId)?.Name;
        }

        /// <summary>
        /// A column width of 12 at xs and 6 at sm puts the four header fields one per line on
        /// narrow screens and two per line from sm upward.
        /// </summary>
        private static void RenderGridItem(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 6);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Value is the value captured when the fragment is built. Because the EventCallback is
        /// bound to this component, it re-renders after setValue runs and the field then shows the
        /// stored value.
        /// </summary>
        private RenderFragment TextField(string label, string value, Action<string> setValue) => builder =>
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddAttribute(1, "Variant", Variant.Outlined);
            builder.AddAttribute(2, "Label", label);
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        };

        /// <summary>
        /// Works like TextField but binds a nullable date, so clearing the picker sets the menu
        /// date to null.
        /// </summary>
        private RenderFragment DatePicker(string label, DateTime? date, Action<DateTime?> setDate) => builder =>
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddAttribute(1, "Variant", Variant.Outlined);
            builder.AddAttribute(2, "Label", label);
            builder.AddAttribute(3, "Date", date);
            builder.AddAttribute(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, setDate));
            builder.CloseComponent();
        };

        /// <summary>
        /// The only check is a non-empty name; dates, recipes and portions are passed back as they
        /// are.
        /// </summary>
        private void Close()
        {
            if (String.IsNullOrEmpty(menu.Name))
            {
                // The dialog stays open, so the user can fix the name and confirm again.
                Snackbar.Add(LanguagesExtensions.Txt("MenuNameCannotBeEmpty", UserContext), Severity.Error);
            }
            else
            {
                MudDialog.Close(DialogResult.Ok(menu));
            }
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// A new row starts with RecipeId 0 and Portions 2. It takes the menu's current Id, which
        /// is 0 for a menu that has not been stored.
        /// </summary>
        private Task AddRecipe()
        {
            decimal s = 2;
            menu.MenuRecipes.Add(new MenuRecipe { RecipeId = 0, MenuId = menu.Id, Portions = s });
            return Task.CompletedTask;
        }

        /// <summary>
        /// A null or empty search text returns every recipe id. Otherwise the match is a
        /// case-insensitive substring match on Name, and the autocomplete shows at most 50 results.
        /// </summary>
        private Task<IEnumerable<int>> Search(string arg, CancellationToken token)
        {
            return Task.FromResult(recipes.Where(x => string.IsNullOrEmpty(arg) || x.Name.Contains(arg, StringComparison.OrdinalIgnoreCase)).Select(x => x.Id));
        }
    }
}

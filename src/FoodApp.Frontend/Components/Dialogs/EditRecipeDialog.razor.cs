/*
 * Shows a MudBlazor dialog that edits a recipe and its ingredient rows, with the whole UI built in
 * code through RenderTreeBuilder instead of markup. Every field's ValueChanged callback writes
 * straight into the passed recipe object, so the recipe holds the edited state while the dialog is
 * open. OnParametersSetAsync loads the kitchen's recipe masters through the cascaded hub; they
 * feed the category autocomplete. The ingredient autocompletes search the ingredients parameter.
 * Close checks the name and hands the same recipe back as the dialog's Ok result, while Cancel
 * only dismisses the dialog.
 */
namespace FoodApp.Frontend.Components.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading;
    using System.Threading.Tasks;
    using FoodApp.Shared;
    using FoodApp.Shared.Dto;
    using FoodApp.Shared.Entities;
    using FoodApp.Shared.Enums;
    using FoodApp.Shared.Interfaces;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.Extensions.Caching.Memory;
    using Microsoft.JSInterop;
    using FoodApp.Frontend;
    using FoodApp.Frontend.Components;
    using FoodApp.Frontend.Components.General;
    using FoodApp.Frontend.Services;
    using MudBlazor;
    public class EditRecipeDialog : ComponentBase
    {
        /// <summary>
        /// Supplied by the surrounding MudBlazor dialog host; Close and Cancel end the dialog
        /// through it.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        
        /// <summary>
        /// Cascaded hub access; OnParametersSetAsync skips loading recipe masters while it is null.
        /// </summary>
        [CascadingParameter] private Hubs Hubs { get; set; }

        [Inject] private UserContext UserContext { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// The recipe being edited, changed in place by every input; the render methods read its
        /// properties directly, so it must be set before the dialog renders.
        /// </summary>
        [Parameter] public Recipe recipe { get; set; }
    
        /// <summary>
        /// Lookup list for the ingredient column: Search filters it, and ToStringFunc and
        /// RenderIngredientName resolve ids against it.
        /// </summary>
        [Parameter] public List<Ingredient> ingredients { get; set; }

        /// <summary>
        /// Starts empty so SearchCategories works before the hub call finishes;
        /// OnParametersSetAsync replaces it with the kitchen's recipe masters.
        /// </summary>
        private List<Recipe> RecipeMasters { get; set; } = new();

        /// <summary>
        /// The root is a single MudDialog whose two named fragments hold the body and the buttons.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderDialogContent);
            builder.AddAttribute(2, "DialogActions", (RenderFragment)RenderDialogActions);
            builder.CloseComponent();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            // Caps the body at the viewport height minus the app bar and 80px and scrolls
            // vertically, so a long ingredient list stays inside the dialog.
            builder.AddAttribute(1, "Style", "max-height: calc(100vh - (var(--mud-appbar-height) + 80px));height: auto;overflow-y: scroll;margin-top: 0px;overflow-x: clip;padding-right: 6px;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudGrid>(3);
                stack.AddAttribute(4, "Spacing", 1);
                stack.AddAttribute(5, "ChildContent", (RenderFragment)RenderRecipeFields);
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(6);
                stack.AddAttribute(7, "Row", true);
                stack.AddAttribute(8, "Spacing", 2);
                stack.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(10, "h4");
                    header.AddContent(11, "Ingredients".Txt(UserContext));
                    header.CloseElement();
                    header.OpenComponent<MudFab>(12);
                    header.AddAttribute(13, "Color", Color.Primary);
                    header.AddAttribute(14, "Size", Size.Small);
                    header.AddAttribute(15, "StartIcon", Icons.Material.Filled.Add);
                    // AddIngredient appends a row to recipe.RecipeIngredients; the next render
                    // shows it at the end because the grid orders rows by OrderInRecipe.
                    header.AddAttribute(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddIngredient));
                    header.AddAttribute(17, "Label", "Add".Txt(UserContext));
                    header.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudGrid>(18);
                stack.AddAttribute(19, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(20);
                    grid.AddAttribute(21, "xs", 12);
                    grid.AddAttribute(22, "sm", 12);
                    // On medium screens the grid gets 8 of 12 columns and preparation gets 4; on
                    // large screens they split 6 and 6; below that each takes the full width.
                    grid.AddAttribute(23, "md", 8);
                    grid.AddAttribute(24, "lg", 6);
                    grid.AddAttribute(25, "ChildContent", (RenderFragment)RenderIngredientGrid);
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(26);
                    grid.AddAttribute(27, "xs", 12);
                    grid.AddAttribute(28, "sm", 12);
                    grid.AddAttribute(29, "md", 4);
                    grid.AddAttribute(30, "lg", 6);
                    grid.AddAttribute(31, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(32);
                        item.AddAttribute(33, "Class", "p-3");
                        item.AddAttribute(34, "Label", "Preparation".Txt(UserContext));
                        item.AddAttribute(35, "AutoGrow", true);
                        item.AddAttribute(36, "Value", recipe.Preparation);
                        // Preparation is written to the recipe on each value change, with no local
                        // copy.
                        item.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<string>(this, v => recipe.Preparation = v));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderRecipeFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 6);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTextField<string>>(4);
                item.AddAttribute(5, "Variant", Variant.Outlined);
                item.AddAttribute(6, "Label", "Name".Txt(UserContext));
                item.AddAttribute(7, "Value", recipe.Name);
                item.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, v => recipe.Name = v));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(9);
            builder.AddAttribute(10, "xs", 12);
            builder.AddAttribute(11, "sm", 6);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudAutocomplete<string>>(13);
                item.AddAttribute(14, "Variant", Variant.Outlined);
                item.AddAttribute(15, "Label", "Category".Txt(UserContext));
                item.AddAttribute(16, "Value", recipe.Category);
                // With both coercions off, text typed into the box becomes the value only when an
                // item is picked, which is why SearchCategories adds the typed text as an item of
                // its own.
                item.AddAttribute(17, "CoerceText", false);
                item.AddAttribute(18, "CoerceValue", false);
                // The search reads RecipeMasters, so suggestions stay empty until
                // OnParametersSetAsync has filled that list.
                item.AddAttribute(19, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<string>>>(SearchCategories));
                item.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, e => recipe.Category = e));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(21);
            builder.AddAttribute(22, "xs", 12);
            builder.AddAttribute(23, "sm", 4);
            builder.AddAttribute(24, "md", 3);
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTextField<string>>(26);
                item.AddAttribute(27, "Variant", Variant.Outlined);
                item.AddAttribute(28, "Label", "ExternalLink".Txt(UserContext));
                item.AddAttribute(29, "Value", recipe.ExternalLink);
                item.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, v => recipe.ExternalLink = v));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(31);
            builder.AddAttribute(32, "xs", 12);
            builder.AddAttribute(33, "sm", 4);
            builder.AddAttribute(34, "md", 3);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(item =>
            {
                // Portions is nullable decimal, so clearing the field stores null and fractional
                // counts are accepted.
                item.OpenComponent<MudNumericField<decimal?>>(36);
                item.AddAttribute(37, "Variant", Variant.Outlined);
                item.AddAttribute(38, "Label", "Portions".Txt(UserContext));
                item.AddAttribute(39, "Value", recipe.NumberOfPortions);
                item.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, v => recipe.NumberOfPortions = v));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(41);
            builder.AddAttribute(42, "xs", 12);
            builder.AddAttribute(43, "sm", 4);
            builder.AddAttribute(44, "md", 3);
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudNumericField<int?>>(46);
                item.AddAttribute(47, "Variant", Variant.Outlined);
                item.AddAttribute(48, "Label", "PrepTime".Txt(UserContext));
                item.AddAttribute(49, "Value", recipe.PrepTime);
                item.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<int?>(this, v => recipe.PrepTime = v));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(51);
            builder.AddAttribute(52, "xs", 12);
            builder.AddAttribute(53, "sm", 4);
            builder.AddAttribute(54, "md", 3);
            builder.AddAttribute(55, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudNumericField<int?>>(56);
                item.AddAttribute(57, "Variant", Variant.Outlined);
                item.AddAttribute(58, "Label", "CookTime".Txt(UserContext));
                item.AddAttribute(59, "Value", recipe.CookTime);
                item.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<int?>(this, v => recipe.CookTime = v));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(61);
            builder.AddAttribute(62, "xs", 12);
            builder.AddAttribute(63, "sm", 6);
            builder.AddAttribute(64, "md", 3);
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(66);
                item.AddAttribute(67, "Row", false);
                item.AddAttribute(68, "Spacing", 1);
                item.AddAttribute(69, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudText>(70);
                    stack.AddAttribute(71, "Typo", Typo.caption);
                    stack.AddAttribute(72, "ChildContent", (RenderFragment)(text => text.AddContent(73, "Rating".Txt(UserContext))));
                    stack.CloseComponent();
                    stack.OpenComponent<MudRating>(74);
                    stack.AddAttribute(75, "Size", Size.Large);
                    stack.AddAttribute(76, "MaxValue", 7);
                    // A missing rating shows as 0 stars; choosing a star stores its value (1 to 7
                    // here) as the new rating.
                    stack.AddAttribute(77, "SelectedValue", recipe.Rating.GetValueOrDefault());
                    stack.AddAttribute(78, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, v => recipe.Rating = v));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderIngredientGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDataGrid<RecipeIngredient>>(0);
            // Sorted on every render, so a row added by AddIngredient with the highest
            // OrderInRecipe appears last.
            builder.AddAttribute(1, "Items", recipe.RecipeIngredients.OrderBy(x => x.OrderInRecipe));
            builder.AddAttribute(2, "EditMode", DataGridEditMode.Cell);
            builder.AddAttribute(3, "ReadOnly", false);
            builder.AddAttribute(4, "Dense", true);
            builder.AddAttribute(5, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<PropertyColumn<RecipeIngredient, string>>(6);
                columns.AddAttribute(7, "Property", (Expression<Func<RecipeIngredient, string>>)(x => x.Section));
                columns.AddAttribute(8, "Title", "Category".Txt(UserContext));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<RecipeIngredient, int>>(9);
                columns.AddAttribute(10, "Property", (Expression<Func<RecipeIngredient, int>>)(x => x.OrderInRecipe));
                columns.AddAttribute(11, "Title", "#");
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<RecipeIngredient, int>>(12);
                columns.AddAttribute(13, "Property", (Expression<Func<RecipeIngredient, int>>)(x => x.IngredientId));
                columns.AddAttribute(14, "Title", "Ingredient".Txt(UserContext));
                columns.AddAttribute(14, "Editable", false);
                // The cell template draws its own autocomplete and writes IngredientId itself, so
                // the grid's built-in cell editing is turned off for this column.
                columns.AddAttribute(15, "CellTemplate", (RenderFragment<CellContext<RecipeIngredient>>)(context => cell =>
                {
                    cell.OpenComponent<MudAutocomplete<int>>(16);
                    // At most 50 suggestions are shown, even though Search can return every
                    // ingredient id.
                    cell.AddAttribute(17, "MaxItems", 50);
                    cell.AddAttribute(18, "Variant", Variant.Outlined);
                    cell.AddAttribute(19, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<int>>>(Search));
                    // Turns a selected id back into the ingredient's name; if no ingredient has
                    // that id, as with a new row's id 0 when none matches, the text is null.
                    cell.AddAttribute(20, "ToStringFunc", new Func<int, string>(e => ingredients.FirstOrDefault(x => x.Id == e)?.Name));
                    cell.AddAttribute(21, "Value", context.Item.IngredientId);
                    // Writes the chosen id into the row object itself, which is an element of
                    // recipe.RecipeIngredients.
                    cell.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<int>(this, v => context.Item.IngredientId = v));
                    // The dropdown entries and the chosen entry both render through
                    // RenderIngredientName, so they show name and category, while the box text
                    // comes from ToStringFunc.
                    cell.AddAttribute(23, "ItemTemplate", (RenderFragment<int>)(e => text => RenderIngredientName(text, e)));
                    cell.AddAttribute(24, "ItemSelectedTemplate", (RenderFragment<int>)(e => text => RenderIngredientName(text, e)));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<RecipeIngredient, decimal>>(25);
                columns.AddAttribute(26, "Property", (Expression<Func<RecipeIngredient, decimal>>)(x => x.Quantity));
                columns.AddAttribute(27, "Title", "Qty".Txt(UserContext));
                columns.CloseComponent();

                columns.OpenComponent<PropertyColumn<RecipeIngredient, QuantityType>>(28);
                columns.AddAttribute(29, "Property", (Expression<Func<RecipeIngredient, QuantityType>>)(x => x.QuantityType));
                columns.AddAttribute(30, "Title", "Type".Txt(UserContext));
                columns.AddAttribute(30, "Editable", false);
                columns.AddAttribute(31, "CellTemplate", (RenderFragment<CellContext<RecipeIngredient>>)(context => cell =>
                {
                    cell.OpenComponent<QuantityTypeSelect>(32);
                    cell.AddAttribute(33, "Variant", Variant.Outlined);
                    cell.AddAttribute(34, "IsNullable", false);
                    cell.AddAttribute(35, "Value", context.Item.QuantityType);
                    // The delegate copies the selected value from the change argument into the
                    // row's QuantityType.
                    cell.AddAttribute(36, "OnChanged", new QuantityTypeSelect.QuantityTypeChanged(e => context.Item.QuantityType = e.Value));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<TemplateColumn<RecipeIngredient>>(37);
                columns.AddAttribute(38, "Editable", false);
                columns.AddAttribute(38, "CellTemplate", (RenderFragment<CellContext<RecipeIngredient>>)(context => cell =>
                {
                    cell.OpenComponent<MudIconButton>(39);
                    cell.AddAttribute(40, "Icon", Icons.Material.Filled.Delete);
                    cell.AddAttribute(41, "Color", Color.Secondary);
                    // The row is not taken out of RecipeIngredients; only its Quantity is set to
                    // -1, and the row stays in the list returned by Close.
                    cell.AddAttribute(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { context.Item.Quantity = -1; }));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Finds the ingredient with the given id in the ingredients list and renders its
        /// NameAndCategory as text.
        /// </summary>
        private void RenderIngredientName(RenderTreeBuilder builder, int ingredientId)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(2, ingredients.FirstOrDefault(x => x.Id == ingredientId).NameAndCategory)));
            builder.CloseComponent();
        }

        private void RenderDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            builder.AddAttribute(2, "Variant", Variant.Filled);
            builder.AddAttribute(3, "Color", Color.Primary);
            // A recipe with Id 0 gets the "Add" label and any other Id gets "Modify"; both run the
            // same Close handler.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, recipe.Id == 0 ? "Add".Txt(UserContext) : "Modify".Txt(UserContext))));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(6);
            builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(8, "Variant", Variant.Outlined);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(10, "Cancel".Txt(UserContext))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Validates before closing, so the caller only receives a result whose recipe has a name.
        /// </summary>
        private void Close()
        {
            // A null or empty name shows an error snackbar and returns early, leaving the dialog
            // open with its edits intact.
            if (string.IsNullOrEmpty(recipe.Name))
            {
                Snackbar.Add("RecipeNameCannotBeEmpty".Txt(UserContext), Severity.Error);
                return;
            }

            // The result data is the same recipe instance the dialog was given, already holding
            // every edit.
            MudDialog.Close(DialogResult.Ok(recipe));
        }

        /// <summary>
        /// Ends the dialog with a cancelled result; values already written into the recipe by the
        /// inputs stay on that object.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();

        /// <summary>
        /// Returns a completed Task so it fits the EventCallback factory overload for
        /// Func&lt;Task&gt; used by the Add button.
        /// </summary>
        private Task AddIngredient()
        {
            // The new row points at the current recipe's Id, starts with ingredient id 0 and Unit
            // as quantity type, and takes the next order number.
            recipe.RecipeIngredients.Add(new RecipeIngredient()
            {
                RecipeId = recipe.Id,
                IngredientId = 0,
                QuantityType = QuantityType.Unit,
                OrderInRecipe =recipe.RecipeIngredients.Select(x=>x.OrderInRecipe).DefaultIfEmpty().Max() + 1
            });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs each time parameters are set, reloading recipe masters for the recipe's kitchen
        /// each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Without the hub or a recipe nothing is fetched, and RecipeMasters keeps its earlier
            // contents, which start as an empty list.
            if (Hubs is null || recipe is null)
                return;
            // Requires KitchenId to have a value; the null-forgiving operator silences the
            // warning, but .Value on a null Nullable still throws InvalidOperationException.
            var masters = await Hubs.Kitchens.GetRecipeMasters(UserContext, recipe.KitchenId!.Value);
            // Materialised into a list so that each category search enumerates stored data rather
            // than the hub's result again.
            RecipeMasters = masters.ToList();
        }

        /// <summary>
        /// Synchronous filter wrapped in a completed task to match the autocomplete's async search
        /// signature; the token is not used.
        /// </summary>
        private Task<IEnumerable<int>> Search(string arg, CancellationToken token)
        {
            // An empty query returns every ingredient id; otherwise it keeps ingredients whose
            // Name contains the query, ignoring case, so "tom" matches "Tomato".
            return Task.FromResult((from x in ingredients where string.IsNullOrEmpty(arg) || x.Name.Contains(arg, StringComparison.OrdinalIgnoreCase) select x.Id));
        }

        /// <summary>
        /// Builds category suggestions from existing recipe masters plus the typed text, so a new
        /// category can be picked even though value coercion is off.
        /// </summary>
        private Task<IEnumerable<string>> SearchCategories(string arg, CancellationToken token)
        {
            // Masters with no category are dropped; an empty query keeps all the rest, and any
            // other query keeps categories containing it, ignoring case.
            var distinctCategory = RecipeMasters.Where(e => !string.IsNullOrEmpty(e.Category)).Select(e => e.Category).Where(e => string.IsNullOrEmpty(arg) || e.Contains(arg, StringComparison.OrdinalIgnoreCase)).ToList();
            // The typed text itself is offered as a choice; for categories "Soup", "Dessert",
            // "Soup" and query "so", the list becomes "Soup", "Soup", "so".
            if (!string.IsNullOrEmpty(arg))
                distinctCategory.Add(arg);
            // Distinct is case-sensitive and removes exact repeats only, so "so" and "Soup" both
            // stay; the result is then sorted with the default string comparer.
            return Task.FromResult(distinctCategory.Distinct().OrderBy(s => s).AsEnumerable());
        }
    }
}

/*
 * Renders a MudBlazor dialog that edits one Ingredient in place, built by hand with a
 * RenderTreeBuilder instead of markup. Each text, numeric and quantity-type field reads its value
 * from the ingredient and writes changes straight back into that same object, so there is no
 * separate form model. The primary button runs Close, which rejects an empty name with an error
 * snackbar and otherwise ends the dialog with the edited ingredient as its Ok result. The outlined
 * button runs Cancel. Labels and messages pass through Txt with the injected UserContext.
 */
using FoodApp.Frontend.Components.General;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Dto;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using FoodApp.Shared.Interfaces;

namespace FoodApp.Frontend.Components.Dialogs;

public class EditIngredientDialog : ComponentBase
{
    /// <summary>
    /// Cascaded from the surrounding MudBlazor dialog; Close and Cancel end the dialog through it,
    /// so the component only works when it is opened as a dialog.
    /// </summary>
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }
    /// <summary>
    /// Must be set before the first render, because BuildRenderTree reads its properties directly;
    /// every field edit changes this object rather than a copy made here.
    /// </summary>
    [Parameter] public Ingredient ingredient { get; set; }

    [Inject] private UserContext UserContext { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer can diff one render against
    /// the next. Gaps such as 12 to 14 are allowed, but reusing a number or computing one at run
    /// time would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudGrid>(2);
            content.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(4);
                // The grid has 12 columns: xs 12 makes each field full width on small screens, and
                // md 12 keeps the name full width on medium and wider ones. The numeric fields
                // below use md 6, so they sit two per row.
                grid.AddAttribute(5, "xs", 12);
                grid.AddAttribute(6, "md", 12);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(8);
                    item.AddAttribute(9, "Variant", Variant.Outlined);
                    item.AddAttribute(10, "Label", "Name".Txt(UserContext));
                    item.AddAttribute(11, "Value", ingredient.Name);
                    // Created with this component as receiver, so after each change the dialog
                    // re-renders from the updated ingredient.
                    item.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ingredient.Name = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(14);
                grid.AddAttribute(15, "xs", 12);
                grid.AddAttribute(16, "md", 12);
                grid.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(18);
                    item.AddAttribute(19, "Variant", Variant.Outlined);
                    item.AddAttribute(20, "Label", "Category".Txt(UserContext));
                    item.AddAttribute(21, "Value", ingredient.Category);
                    item.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ingredient.Category = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(24);
                grid.AddAttribute(25, "xs", 12);
                grid.AddAttribute(26, "md", 6);
                grid.AddAttribute(27, "ChildContent", (RenderFragment)(item =>
                {
                    // The nullable decimal lets the user clear the field; the callback then stores
                    // null in GramsPerCup instead of a number.
                    item.OpenComponent<MudNumericField<decimal?>>(28);
                    item.AddAttribute(29, "Variant", Variant.Outlined);
                    item.AddAttribute(30, "Label", "GramsPerCup".Txt(UserContext));
                    item.AddAttribute(31, "Value", ingredient.GramsPerCup);
                    item.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ingredient.GramsPerCup = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(34);
                grid.AddAttribute(35, "xs", 12);
                grid.AddAttribute(36, "md", 6);
                grid.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudNumericField<decimal?>>(38);
                    item.AddAttribute(39, "Variant", Variant.Outlined);
                    item.AddAttribute(40, "Label", "UnitsPerCup".Txt(UserContext));
                    item.AddAttribute(41, "Value", ingredient.UnitsPerCup);
                    item.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ingredient.UnitsPerCup = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(44);
                grid.AddAttribute(45, "xs", 12);
                grid.AddAttribute(46, "md", 6);
                grid.AddAttribute(47, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudNumericField<decimal?>>(48);
                    item.AddAttribute(49, "Variant", Variant.Outlined);
                    item.AddAttribute(50, "Label", "Cost".Txt(UserContext));
                    item.AddAttribute(51, "Value", ingredient.CostPerQuantityType);
                    item.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ingredient.CostPerQuantityType = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(54);
                grid.AddAttribute(55, "xs", 12);
                grid.AddAttribute(56, "md", 6);
                grid.AddAttribute(57, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudNumericField<decimal?>>(58);
                    item.AddAttribute(59, "Variant", Variant.Outlined);
                    item.AddAttribute(60, "Label", "QuantityInStock".Txt(UserContext));
                    item.AddAttribute(61, "Value", ingredient.QuantityInStock);
                    item.AddAttribute(62, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ingredient.QuantityInStock = value));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(64);
                grid.AddAttribute(65, "xs", 12);
                grid.AddAttribute(66, "md", 12);
                grid.AddAttribute(67, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<QuantityTypeSelect>(68);
                    item.AddAttribute(69, "Variant", Variant.Outlined);
                    item.AddAttribute(70, "Label", "StockMeasureQuantityType".Txt(UserContext));
                    item.AddAttribute(71, "Value", ingredient.QuantityType);
                    // QuantityTypeSelect takes its own delegate type rather than an EventCallback,
                    // so setting QuantityType here does not by itself re-render this dialog. Apart
                    // from the select's own Value, nothing in the dialog reads QuantityType, so
                    // the value simply waits in the ingredient until Close returns it.
                    item.AddAttribute(72, "OnChanged", new QuantityTypeSelect.QuantityTypeChanged((QuantityType? e) => ingredient.QuantityType = e));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(73, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(74);
            actions.AddAttribute(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            actions.AddAttribute(76, "Variant", Variant.Filled);
            actions.AddAttribute(77, "Color", Color.Primary);
            actions.AddAttribute(78, "ChildContent", (RenderFragment)(text =>
                text.AddContent(79, ingredient.Id == 0 ? "Add".Txt(UserContext) : "Modify".Txt(UserContext))));
            actions.CloseComponent();

            actions.OpenComponent<MudButton>(81);
            actions.AddAttribute(82, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddAttribute(83, "Variant", Variant.Outlined);
            actions.AddAttribute(84, "ChildContent", (RenderFragment)(text =>
                text.AddContent(85, "Cancel".Txt(UserContext))));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Only the name is checked: null or "" keeps the dialog open with an error snackbar, while a
    /// name made only of spaces passes. On success, the same ingredient object with all edits
    /// applied is the Ok result.
    /// </summary>
    void Close()
    {
        if (string.IsNullOrEmpty(ingredient.Name))
        {
            Snackbar.Add("IngredientNameCannotBeEmpty".Txt(UserContext), Severity.Error);
            return;
        }
        MudDialog.Close(DialogResult.Ok(ingredient));
    }
    /// <summary>
    /// Ends the dialog as cancelled with no data; edits already written into ingredient are not
    /// undone here.
    /// </summary>
    void Cancel() => MudDialog.Cancel();
}

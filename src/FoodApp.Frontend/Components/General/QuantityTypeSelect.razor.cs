/*
 * Wraps a MudSelect over nullable QuantityType values and lists a fixed set of ten units, each
 * labeled through Txt with the injected UserContext, with an optional empty choice before them. A
 * selection goes from MudSelect's ValueChanged into OnValueChanged, which stores it in Value and
 * forwards it to the parent through the OnChanged delegate. This component is the EventCallback
 * receiver, so it re-renders and passes the stored Value back down to the select.
 */
using FoodApp.Shared.Dto;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace FoodApp.Frontend.Components.General;

public class QuantityTypeSelect : ComponentBase
{
    [Inject] UserContext UserContext { get; set; }
    
    /// <summary>
    /// The current selection, read from the parent and also written locally by OnValueChanged; a
    /// parent re-render that supplies Value replaces the local write.
    /// </summary>
    [Parameter] public QuantityType? Value { get; set; }
    /// <summary>
    /// When true, which is the default, a null entry labeled SelectAUnit is listed first so the
    /// selection can be cleared.
    /// </summary>
    [Parameter] public bool IsNullable { get; set; } = true;
    [Parameter] public Variant Variant { get; set; }
    [Parameter] public string? Label { get; set; }
    
    /// <summary>
    /// A plain delegate rather than an EventCallback, so invoking it does not by itself re-render
    /// the parent; the handler must do that if the parent's markup depends on the value.
    /// </summary>
    [Parameter] public QuantityTypeChanged? OnChanged { get; set; }
    
    public delegate void QuantityTypeChanged(QuantityType? quantityType);
    
    /// <summary>
    /// Stores the value before notifying the parent, so this component's next render already shows
    /// the new selection even if the parent ignores it; a null OnChanged is skipped.
    /// </summary>
    private void OnValueChanged(QuantityType? quantityType)
    {
        Value = quantityType;
        OnChanged?.Invoke(quantityType);
    }
    
    /// <summary>
    /// Every option is a MudSelectItem typed on QuantityType?, the same type as the select, so the
    /// null entry and the enum entries share one item type.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<QuantityType?>>(0);
        builder.AddComponentParameter(1, "ValueChanged", EventCallback.Factory.Create<QuantityType?>(this, OnValueChanged));
        builder.AddComponentParameter(2, "Value", Value);
        builder.AddComponentParameter(3, "Variant", Variant);
        builder.AddComponentParameter(4, "Label", Label);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(items =>
        {
            if (IsNullable)
            {
                items.OpenComponent<MudSelectItem<QuantityType?>>(6);
                // The cast gives the null literal the nullable enum type so the value matches
                // MudSelectItem<QuantityType?>.Value.
                items.AddComponentParameter(7, "Value", (QuantityType?)null);
                items.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, LanguagesExtensions.Txt("SelectAUnit", UserContext))));
                items.CloseComponent();
            }
            // These items always render, and their sequence numbers stay fixed whether or not the
            // null entry (6–9) is present, so toggling IsNullable adds or removes only that one
            // entry in the diff.
            items.OpenComponent<MudSelectItem<QuantityType?>>(10);
            // The dropdown shows items in this order: Cup, Gram, Ml, Oz, Tbsp, Tsp, Unit, Kg, Lb,
            // Liter. Each label is its own Txt key and can differ from the enum name; for example
            // Ml is labeled with the key "Milliliter" and Tbsp with "Tablespoon".
            items.AddComponentParameter(11, "Value", QuantityType.Cup);
            items.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, LanguagesExtensions.Txt("Cup", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(14, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(15);
            items.AddComponentParameter(16, "Value", QuantityType.Gram);
            items.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, LanguagesExtensions.Txt("Gram", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(19, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(20);
            items.AddComponentParameter(21, "Value", QuantityType.Ml);
            items.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, LanguagesExtensions.Txt("Milliliter", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(24, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(25);
            items.AddComponentParameter(26, "Value", QuantityType.Oz);
            items.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, LanguagesExtensions.Txt("Ounce", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(29, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(30);
            items.AddComponentParameter(31, "Value", QuantityType.Tbsp);
            items.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, LanguagesExtensions.Txt("Tablespoon", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(34, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(35);
            items.AddComponentParameter(36, "Value", QuantityType.Tsp);
            items.AddAttribute(37, "ChildContent", (RenderFragment)(text => text.AddContent(38, LanguagesExtensions.Txt("Teaspoon", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(39, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(40);
            items.AddComponentParameter(41, "Value", QuantityType.Unit);
            items.AddAttribute(42, "ChildContent", (RenderFragment)(text => text.AddContent(43, LanguagesExtensions.Txt("Unit", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(44, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(45);
            items.AddComponentParameter(46, "Value", QuantityType.Kg);
            items.AddAttribute(47, "ChildContent", (RenderFragment)(text => text.AddContent(48, LanguagesExtensions.Txt("Kilogram", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(49, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(50);
            items.AddComponentParameter(51, "Value", QuantityType.Lb);
            items.AddAttribute(52, "ChildContent", (RenderFragment)(text => text.AddContent(53, LanguagesExtensions.Txt("Pound", UserContext))));
            items.CloseComponent();
            items.AddMarkupContent(54, "\n    ");
            items.OpenComponent<MudSelectItem<QuantityType?>>(55);
            items.AddComponentParameter(56, "Value", QuantityType.Liter);
            items.AddAttribute(57, "ChildContent", (RenderFragment)(text => text.AddContent(58, LanguagesExtensions.Txt("Liter", UserContext))));
            items.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

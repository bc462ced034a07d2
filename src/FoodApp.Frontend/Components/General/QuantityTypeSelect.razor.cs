using FoodApp.Shared.Dto;
using FoodApp.Shared.Enums;
using FoodApp.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace FoodApp.Frontend.Components.General;

public class QuantityTypeSelect : ComponentBase
{
    [Inject] UserContext UserContext { get; set; }
    
    [Parameter] public QuantityType? Value { get; set; }
    [Parameter] public bool IsNullable { get; set; } = true;
    [Parameter] public Variant Variant { get; set; }
    [Parameter] public string? Label { get; set; }
    
    [Parameter] public QuantityTypeChanged? OnChanged { get; set; }
    
    public delegate void QuantityTypeChanged(QuantityType? quantityType);
    
    private void OnValueChanged(QuantityType? quantityType)
    {
        Value = quantityType;
        OnChanged?.Invoke(quantityType);
    }
    
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        {
            __builder.OpenComponent<global::MudBlazor.MudSelect<global::FoodApp.Shared.Enums.QuantityType?>>(0);
            __builder.AddComponentParameter(1, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::FoodApp.Shared.Enums.QuantityType?>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::FoodApp.Shared.Enums.QuantityType?>(this, new System.Action<global::FoodApp.Shared.Enums.QuantityType?>(OnValueChanged))));
            __builder.AddComponentParameter(2, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(Value));
            __builder.AddComponentParameter(3, "Variant", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(Variant));
            __builder.AddComponentParameter(4, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Label));
            __builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                if (IsNullable)
                {
                    {
                        __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(6);
                        __builder2.AddComponentParameter(7, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)null)));
                        __builder2.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                        {
                            __builder3.AddContent(9, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("SelectAUnit", UserContext));
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                }
                {
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(10);
                    __builder2.AddComponentParameter(11, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Cup)));
                    __builder2.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(13, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Cup", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(14, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(15);
                    __builder2.AddComponentParameter(16, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Gram)));
                    __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(18, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Gram", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(19, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(20);
                    __builder2.AddComponentParameter(21, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Ml)));
                    __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(23, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Milliliter", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(24, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(25);
                    __builder2.AddComponentParameter(26, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Oz)));
                    __builder2.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(28, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Ounce", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(29, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(30);
                    __builder2.AddComponentParameter(31, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Tbsp)));
                    __builder2.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(33, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Tablespoon", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(34, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(35);
                    __builder2.AddComponentParameter(36, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Tsp)));
                    __builder2.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(38, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Teaspoon", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(39, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(40);
                    __builder2.AddComponentParameter(41, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Unit)));
                    __builder2.AddAttribute(42, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(43, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Unit", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(44, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(45);
                    __builder2.AddComponentParameter(46, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Kg)));
                    __builder2.AddAttribute(47, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(48, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Kilogram", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(49, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(50);
                    __builder2.AddComponentParameter(51, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Lb)));
                    __builder2.AddAttribute(52, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(53, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Pound", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(54, "\n    ");
                    __builder2.OpenComponent<global::MudBlazor.MudSelectItem<global::FoodApp.Shared.Enums.QuantityType?>>(55);
                    __builder2.AddComponentParameter(56, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::FoodApp.Shared.Enums.QuantityType?>(((global::FoodApp.Shared.Enums.QuantityType?)QuantityType.Liter)));
                    __builder2.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(58, FoodApp.Shared.Interfaces.LanguagesExtensions.Txt("Liter", UserContext));
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
            ));
            __builder.CloseComponent();
        }
    }
}

/*
 * Builds a nutrition-facts card from a NutritionnalValuesDto, in the same MudBlazor paper layout
 * and row order as NutritionnalValues. The title and quantity description are taken straight from
 * the DTO. Every label is obtained from LanguagesExtensions.Txt using a fixed key and the injected
 * UserContext, and every number goes through Value. Value formats decimals to at most three places
 * and turns a null amount into a "--" placeholder. The DTO parameter and the injected context are
 * the only inputs, and both are read when the paper's child content renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using FoodApp.Shared.Interfaces;
using MudBlazor;

namespace FoodApp.Frontend.Components;

public class NutritionnalValuesView : ComponentBase
{
    /// <summary>
    /// Can still be null despite the default! initializer. Every read uses ?., so a null DTO gives
    /// an empty title and description and "--" for every number.
    /// </summary>
    [Parameter]
    public NutritionnalValuesDto Nv { get; set; } = default!;

    /// <summary>
    /// Filled by dependency injection. It is only passed unchanged to each Txt call and is never
    /// read directly here.
    /// </summary>
    [Inject]
    public UserContext UserContext { get; set; } = default!;

    /// <summary>
    /// Formats one nullable amount with the custom pattern #0.###, which gives at least one integer
    /// digit and up to three decimals with trailing zeros dropped. For example, 12.50m gives 12.5,
    /// 3m gives 3, 0.12345m gives 0.123 and 0.0004m gives 0. ToString uses the current culture, so
    /// the decimal separator follows it, for example a comma under a French culture.
    /// </summary>
    public string Value(decimal? value)
    {
        // Null means the amount is unknown, which is different from zero: 0m formats as 0, while
        // null shows "--".
        if (value == null)
        {
            return "--";
        }

        return value.Value.ToString("#0.###");
    }

    /// <summary>
    /// The builder's integer arguments are diff sequence numbers that must stay fixed per call
    /// site, unique and increasing. They run higher than in NutritionnalValues because every
    /// labelled row here emits extra frames for its strong element and its space.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 5);
        builder.AddComponentParameter(2, "Class", "pa-4 nutrition-facts");
        // The ChildContent delegate runs when MudPaper renders its children, so Nv and UserContext
        // are read at that moment, once per render of the paper.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(4);
            paper.AddComponentParameter(5, "Typo", Typo.h5);
            paper.AddComponentParameter(6, "Class", "nutrition-facts-title");
            paper.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
            {
                // The title and description are shown exactly as stored, without Value formatting;
                // a null renders as empty text.
                text.AddContent(8, Nv?.Title);
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(9, "\n    ");

            paper.OpenComponent<MudText>(10);
            paper.AddComponentParameter(11, "Typo", Typo.subtitle2);
            paper.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(13, Nv?.QuantityDescription);
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(14, "\n    ");

            paper.OpenComponent<MudDivider>(15);
            paper.AddComponentParameter(16, "Style", "height: 3px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(17, "\n    \n    ");

            paper.OpenComponent<MudText>(18);
            paper.AddComponentParameter(19, "Typo", Typo.h6);
            paper.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
            {
                // The calories label is plain text with no strong element and no unit after the
                // number.
                text.AddContent(21, LanguagesExtensions.Txt("Calories", UserContext));
                text.AddContent(22, " ");
                text.AddContent(23, Value(Nv?.Calories));
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(24, "\n    \n    ");

            paper.OpenComponent<MudDivider>(25);
            paper.AddComponentParameter(26, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(27, "\n    ");

            paper.OpenComponent<MudText>(28);
            paper.AddAttribute(29, "ChildContent", (RenderFragment)(text =>
            {
                // The label is wrapped in a strong element opened with OpenElement and filled by
                // AddContent. That way the looked-up text is HTML-encoded rather than inserted as
                // raw markup. The element is closed before the value frames, so the number sits
                // outside the bold text.
                text.OpenElement(30, "strong");
                text.AddContent(31, LanguagesExtensions.Txt("Fat", UserContext));
                text.CloseElement();
                // The space between label and value is a separate frame, while the unit literal
                // after the value brings its own surrounding spaces.
                text.AddContent(32, " ");
                text.AddContent(33, Value(Nv?.Fats));
                text.AddContent(34, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(35, "\n\n    ");

            paper.OpenComponent<MudDivider>(36);
            paper.AddComponentParameter(37, "Style", "height: 3px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(38, "\n    ");

            paper.OpenComponent<MudText>(39);
            paper.AddAttribute(40, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(41, "strong");
                text.AddContent(42, LanguagesExtensions.Txt("Carbohydrate", UserContext));
                text.CloseElement();
                text.AddContent(43, " ");
                text.AddContent(44, Value(Nv?.Carbohydrates));
                text.AddContent(45, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(46, "\n    ");

            paper.OpenComponent<MudText>(47);
            paper.AddAttribute(48, "ChildContent", (RenderFragment)(text =>
            {
                // These are sub-rows of carbohydrate: they start with a plain dash and have no
                // strong element, as in the other card.
                text.AddContent(49, " - ");
                text.AddContent(50, LanguagesExtensions.Txt("Fiber", UserContext));
                text.AddContent(51, " ");
                text.AddContent(52, Value(Nv?.Fiber));
                text.AddContent(53, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(54, "\n    ");

            paper.OpenComponent<MudText>(55);
            paper.AddAttribute(56, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(57, " - ");
                text.AddContent(58, LanguagesExtensions.Txt("Sugars", UserContext));
                text.AddContent(59, " ");
                text.AddContent(60, Value(Nv?.Sugar));
                text.AddContent(61, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(62, "\n\n    ");

            paper.OpenComponent<MudDivider>(63);
            paper.AddComponentParameter(64, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(65, "\n    ");

            paper.OpenComponent<MudText>(66);
            paper.AddAttribute(67, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(68, "strong");
                // The lookup key is the plural Proteins, even though the value comes from Protein.
                // Each key is an independent literal passed to Txt.
                text.AddContent(69, LanguagesExtensions.Txt("Proteins", UserContext));
                text.CloseElement();
                text.AddContent(70, " ");
                text.AddContent(71, Value(Nv?.Protein));
                text.AddContent(72, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(73, "\n\n    ");

            paper.OpenComponent<MudDivider>(74);
            paper.AddComponentParameter(75, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(76, "\n    ");

            paper.OpenComponent<MudText>(77);
            paper.AddAttribute(78, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(79, "strong");
                text.AddContent(80, LanguagesExtensions.Txt("Cholesterol", UserContext));
                text.CloseElement();
                text.AddContent(81, " ");
                text.AddContent(82, Value(Nv?.Cholesterol));
                // Cholesterol and sodium use mg, while the rows above them use g. The unit
                // literals are appended after Value and are not passed through Txt.
                text.AddContent(83, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(84, "\n\n    ");

            paper.OpenComponent<MudDivider>(85);
            paper.AddComponentParameter(86, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(87, "\n    ");

            paper.OpenComponent<MudText>(88);
            paper.AddAttribute(89, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(90, "strong");
                text.AddContent(91, LanguagesExtensions.Txt("Sodium", UserContext));
                text.CloseElement();
                text.AddContent(92, " ");
                text.AddContent(93, Value(Nv?.Sodium));
                text.AddContent(94, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(95, "\n    \n    ");

            paper.OpenComponent<MudDivider>(96);
            paper.AddComponentParameter(97, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(98, "\n    ");

            paper.OpenComponent<MudText>(99);
            paper.AddAttribute(100, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(101, "strong");
                // The vitamin keys are single words such as VitaminA. The vitamin rows have no
                // dividers between them and form one final group.
                text.AddContent(102, LanguagesExtensions.Txt("VitaminA", UserContext));
                text.CloseElement();
                text.AddContent(103, " ");
                text.AddContent(104, Value(Nv?.VitaminA));
                text.AddContent(105, " ug ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(106, "\n    ");

            paper.OpenComponent<MudText>(107);
            paper.AddAttribute(108, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(109, "strong");
                text.AddContent(110, LanguagesExtensions.Txt("VitaminC", UserContext));
                text.CloseElement();
                text.AddContent(111, " ");
                text.AddContent(112, Value(Nv?.VitaminC));
                text.AddContent(113, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(114, "\n    ");

            paper.OpenComponent<MudText>(115);
            paper.AddAttribute(116, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(117, "strong");
                text.AddContent(118, LanguagesExtensions.Txt("VitaminD", UserContext));
                text.CloseElement();
                text.AddContent(119, " ");
                text.AddContent(120, Value(Nv?.VitaminD));
                text.AddContent(121, " ug ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(122, "\n    ");

            paper.OpenComponent<MudText>(123);
            paper.AddAttribute(124, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(125, "strong");
                text.AddContent(126, LanguagesExtensions.Txt("VitaminE", UserContext));
                text.CloseElement();
                text.AddContent(127, " ");
                text.AddContent(128, Value(Nv?.VitaminE));
                text.AddContent(129, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(130, "\n    ");

            paper.OpenComponent<MudText>(131);
            paper.AddAttribute(132, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(133, "strong");
                text.AddContent(134, LanguagesExtensions.Txt("VitaminB6", UserContext));
                text.CloseElement();
                text.AddContent(135, " ");
                text.AddContent(136, Value(Nv?.VitaminB6));
                text.AddContent(137, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(138, "\n    ");

            paper.OpenComponent<MudText>(139);
            paper.AddAttribute(140, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(141, "strong");
                text.AddContent(142, LanguagesExtensions.Txt("VitaminB12", UserContext));
                text.CloseElement();
                text.AddContent(143, " ");
                text.AddContent(144, Value(Nv?.VitaminB12));
                text.AddContent(145, " ug ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(146, "\n    ");

            paper.OpenComponent<MudText>(147);
            paper.AddAttribute(148, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenElement(149, "strong");
                // The label key FolicAcid is paired with the Folate value. Renaming the DTO
                // property therefore does not change which label text is looked up.
                text.AddContent(150, LanguagesExtensions.Txt("FolicAcid", UserContext));
                text.CloseElement();
                text.AddContent(151, " ");
                text.AddContent(152, Value(Nv?.Folate));
                text.AddContent(153, " ug ");
            }));
            paper.CloseComponent();
        }));
        // Closes the MudPaper opened at the top, pairing the single outer OpenComponent call.
        builder.CloseComponent();
    }
}

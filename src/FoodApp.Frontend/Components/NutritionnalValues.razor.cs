/*
 * Builds a nutrition-facts card for one Ingredient as a MudBlazor paper panel, using direct
 * RenderTreeBuilder calls instead of markup. The card has a title with the ingredient name and a
 * fixed per-100g subtitle, followed by a calories line. Below that come labelled rows for fat, for
 * carbohydrate with fibre and sugars beneath it, for protein, cholesterol and sodium, and for six
 * vitamins plus folate, with dividers between the groups. Each row is a MudText whose child
 * content is a nested render fragment. The only input is the Ingredient parameter, which every row
 * reads with null-conditional access while the paper's content renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using FoodApp.Shared.Dto;
using FoodApp.Shared.Entities;
using MudBlazor;

namespace FoodApp.Frontend.Components;

/// <summary>
/// The component holds no state of its own beyond its parameter, so each render rebuilds the same
/// tree shape and only the values change.
/// </summary>
public class NutritionnalValues : ComponentBase
{
    /// <summary>
    /// Supplied by the parent. The default! initializer only silences the nullable warning, so the
    /// property can still be null at render time. That is why every read below uses ?. and yields
    /// null content instead of throwing.
    /// </summary>
    [Parameter]
    public Ingredient Ingredient { get; set; } = default!;

    /// <summary>
    /// The first argument of each builder call is a sequence number that Blazor's diff uses to
    /// match frames between renders. Each call site keeps one fixed value that rises through the
    /// method. A new row must therefore get numbers that stay unique and keep the order, otherwise
    /// the diff cannot pair old and new frames correctly.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The paper opened here is closed only at the very end of the method, and everything in
        // between becomes its ChildContent.
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 5);
        builder.AddComponentParameter(2, "Class", "pa-4 nutrition-facts");
        // ChildContent is a delegate. Its body runs when MudPaper renders its children, against
        // that component's builder, so Ingredient is read at that moment and not while this method
        // runs.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(4);
            paper.AddComponentParameter(5, "Typo", Typo.h5);
            paper.AddComponentParameter(6, "Class", "nutrition-facts-title");
            paper.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
            {
                // If Ingredient or its Name is null, the title renders with no text.
                text.AddContent(8, Ingredient?.Name);
            }));
            paper.CloseComponent();
            // Plain whitespace text between sibling components. It forms its own frame and so
            // needs its own sequence number like any other content.
            paper.AddMarkupContent(9, "\n    ");

            paper.OpenComponent<MudText>(10);
            paper.AddComponentParameter(11, "Typo", Typo.subtitle2);
            paper.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
            {
                // The basis shown in the subtitle is a fixed literal and is not derived from
                // anything on the Ingredient.
                text.AddContent(13, "Par 100g");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(14, "\n    ");

            // The 3px dividers, here and after the fat row, mark the heavier section breaks; the
            // other dividers are 1px.
            paper.OpenComponent<MudDivider>(15);
            paper.AddComponentParameter(16, "Style", "height: 3px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(17, "\n    \n    ");

            paper.OpenComponent<MudText>(18);
            paper.AddComponentParameter(19, "Typo", Typo.h6);
            paper.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(21, "Calories ");
                // The value is added through its default text conversion, so no rounding or
                // placeholder is applied. When Ingredient is null, only the label text is left.
                text.AddContent(22, Ingredient?.NvCalories);
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(23, "\n    \n    ");

            paper.OpenComponent<MudDivider>(24);
            paper.AddComponentParameter(25, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(26, "\n    ");

            paper.OpenComponent<MudText>(27);
            paper.AddAttribute(28, "ChildContent", (RenderFragment)(text =>
            {
                // The label goes in as raw markup so the strong tag renders as HTML. Only fixed
                // literals take this path; values from the Ingredient are added with AddContent.
                text.AddMarkupContent(29, "<strong>Fat</strong> ");
                text.AddContent(30, Ingredient?.NvFats);
                // The unit literal carries spaces on both sides. Units are hard-coded per row (g,
                // mg, ug) and are not read from the Ingredient.
                text.AddContent(31, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(32, "\n\n    ");

            paper.OpenComponent<MudDivider>(33);
            paper.AddComponentParameter(34, "Style", "height: 3px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(35, "\n    ");

            paper.OpenComponent<MudText>(36);
            paper.AddAttribute(37, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(38, "<strong>Carbohydrate</strong> ");
                text.AddContent(39, Ingredient?.NvCarbohydrates);
                text.AddContent(40, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(41, "\n    ");

            paper.OpenComponent<MudText>(42);
            paper.AddAttribute(43, "ChildContent", (RenderFragment)(text =>
            {
                // Fibre and sugars have no bold label and start with a dash, so they read as
                // sub-rows under carbohydrate.
                text.AddContent(44, " - Fibre ");
                text.AddContent(45, Ingredient?.NvFiber);
                text.AddContent(46, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(47, "\n    ");

            paper.OpenComponent<MudText>(48);
            paper.AddAttribute(49, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(50, " - Sugars ");
                text.AddContent(51, Ingredient?.NvSugar);
                text.AddContent(52, " g ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(53, "\n\n    ");

            paper.OpenComponent<MudDivider>(54);
            paper.AddComponentParameter(55, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(56, "\n    ");

            paper.OpenComponent<MudText>(57);
            paper.AddAttribute(58, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(59, "<strong>Protein</strong> ");
                text.AddContent(60, Ingredient?.NvProtein);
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
                // Cholesterol and sodium are labelled in mg, unlike the gram rows above them.
                text.AddMarkupContent(68, "<strong>Cholesterol</strong> ");
                text.AddContent(69, Ingredient?.NvCholesterol);
                text.AddContent(70, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(71, "\n\n    ");

            paper.OpenComponent<MudDivider>(72);
            paper.AddComponentParameter(73, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(74, "\n    ");

            paper.OpenComponent<MudText>(75);
            paper.AddAttribute(76, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(77, "<strong>Sodium</strong> ");
                text.AddContent(78, Ingredient?.NvSodium);
                text.AddContent(79, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(80, "\n    \n    ");

            paper.OpenComponent<MudDivider>(81);
            paper.AddComponentParameter(82, "Style", "height: 1px; margin: 8px 0;");
            paper.CloseComponent();
            paper.AddMarkupContent(83, "\n    ");

            paper.OpenComponent<MudText>(84);
            paper.AddAttribute(85, "ChildContent", (RenderFragment)(text =>
            {
                // The vitamin rows and the folate row follow each other with no dividers between
                // them, forming one group at the bottom of the card.
                text.AddMarkupContent(86, "<strong>Vitamin A</strong> ");
                text.AddContent(87, Ingredient?.NvVitaminA);
                text.AddContent(88, " ug ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(89, "\n    ");

            paper.OpenComponent<MudText>(90);
            paper.AddAttribute(91, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(92, "<strong>Vitamin C</strong> ");
                text.AddContent(93, Ingredient?.NvVitaminC);
                text.AddContent(94, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(95, "\n    ");

            paper.OpenComponent<MudText>(96);
            paper.AddAttribute(97, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(98, "<strong>Vitamin D</strong> ");
                text.AddContent(99, Ingredient?.NvVitaminD);
                text.AddContent(100, " ug ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(101, "\n    ");

            paper.OpenComponent<MudText>(102);
            paper.AddAttribute(103, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(104, "<strong>Vitamin E</strong> ");
                text.AddContent(105, Ingredient?.NvVitaminE);
                text.AddContent(106, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(107, "\n    ");

            paper.OpenComponent<MudText>(108);
            paper.AddAttribute(109, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(110, "<strong>Vitamin B6</strong> ");
                text.AddContent(111, Ingredient?.NvVitaminB6);
                text.AddContent(112, " mg ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(113, "\n    ");

            paper.OpenComponent<MudText>(114);
            paper.AddAttribute(115, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(116, "<strong>Vitamin B12</strong> ");
                text.AddContent(117, Ingredient?.NvVitaminB12);
                text.AddContent(118, " ug ");
            }));
            paper.CloseComponent();
            paper.AddMarkupContent(119, "\n    ");

            paper.OpenComponent<MudText>(120);
            paper.AddAttribute(121, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(122, "<strong>Folate</strong> ");
                text.AddContent(123, Ingredient?.NvFolate);
                text.AddContent(124, " ug ");
            }));
            paper.CloseComponent();
        }));
        // Closes the MudPaper opened at the top. Every Open call must be paired with exactly one
        // Close call, or the builder's frame structure is invalid.
        builder.CloseComponent();
    }
}

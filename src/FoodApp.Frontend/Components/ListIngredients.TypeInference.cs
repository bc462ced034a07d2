/*
 * Builds MudBlazor grid columns and a text field whose generic type arguments come from the values
 * passed in. Each static method receives a RenderTreeBuilder, a sequence number for the component
 * and one sequence number per parameter. It lets C# infer T, and TProperty where there is one,
 * from the typed arguments, then opens the closed generic component, adds each named parameter and
 * closes it. No state is kept between calls, since everything goes into the builder the caller
 * passes. Every method leaves the builder balanced because each open is matched by a close in the
 * same method.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

// The helpers that the Razor compiler writes for the generic components of ListIngredients (its BuildRenderTree calls them).
namespace __Blazor.FoodApp.Frontend.Components.ListIngredients
{
    internal static class TypeInference
    {
        /// <summary>
        /// T is inferred from both Value and ValueChanged, so the value must have the same type as
        /// the callback's argument; a mismatch fails at the call when compiling, not at run time.
        /// </summary>
        public static void CreateMudTextField_0<T>(RenderTreeBuilder __builder, int seq, int __seq0, string __arg0, int __seq1, Margin __arg1,
            int __seq2, double __arg2, int __seq3, Variant __arg3, int __seq4, T __arg4, int __seq5, string __arg5, int __seq6, string __arg6,
            int __seq7, EventCallback<T> __arg7)
        {
            // Component parameters must follow the open frame directly, before any other frame.
            // The sequence numbers the caller gives for them should stay the same from one render
            // to the next so Blazor's diff can match the frames.
            __builder.OpenComponent<MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Style", __arg0);
            __builder.AddComponentParameter(__seq1, "Margin", __arg1);
            __builder.AddComponentParameter(__seq2, "DebounceInterval", __arg2);
            __builder.AddComponentParameter(__seq3, "Variant", __arg3);
            __builder.AddComponentParameter(__seq4, "Value", __arg4);
            __builder.AddComponentParameter(__seq5, "Placeholder", __arg5);
            __builder.AddComponentParameter(__seq6, "Class", __arg6);
            __builder.AddComponentParameter(__seq7, "ValueChanged", __arg7);
            // Closes the frame opened above; without it, later frames would be nested inside the
            // text field.
            __builder.CloseComponent();
        }

        /// <summary>
        /// TProperty comes from the return type of the Property lambda, and T from both the
        /// lambda's input and the CellTemplate's CellContext&lt;T&gt;, so the template must be
        /// written for the same row type as the expression. CellTemplate gives the cell its own
        /// content instead of the property's plain value.
        /// </summary>
        public static void CreatePropertyColumn_1<T, TProperty>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, Expression<Func<T, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, RenderFragment<CellContext<T>> __arg2)
        {
            __builder.OpenComponent<PropertyColumn<T, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.AddComponentParameter(__seq2, "CellTemplate", __arg2);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Same frames as CreatePropertyColumn_1 but without a CellTemplate, so the column shows
        /// the property value the way the grid does by default.
        /// </summary>
        public static void CreatePropertyColumn_2<T, TProperty>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, Expression<Func<T, TProperty>> __arg0, int __seq1, string __arg1)
        {
            __builder.OpenComponent<PropertyColumn<T, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Required is a plain bool and is always sent. Groupable is a bool?, and a null is still
        /// passed as a parameter value, so the column receives null rather than keeping its own
        /// default.
        /// </summary>
        public static void CreatePropertyColumn_3<T, TProperty>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, Expression<Func<T, TProperty>> __arg0, int __seq1, bool __arg1, int __seq2, string __arg2, int __seq3, bool? __arg3)
        {
            __builder.OpenComponent<PropertyColumn<T, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Required", __arg1);
            __builder.AddComponentParameter(__seq2, "Title", __arg2);
            __builder.AddComponentParameter(__seq3, "Groupable", __arg3);
            __builder.CloseComponent();
        }

        public static void CreatePropertyColumn_4<T, TProperty>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, Expression<Func<T, TProperty>> __arg0, int __seq1, string __arg1, int __seq2, bool? __arg2,
            int __seq3, RenderFragment<CellContext<T>> __arg3)
        {
            __builder.OpenComponent<PropertyColumn<T, TProperty>>(seq);
            __builder.AddComponentParameter(__seq0, "Property", __arg0);
            __builder.AddComponentParameter(__seq1, "Title", __arg1);
            __builder.AddComponentParameter(__seq2, "Groupable", __arg2);
            __builder.AddComponentParameter(__seq3, "CellTemplate", __arg3);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Has the same signature as CreatePropertyColumn_3 and forwards every argument to it
        /// unchanged, so the frames it writes are the same.
        /// </summary>
        public static void CreatePropertyColumn_5<T, TProperty>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, Expression<Func<T, TProperty>> __arg0, int __seq1, bool __arg1, int __seq2, string __arg2, int __seq3, bool? __arg3)
            => CreatePropertyColumn_3(__builder, seq, __syntheticArg0, __seq0, __arg0, __seq1, __arg1, __seq2, __arg2, __seq3, __arg3);

        /// <summary>
        /// Forwards unchanged to CreatePropertyColumn_3, like CreatePropertyColumn_5.
        /// </summary>
        public static void CreatePropertyColumn_6<T, TProperty>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, Expression<Func<T, TProperty>> __arg0, int __seq1, bool __arg1, int __seq2, string __arg2, int __seq3, bool? __arg3)
            => CreatePropertyColumn_3(__builder, seq, __syntheticArg0, __seq0, __arg0, __seq1, __arg1, __seq2, __arg2, __seq3, __arg3);

        /// <summary>
        /// Forwards unchanged to CreatePropertyColumn_3, like CreatePropertyColumn_5.
        /// </summary>
        public static void CreatePropertyColumn_7<T, TProperty>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, Expression<Func<T, TProperty>> __arg0, int __seq1, bool __arg1, int __seq2, string __arg2, int __seq3, bool? __arg3)
            => CreatePropertyColumn_3(__builder, seq, __syntheticArg0, __seq0, __arg0, __seq1, __arg1, __seq2, __arg2, __seq3, __arg3);

        /// <summary>
        /// With no Property expression, T can only be inferred from the CellContext&lt;T&gt; of
        /// CellTemplate, which therefore decides the row type. Sortable and Filterable are nullable
        /// and are passed as given, null included.
        /// </summary>
        public static void CreateTemplateColumn_8<T>(RenderTreeBuilder __builder, int seq, object __syntheticArg0,
            int __seq0, string __arg0, int __seq1, bool? __arg1, int __seq2, bool? __arg2, int __seq3, string __arg3,
            int __seq4, RenderFragment<CellContext<T>> __arg4)
        {
            __builder.OpenComponent<TemplateColumn<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Title", __arg0);
            __builder.AddComponentParameter(__seq1, "Sortable", __arg1);
            __builder.AddComponentParameter(__seq2, "Filterable", __arg2);
            __builder.AddComponentParameter(__seq3, "Style", __arg3);
            __builder.AddComponentParameter(__seq4, "CellTemplate", __arg4);
            __builder.CloseComponent();
        }
    }
}

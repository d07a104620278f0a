// Stands in for the helper the Razor compiler generates beside a component's code when it infers a generic component's
// type argument: EBillsPieChartWidget.razor.cs is that compiler's output and calls it for its Select2 filter, but the
// generated helper was not kept. It renders Select2<TItem> with the values in the order the call passes them.
using Metronic.Components.Forms;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace __Blazor.QuateNor.Client.Widgets.Charts.EBillsPieChartWidget
{
    internal static class TypeInference
    {
        /// <summary>The filter box: its first selection, width, minimum width, search box hidden, items, change callback and reference.</summary>
        public static void CreateSelect2_0<TItem>(RenderTreeBuilder __builder, int seq, int __seq0, object __arg0, int __seq1, Width __arg1,
            int __seq2, WidthMin __arg2, int __seq3, bool __arg3, int __seq4, IEnumerable<TItem> __arg4, int __seq5, EventCallback<TItem> __arg5,
            int __seq6, Action<Select2<TItem>> __arg6)
        {
            __builder.OpenComponent<Select2<TItem>>(seq);
            __builder.AddComponentParameter(__seq0, nameof(Select2<TItem>.DefaultValue), __arg0);
            __builder.AddComponentParameter(__seq1, nameof(Select2<TItem>.Width), __arg1);
            __builder.AddComponentParameter(__seq2, nameof(Select2<TItem>.WidthMin), __arg2);
            __builder.AddComponentParameter(__seq3, nameof(Select2<TItem>.HideSearch), __arg3);
            __builder.AddComponentParameter(__seq4, nameof(Select2<TItem>.Data), __arg4);
            __builder.AddComponentParameter(__seq5, nameof(Select2<TItem>.OnChange), __arg5);
            __builder.AddComponentReferenceCapture(__seq6, __value => __arg6((Select2<TItem>)__value));
            __builder.CloseComponent();
        }
    }
}

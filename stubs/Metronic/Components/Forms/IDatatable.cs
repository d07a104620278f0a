// Part of the stand-in for the Metronic Datatable: what its columns see of the table they sit in.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Metronic.Components.Forms;

internal interface IDatatable : IHandleEvent
{
    void AddColumn(DataColumn column);
    void RemoveColumn(DataColumn column);
}

/// <summary>
/// Renders its content after the components placed before it have taken their parameters: the Datatable puts its
/// columns first and its rows in one of these, so the rows always use the columns' current parameters.
/// </summary>
internal sealed class DeferredContent : ComponentBase
{
    [Parameter] public RenderFragment? Content { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Content);
}

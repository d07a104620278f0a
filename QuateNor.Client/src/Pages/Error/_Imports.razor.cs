/*
 * Component with an injected theme service whose render method emits nothing, so placing it
 * renders no output.
 */
using Metronic.Keenthemes.Libs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QuateNor.Client.Pages.Error;

public class _Imports : ComponentBase
{
    [Inject] private IKTTheme KTTheme { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }
}

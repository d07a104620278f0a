/*
 * Declares an empty component class with no members. Inheriting ComponentBase without overriding
 * BuildRenderTree means it renders nothing, and the using directives only affect code in this
 * file.
 */
using Microsoft.AspNetCore.Components;
using Metronic.Keenthemes.Libs;
using Metronic.Enums;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Typography;
using Math = System.Math;
using Microsoft.AspNetCore.Components.Forms;
using Metronic.Components.Forms;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using QuateNor.Client.Components;
using QuateNor.Shared.Models.Debts;
using Microsoft.AspNetCore.Components.Web;

namespace QuateNor.Client.Widgets
{
    public class _Imports : ComponentBase
    {
    }
}

using Microsoft.AspNetCore.Components;
using Metronic.Keenthemes.Libs;
using Metronic.Enums;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Typography;
using Metronic.Components.Widgets.Buttons;
using Math = System.Math;
using Metronic.Interfaces.Widgets;
using Metronic.Components.Tables;
using Microsoft.AspNetCore.Components.Forms;
using Metronic.Components.Forms;
using Microsoft.JSInterop;
using System.ComponentModel.DataAnnotations;
using QuateNor.Client.Components;
using QuateNor.Shared.CultureResources;
using QuateNor.Shared.Models.Account.Messages;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Models.Scrapper;
using Microsoft.AspNetCore.Components.Web;
using QuateNor.Shared.Models.LiveQuestions;

namespace QuateNor.Client.Widgets
{
    public class _Imports : ComponentBase
    {
    }
}

/*
 * Renders a card that shows debt balances as a donut chart, with one slice per display group of
 * debt types. The body has three states. A null Data gives an empty fixed-height body. An empty
 * Data gives a placeholder image, picked by the cascaded period filter, plus a no-debts text. Any
 * groupings give the chart, which is fed by GetPieFilling; that method maps each debt type to a
 * color and group name through GetColorAndGroupNameFromDebtType and sums balances per name. The
 * card is blocked on its first render, and Block and Unblock let callers toggle that overlay by
 * the card's id.
 */
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.Debt;
using Metronic.Components.ApexCharts;
using Metronic.Components.Containers;
using Metronic.Components.Models;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Text.Json;
using QuateNor.Client.Components;
using QuateNor.Shared.Enums;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Charts;

public class DebtsPieChartWidget : ApplicationComponent {

  /// <summary>
  /// Supplied by an ancestor that cascades a value named PeriodFilter; it is read only when Data is
  /// empty, to choose between the two placeholder images.
  /// </summary>
  [CascadingParameter(Name = "PeriodFilter")] public FilterPeriod FilterPeriodValue { get; set; }

  /// <summary>
  /// Null and empty are distinct states: null renders a body with no content, while an empty list
  /// renders the no-debts placeholder. Several groupings may end up in one slice, see
  /// GetPieFilling.
  /// </summary>
  [Parameter] public List<IGrouping<DebtType, DebtsDto>>? Data { get; set; }

  /// <summary>
  /// Sequence numbers are unique across all branches so the renderer can diff each branch by its
  /// own positions; any new element needs a number not used elsewhere in this method.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder) {
    builder.OpenComponent<Card>(0);
    // The same id is passed to the BlockUI calls below, so the overlay only finds this card while
    // both strings match.
    builder.AddComponentParameter(1, "Id", "debts-pieChart");
    builder.AddComponentParameter(2, "FlushBorders", true);
    builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder => {
      cardBuilder.OpenComponent<CardHeader>(4);
      cardBuilder.AddComponentParameter(5, "Classes", new Enum[] { Padding.pt_3, Display.d_flex, AlignItems.align_items_start, Margin.mb_5 });
      cardBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(headerBuilder => {
        headerBuilder.OpenComponent<CardTitle>(7);
        headerBuilder.AddComponentParameter(8, "Classes", new Enum[] { FontWeight.fw_bold, TextColor.text_gray_900, Padding.pt_2 });
        headerBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(titleBuilder => {
          titleBuilder.AddContent(10, LocalResources.sOlderDebts);
        }));
        headerBuilder.CloseComponent();
      }));
      cardBuilder.CloseComponent();

      // A null Data falls through to the third, empty body further down; only a non-null list
      // reaches the emptiness test.
      if(Data is not null) {
        if(Data?.Any() == true) {
          cardBuilder.OpenComponent<CardBody>(11);
          cardBuilder.AddComponentParameter(12, "Classes", new Enum[] { Display.d_flex, AlignItems.align_items_start, FlexDirection.flex_column, FlexGrow.flex_grow_1, Padding.pb_0, Padding.px_0, Height.h_250px, HeightMax.mh_250px, MarginNegative.mt_n5, MarginNegative.ms_n5, MarginNegative.mb_n5 });
          cardBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(bodyBuilder => {
            bodyBuilder.OpenComponent<PieChart>(14);
            bodyBuilder.AddComponentParameter(15, "Id", "debtsPieChart");
            bodyBuilder.AddComponentParameter(16, "Data", GetPieFilling());
            bodyBuilder.AddComponentParameter(17, "ChartOffsetY", -5);
            bodyBuilder.AddComponentParameter(18, "ChartOffsetX", 0);
            bodyBuilder.AddComponentParameter(19, "ChartCustomScale", 1.0);
            bodyBuilder.AddComponentParameter(20, "DonutRadius", 80);
            bodyBuilder.AddComponentParameter(21, "UseDonutMode", true);
            bodyBuilder.AddComponentParameter(22, "ChartWidth", "400");
            bodyBuilder.AddComponentParameter(23, "ChartHeight", "170");
            bodyBuilder.AddComponentParameter(24, "ItemMarginHorizontal", 0);
            bodyBuilder.AddComponentParameter(25, "ItemMarginVertical", 5);
            bodyBuilder.AddComponentParameter(26, "DataLabelsOffset", -5);
            bodyBuilder.AddComponentParameter(27, "LegendPosition", "right");
            bodyBuilder.AddComponentParameter(28, "LegendOffsetX", -8);
            bodyBuilder.AddComponentParameter(29, "LegendOffsetY", 0);
            bodyBuilder.AddComponentParameter(30, "LegendFontSize", "12px");
            bodyBuilder.AddComponentParameter(31, "TotalFontSize", "13px");
            bodyBuilder.AddComponentParameter(32, "ValueFontSize", "20px");
            bodyBuilder.AddComponentParameter(33, "LabelOffsetY", 17);
            bodyBuilder.AddComponentParameter(34, "ValueOffsetY", -17);
            bodyBuilder.AddComponentParameter(35, "LegendWidth", 200);
            bodyBuilder.AddComponentParameter(36, "TotalText", LocalResources.sTotal);
            bodyBuilder.CloseComponent();
          }));
          cardBuilder.CloseComponent();
        }
        else {
          cardBuilder.OpenComponent<CardBody>(37);
          cardBuilder.AddComponentParameter(38, "Classes", new Enum[] { Padding.pt_0, Height.h_200px, HeightMax.mh_200px });
          cardBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(bodyBuilder => {
            bodyBuilder.OpenComponent<Div>(40);
            bodyBuilder.AddComponentParameter(41, "Classes", new Enum[] { Display.d_flex, FlexDirection.flex_column, AlignItems.align_items_center, JustifyContent.justify_content_center });
            bodyBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(wrapperBuilder => {
              wrapperBuilder.OpenComponent<Div>(43);
              wrapperBuilder.AddComponentParameter(44, "Classes", new Enum[] { TextPosition.text_center, Padding.pb_10 });
              wrapperBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(imageBuilder => {
                // OverdueOnly gets its own image; every other period, including the enum's default
                // value, shows the check image.
                if(FilterPeriodValue == FilterPeriod.OverdueOnly) {
                  imageBuilder.OpenComponent<Img>(46);
                  imageBuilder.AddComponentParameter(47, "Src", "media/logos/no-debts-minus.png");
                  imageBuilder.AddComponentParameter(48, "Classes", new Enum[] { Width.w_100px });
                  imageBuilder.AddComponentParameter(49, "Alt", "no-debts");
                  imageBuilder.CloseComponent();
                }
                else {
                  imageBuilder.OpenComponent<Img>(50);
                  imageBuilder.AddComponentParameter(51, "Src", "media/logos/no-debts-check.png");
                  imageBuilder.AddComponentParameter(52, "Classes", new Enum[] { Width.w_100px });
                  imageBuilder.AddComponentParameter(53, "Alt", "no-debts");
                  imageBuilder.CloseComponent();
                }
              }));
              wrapperBuilder.CloseComponent();
              wrapperBuilder.OpenComponent<Div>(54);
              wrapperBuilder.AddComponentParameter(55, "Classes", new Enum[] { TextPosition.text_center, FontSize.fs_4, FontWeight.fw_bold, TextColor.text_gray_700 });
              wrapperBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(textBuilder => {
                textBuilder.AddContent(57, LocalResources.sNoDebts);
              }));
              wrapperBuilder.CloseComponent();
            }));
            bodyBuilder.CloseComponent();
          }));
          cardBuilder.CloseComponent();
        }
      }
      else {
        // Keeps the card at a fixed height while Data is still null, with neither chart nor
        // placeholder inside.
        cardBuilder.OpenComponent<CardBody>(58);
        cardBuilder.AddComponentParameter(59, "Classes", new Enum[] { Padding.pt_0, Height.h_200px, HeightMax.mh_200px });
        cardBuilder.CloseComponent();
      }
    }));
    builder.CloseComponent();
  }

  protected override async Task OnAfterRenderAsync(bool firstRender) {
    await base.OnAfterRenderAsync(firstRender);

    // On the first render the card is covered by the BlockUI overlay; within this class only
    // Unblock releases it, so the overlay stays until a caller invokes Unblock.
    if(firstRender) {
      await BlockUI.Block("debts-pieChart");
    }
  }

  public Task Block() {
    return BlockUI.Block("debts-pieChart");
  }

  public Task Unblock() {
    return BlockUI.Release("debts-pieChart");
  }

  #region Pie-Data

  /// <summary>
  /// Slices are keyed by group name rather than by debt type, so types sharing a name merge.
  /// Example: groupings AadeCurrent with balances 100 and 50, EfkaMainDebts with 200 and
  /// EfkaCurrentDebts with 30 give two slices, the Aade current one at 150 and the EFKA one at 230.
  /// Balances are summed as double.
  /// </summary>
  private List<PieData> GetPieFilling() {

    var pieFilling = new List<PieData>();
    if(Data is null) {return pieFilling;}

    if(Data?.Any() == true) {
      var group = new Dictionary<string, PieData>();
      foreach(var debtsGrouping in Data) {
        var key = GetColorAndGroupNameFromDebtType(debtsGrouping.Key).Item2;
        if(group.ContainsKey(key)) {
          var pieDataItem = group[key];
          
          // Only the amount grows here; the color stays the one set when the slice was created.
          pieDataItem.Data += debtsGrouping.Sum(x => (double)x.Balance);
        }
        else {
          var pieDataItem = new PieData();
          pieDataItem.Name = key;
          pieDataItem.Data = debtsGrouping.Sum(x => (double)x.Balance);
          // The color is taken once, from the first grouping that creates this name; for the EFKA
          // group every member type maps to danger anyway.
          pieDataItem.Color = GetColorAndGroupNameFromDebtType(debtsGrouping.Key).Item1;
          group[key] = pieDataItem;
        }
      }
      // Slices are appended in the dictionary's enumeration order.
      foreach(var item in group.Values.ToList()) {
        pieFilling.Add(item);
      }
    }
    return pieFilling;
  }
  
  /// <summary>
  /// Returns the color first and the name second; GetPieFilling reads Item2 as the merge key and
  /// Item1 as the slice color.
  /// </summary>
  private (KTColor, string) GetColorAndGroupNameFromDebtType(DebtType type) {
    KTColor color;
    string name;
    switch (type) {
      case DebtType.AadeCurrent:
        color = KTColor.primary;
        name = LocalResources.sAadeCurrent;
        break;
      case DebtType.AadeOnRegulation:
        color = KTColor.info;
        name = LocalResources.sAadeOnRegulation;
        break;
      case DebtType.KeaoCurrent:
        color = KTColor.warning;
        name = LocalResources.sKeaoDebts;
        break;
      case DebtType.KeaoOnRegulation:
        color = KTColor.success;
        name = LocalResources.sKeaoOnRegulation;
        break;
      // All five EFKA types share one color and one name, so they fold into a single slice.
      case DebtType.EfkaMainDebts:
      case DebtType.EfkaCurrentDebts:
      case DebtType.EfkaMainOnRegulation:
      case DebtType.EfkaSupplementaryDebts:
      case DebtType.EfkaSupplementaryOnRegulation:
        color = KTColor.danger;
        name = LocalResources.sEFKA;
        break;
      // Any other type gets an empty name, so all such types merge into one unnamed slice with the
      // secondary color.
      default:
        color = KTColor.secondary;
        name = "";
        break;
    }

    return (color, name);
  }

  #endregion

}

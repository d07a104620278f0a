/*
 * Renders a card that lists up to five debt amounts taken from the Data parameter. Each amount has
 * a localized label, is rounded to two places, is formatted for the current culture, and ends with
 * a euro sign. BuildRenderTree nests Card, CardBody and one Div per row through ChildContent
 * fragments. HasAmount decides both which rows appear and where dashed separators fall between
 * them. When Data is null or every amount equals zero, an image and a localized message replace
 * the rows. After the first render, OnAfterRenderAsync awaits Block once, and later renders skip
 * it.
 */
using System;
using System.Threading.Tasks;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Typography;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Widgets.Cards
{
    /// <summary>
    /// Debt summary card. Each non-zero amount in Data gets its own row, in a fixed order. When
    /// Data is null or all five amounts equal zero, an empty-state image and message are shown
    /// instead.
    /// </summary>
    public class CardWidget26 : KTComponent
    {
        /// <summary>
        /// The integers passed to each builder call are sequence numbers that Blazor uses to match
        /// this tree against the previous render. Each one must stay unique and constant for its
        /// position. Reusing or renumbering them makes the diff treat content as new and rebuild
        /// it.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The Card opened here is closed by the last CloseComponent in this method. Every
            // nested fragment below opens and closes its own components on its own builder. An
            // Open without its matching Close leaves the render tree unbalanced, so adding or
            // removing an element means adding or removing both calls together.
            __builder.OpenComponent<Metronic.Components.Containers.Card>(0);
            // Parameter names are plain strings that must match a parameter of the target
            // component. Blazor throws when it assigns a name the component does not declare,
            // unless that component captures unmatched values. TypeCheck only fixes the static
            // type of the argument and passes the value through unchanged.
            __builder.AddComponentParameter(1, "FlushBorders", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            // Classes is typed as Enum[], so one array can mix members of different enum types, as
            // the CardBody, row and empty-state arrays below do. A new array is built on every
            // render, so Card receives a fresh reference each time.
            __builder.AddComponentParameter(2, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1] { Height.H100 }));
            // The Id inherited from KTComponent is passed to Card as is, so the card carries the
            // same Id as this widget.
            __builder.AddComponentParameter(3, "Id", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(base.Id));
            // Everything inside the card goes through ChildContent. Card and CardBody only wrap
            // it; they add no logic of their own.
            __builder.AddAttribute(4, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2)
            {
                // CardBody is the single child of Card. Its Display.Flex and FlexDirection.Column
                // values stack everything added below in one column, whether rows and separators
                // or the empty state.
                __builder2.OpenComponent<Metronic.Components.Containers.CardBody>(5);
                __builder2.AddComponentParameter(6, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[2]
                {
                    Display.Flex,
                    FlexDirection.Column
                }));
                // This delegate runs when CardBody renders its content, not while BuildRenderTree
                // itself runs, so Data and HasAmount are read at that moment. Everything from here
                // on adds frames to __builder3, and the row branch and the empty-state branch
                // below are its only two outcomes.
                __builder2.AddAttribute(7, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
                {
                    // Shows the rows only when at least one amount differs from zero. The
                    // comparison is against 0M, so 0.00 and 0 are treated the same, because
                    // decimal equality ignores scale.
                    if (Data != null && !(Data.AadeCurrent == 0M && Data.AadeOnRegulation == 0M && Data.KeaoDebts == 0M && Data.KeaoOnRegulation == 0M && Data.Efka == 0M))
                    {
                        // The rows run in a fixed order: AadeCurrent, AadeOnRegulation, KeaoDebts,
                        // KeaoOnRegulation, Efka. Each row is skipped on its own when HasAmount is
                        // false.
                        if (HasAmount(Data.AadeCurrent))
                        {
                            // The row Div and everything inside it use sequence numbers 8 to 24,
                            // and its separator uses 25 to 27. Because these numbers stay fixed, a
                            // row that appears or disappears between renders is inserted or
                            // removed without disturbing the rows around it.
                            __builder3.OpenComponent<Metronic.Components.Containers.Div>(8);
                            __builder3.AddComponentParameter(9, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[4]
                            {
                                Display.Flex,
                                FlexAlign.Center,
                                TextColor.Muted,
                                FontSize.FS13
                            }));
                            // The row holds exactly two children: a Span with the label and a Div
                            // with the amount and its euro sign. Only whitespace markup separates
                            // them.
                            __builder3.AddAttribute(10, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4)
                            {
                                // The label Span is the first child of the row, so each row reads
                                // label first, then amount.
                                __builder4.OpenComponent<Metronic.Components.Typography.Span>(11);
                                __builder4.AddComponentParameter(12, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    FontWeight.Medium
                                }));
                                __builder4.AddAttribute(13, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    // The label comes from LocalResources, so its text follows the
                                    // resource culture.
                                    __builder5.AddContent(14, LocalResources.sAadeCurrent);
                                }));
                                __builder4.CloseComponent();
                                // AddMarkupContent inserts this string as raw markup without
                                // encoding. It holds only a line break and spaces, so it adds no
                                // visible text to the row.
                                __builder4.AddMarkupContent(15, "\r\n                    ");
                                // The amount Div is a sibling of the label Span inside the row.
                                // Its FontWeight.Bold and TextWrap.Wrap values apply to the number
                                // and the euro Span together.
                                __builder4.OpenComponent<Metronic.Components.Containers.Div>(16);
                                __builder4.AddComponentParameter(17, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[2]
                                {
                                    FontWeight.Bold,
                                    TextWrap.Wrap
                                }));
                                __builder4.AddAttribute(18, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    // builder is the same object as __builder5 under a second
                                    // name, and sequence holds 19. The number below is therefore
                                    // added to the amount Div under the sequence number that
                                    // belongs to this position.
                                    Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder = __builder5;
                                    int sequence = 19;
                                    // Data was already checked for null above, but this
                                    // null-conditional still stops a null Data from throwing here.
                                    // A missing value becomes 0 through GetValueOrDefault.
                                    decimal? aadeCurrent = Data?.AadeCurrent;
                                    decimal valueOrDefault1 = aadeCurrent.GetValueOrDefault();
                                    // Math.Round with no mode uses banker's rounding
                                    // (MidpointRounding.ToEven). For example, 2.345 becomes 2.34
                                    // and 2.355 becomes 2.36 before formatting. "N2" then adds
                                    // group separators for the current culture: 1234.5 shows as
                                    // "1,234.50" under en-US and "1.234,50" under el-GR. A
                                    // negative amount passes HasAmount and is shown with its sign.
                                    object obj = Math.Round(valueOrDefault1, 2).ToString("N2");
                                    // AddContent with an object adds the object's ToString text as
                                    // a text node, which Blazor encodes, unlike the euro sign
                                    // below, which is added as markup. The string is built fresh
                                    // on each render, so a change in Data or in the current
                                    // culture shows up on the next render.
                                    builder.AddContent(sequence, obj);
                                    // Whitespace between the number and the euro Span collapses in
                                    // the rendered HTML to a single space, so 1234.5 appears as
                                    // "1,234.50 €" under en-US.
                                    __builder5.AddMarkupContent(20, "\r\n                        ");
                                    // The euro sign sits in its own Span so it can take
                                    // FontSize.FS14, a Classes value separate from the number's.
                                    __builder5.OpenComponent<Metronic.Components.Typography.Span>(21);
                                    __builder5.AddComponentParameter(22, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                    {
                                        FontSize.FS14
                                    }));
                                    __builder5.AddAttribute(23, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6)
                                    {
                                        // The euro sign is a fixed literal placed after the
                                        // number, whatever the culture's currency symbol is.
                                        __builder6.AddMarkupContent(24, "€");
                                    }));
                                    // Closes the euro Span. The amount Div now holds, in order,
                                    // the number text, whitespace and this Span.
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            // Closes the row Div before the separator check. Each separator is
                            // therefore a sibling of the rows inside CardBody rather than part of
                            // a row.
                            __builder3.CloseComponent();
                            // A dashed separator follows this row only if some later row will
                            // render. This way separators fall only between entries, never after
                            // the last one. For example, with only AadeCurrent = 10 and Efka = 5,
                            // the card shows a row, one separator, then the Efka row. Each later
                            // block checks only the rows that come after it. Reordering the rows
                            // means rewriting these conditions.
                            if (HasAmount(Data.AadeOnRegulation) || HasAmount(Data.KeaoDebts) || HasAmount(Data.KeaoOnRegulation) || HasAmount(Data.Efka))
                            {
                                // Every separator in this method uses the same Margin.My4 and
                                // Dashed style. Only its sequence numbers and the condition around
                                // it differ from one position to the next.
                                __builder3.OpenComponent<Metronic.Components.Containers.Separator>(25);
                                __builder3.AddComponentParameter(26, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    Margin.My4
                                }));
                                // TypeCheck here fixes the argument type to SeparatorLineStyle, so
                                // a value of any other enum type does not compile.
                                __builder3.AddComponentParameter(27, "LineStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Metronic.Enums.SeparatorLineStyle>(Metronic.Enums.SeparatorLineStyle.Dashed));
                                __builder3.CloseComponent();
                            }
                        }
                        // Same row layout as above. The later-rows check below excludes
                        // AadeCurrent, since that row already came first.
                        if (HasAmount(Data.AadeOnRegulation))
                        {
                            // This row uses sequence numbers 28 to 44, and its separator uses 45
                            // to 47. The markup matches the first row, but every position in the
                            // tree needs its own numbers, so copying a row means giving the copy a
                            // new unused range.
                            __builder3.OpenComponent<Metronic.Components.Containers.Div>(28);
                            __builder3.AddComponentParameter(29, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[4]
                            {
                                Display.Flex,
                                FlexAlign.Center,
                                TextColor.Muted,
                                FontSize.FS13
                            }));
                            __builder3.AddAttribute(30, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4)
                            {
                                __builder4.OpenComponent<Metronic.Components.Typography.Span>(31);
                                __builder4.AddComponentParameter(32, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    FontWeight.Medium
                                }));
                                __builder4.AddAttribute(33, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    // Only the resource key and the value read below change
                                    // between rows. Here sAadeOnRegulation supplies this row's
                                    // label.
                                    __builder5.AddContent(34, LocalResources.sAadeOnRegulation);
                                }));
                                __builder4.CloseComponent();
                                __builder4.AddMarkupContent(35, "\r\n                    ");
                                __builder4.OpenComponent<Metronic.Components.Containers.Div>(36);
                                __builder4.AddComponentParameter(37, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[2]
                                {
                                    FontWeight.Bold,
                                    TextWrap.Wrap
                                }));
                                __builder4.AddAttribute(38, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder = __builder5;
                                    int sequence = 39;
                                    // Same rounding and culture rule as the first amount. Changing
                                    // the format in one row and not the others would make the rows
                                    // inconsistent.
                                    decimal? aadeOnRegulation = Data?.AadeOnRegulation;
                                    // For example, 12.5 stays 12.5 after rounding, and N2 pads it
                                    // to "12.50". N2 always shows exactly two decimals.
                                    decimal valueOrDefault2 = aadeOnRegulation.GetValueOrDefault();
                                    object obj = Math.Round(valueOrDefault2, 2).ToString("N2");
                                    builder.AddContent(sequence, obj);
                                    // This whitespace begins with a space, unlike the first row's.
                                    // Both collapse to one space before the euro sign, so every
                                    // row looks the same.
                                    __builder5.AddMarkupContent(40, " \r\n                        ");
                                    __builder5.OpenComponent<Metronic.Components.Typography.Span>(41);
                                    __builder5.AddComponentParameter(42, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                    {
                                        FontSize.FS14
                                    }));
                                    __builder5.AddAttribute(43, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6)
                                    {
                                        __builder6.AddMarkupContent(44, "€");
                                    }));
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            // Closes the second row. When AadeOnRegulation has no amount, nothing
                            // of this row enters the tree, and the AadeCurrent separator check has
                            // already taken this row into account.
                            __builder3.CloseComponent();
                            // Checks only the rows that follow: KeaoDebts, KeaoOnRegulation and
                            // Efka.
                            if (HasAmount(Data.KeaoDebts) || HasAmount(Data.KeaoOnRegulation) || HasAmount(Data.Efka))
                            {
                                // For example, take AadeOnRegulation = 3 and KeaoOnRegulation = 7
                                // with the rest null. This separator renders, and the KeaoDebts
                                // row and its separator are skipped. The KeaoOnRegulation row
                                // follows, with no separator after it because Efka is null.
                                __builder3.OpenComponent<Metronic.Components.Containers.Separator>(45);
                                __builder3.AddComponentParameter(46, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    Margin.My4
                                }));
                                __builder3.AddComponentParameter(47, "LineStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Metronic.Enums.SeparatorLineStyle>(Metronic.Enums.SeparatorLineStyle.Dashed));
                                __builder3.CloseComponent();
                            }
                        }
                        // Third row. Its separator below depends only on KeaoOnRegulation and
                        // Efka.
                        if (HasAmount(Data.KeaoDebts))
                        {
                            // Sequence numbers 48 to 64 belong to this row, and 65 to 67 belong to
                            // its separator.
                            __builder3.OpenComponent<Metronic.Components.Containers.Div>(48);
                            __builder3.AddComponentParameter(49, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[4]
                            {
                                Display.Flex,
                                FlexAlign.Center,
                                TextColor.Muted,
                                FontSize.FS13
                            }));
                            __builder3.AddAttribute(50, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4)
                            {
                                __builder4.OpenComponent<Metronic.Components.Typography.Span>(51);
                                __builder4.AddComponentParameter(52, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    FontWeight.Medium
                                }));
                                __builder4.AddAttribute(53, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    // sKeaoDebts supplies this row's label from LocalResources.
                                    __builder5.AddContent(54, LocalResources.sKeaoDebts);
                                }));
                                __builder4.CloseComponent();
                                __builder4.AddMarkupContent(55, "\r\n                    ");
                                __builder4.OpenComponent<Metronic.Components.Containers.Div>(56);
                                __builder4.AddComponentParameter(57, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[2]
                                {
                                    FontWeight.Bold,
                                    TextWrap.Wrap
                                }));
                                __builder4.AddAttribute(58, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder = __builder5;
                                    int sequence = 59;
                                    // A null KeaoDebts would show as 0.00, but HasAmount has
                                    // already kept such a row from rendering.
                                    decimal? keaoDebts = Data?.KeaoDebts;
                                    decimal valueOrDefault3 = keaoDebts.GetValueOrDefault();
                                    // For example, 1234567.891 rounds to 1234567.89. N2 then gives
                                    // "1,234,567.89" under en-US, with a group separator every
                                    // three digits.
                                    object obj = Math.Round(valueOrDefault3, 2).ToString("N2");
                                    builder.AddContent(sequence, obj);
                                    __builder5.AddMarkupContent(60, " \r\n                        ");
                                    __builder5.OpenComponent<Metronic.Components.Typography.Span>(61);
                                    __builder5.AddComponentParameter(62, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                    {
                                        FontSize.FS14
                                    }));
                                    __builder5.AddAttribute(63, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6)
                                    {
                                        __builder6.AddMarkupContent(64, "€");
                                    }));
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            // Closes the third row. Any separator before it came from the nearest
                            // earlier row that rendered, since each of those rows includes
                            // KeaoDebts in its check.
                            __builder3.CloseComponent();
                            // A separator is needed only if one of the last two rows will render.
                            if (HasAmount(Data.KeaoOnRegulation) || HasAmount(Data.Efka))
                            {
                                // With KeaoDebts as the only amount, neither condition holds, so
                                // the card shows one row and no separator at all.
                                __builder3.OpenComponent<Metronic.Components.Containers.Separator>(65);
                                __builder3.AddComponentParameter(66, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    Margin.My4
                                }));
                                __builder3.AddComponentParameter(67, "LineStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Metronic.Enums.SeparatorLineStyle>(Metronic.Enums.SeparatorLineStyle.Dashed));
                                __builder3.CloseComponent();
                            }
                        }
                        // Fourth row. Only Efka can follow it.
                        if (HasAmount(Data.KeaoOnRegulation))
                        {
                            // This row uses sequence numbers 68 to 84, and 85 to 87 go to its
                            // separator.
                            __builder3.OpenComponent<Metronic.Components.Containers.Div>(68);
                            __builder3.AddComponentParameter(69, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[4]
                            {
                                Display.Flex,
                                FlexAlign.Center,
                                TextColor.Muted,
                                FontSize.FS13
                            }));
                            __builder3.AddAttribute(70, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4)
                            {
                                __builder4.OpenComponent<Metronic.Components.Typography.Span>(71);
                                __builder4.AddComponentParameter(72, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    FontWeight.Medium
                                }));
                                __builder4.AddAttribute(73, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    // sKeaoOnRegulation supplies this row's label.
                                    __builder5.AddContent(74, LocalResources.sKeaoOnRegulation);
                                }));
                                __builder4.CloseComponent();
                                __builder4.AddMarkupContent(75, "\r\n                    ");
                                __builder4.OpenComponent<Metronic.Components.Containers.Div>(76);
                                __builder4.AddComponentParameter(77, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[2]
                                {
                                    FontWeight.Bold,
                                    TextWrap.Wrap
                                }));
                                __builder4.AddAttribute(78, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder = __builder5;
                                    int sequence = 79;
                                    // For example, 1500.125 sits exactly halfway, and the to-even
                                    // rule keeps 1500.12 because 2 is even. N2 then gives
                                    // "1,500.12" under en-US.
                                    decimal? keaoOnRegulation = Data?.KeaoOnRegulation;
                                    decimal valueOrDefault4 = keaoOnRegulation.GetValueOrDefault();
                                    object obj = Math.Round(valueOrDefault4, 2).ToString("N2");
                                    builder.AddContent(sequence, obj);
                                    __builder5.AddMarkupContent(80, " \r\n                        ");
                                    __builder5.OpenComponent<Metronic.Components.Typography.Span>(81);
                                    __builder5.AddComponentParameter(82, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                    {
                                        FontSize.FS14
                                    }));
                                    __builder5.AddAttribute(83, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6)
                                    {
                                        __builder6.AddMarkupContent(84, "€");
                                    }));
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            // Closes the fourth row. Its separator below and the Efka row both
                            // test the same value, so this separator never appears without an Efka
                            // row after it.
                            __builder3.CloseComponent();
                            // Efka is the last row, so this is the final separator that can
                            // appear.
                            if (HasAmount(Data.Efka))
                            {
                                __builder3.OpenComponent<Metronic.Components.Containers.Separator>(85);
                                __builder3.AddComponentParameter(86, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    Margin.My4
                                }));
                                __builder3.AddComponentParameter(87, "LineStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Metronic.Enums.SeparatorLineStyle>(Metronic.Enums.SeparatorLineStyle.Dashed));
                                __builder3.CloseComponent();
                            }
                        }
                        // Last row. It never has a separator after it, because no row follows.
                        if (HasAmount(Data.Efka))
                        {
                            // The Efka row uses sequence numbers 88 to 104. It has no separator of
                            // its own, and the one before it comes from whichever earlier row
                            // rendered last.
                            __builder3.OpenComponent<Metronic.Components.Containers.Div>(88);
                            __builder3.AddComponentParameter(89, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[4]
                            {
                                Display.Flex,
                                FlexAlign.Center,
                                TextColor.Muted,
                                FontSize.FS13
                            }));
                            __builder3.AddAttribute(90, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4)
                            {
                                __builder4.OpenComponent<Metronic.Components.Typography.Span>(91);
                                __builder4.AddComponentParameter(92, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    FontWeight.Medium
                                }));
                                __builder4.AddAttribute(93, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    // sEFKA supplies this row's label.
                                    __builder5.AddContent(94, LocalResources.sEFKA);
                                }));
                                __builder4.CloseComponent();
                                __builder4.AddMarkupContent(95, "\r\n                    ");
                                __builder4.OpenComponent<Metronic.Components.Containers.Div>(96);
                                __builder4.AddComponentParameter(97, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[2]
                                {
                                    FontWeight.Bold,
                                    TextWrap.Wrap
                                }));
                                __builder4.AddAttribute(98, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                                {
                                    Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder = __builder5;
                                    int sequence = 99;
                                    // Same null-to-zero and rounding rule as the rows above.
                                    decimal? efka = Data?.Efka;
                                    // For example, 999.995 is halfway between 999.99 and 1000.00.
                                    // The to-even rule picks 1000.00, and N2 gives "1,000.00"
                                    // under en-US.
                                    decimal valueOrDefault5 = efka.GetValueOrDefault();
                                    object obj = Math.Round(valueOrDefault5, 2).ToString("N2");
                                    builder.AddContent(sequence, obj);
                                    __builder5.AddMarkupContent(100, " \r\n                        ");
                                    __builder5.OpenComponent<Metronic.Components.Typography.Span>(101);
                                    __builder5.AddComponentParameter(102, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                    {
                                        FontSize.FS14
                                    }));
                                    __builder5.AddAttribute(103, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6)
                                    {
                                        __builder6.AddMarkupContent(104, "€");
                                    }));
                                    __builder5.CloseComponent();
                                }));
                                __builder4.CloseComponent();
                            }));
                            // Closes the Efka row, the last element the row branch can add to
                            // CardBody.
                            __builder3.CloseComponent();
                        }
                    }
                    else
                    {
                        // Empty state. It is reached when Data is null or every amount equals
                        // zero. It fills the card height and centers the image and message both
                        // ways.
                        __builder3.OpenComponent<Metronic.Components.Containers.Div>(105);
                        // The empty state uses sequence numbers 105 to 119. These differ from
                        // every row's numbers, so switching between the two branches replaces the
                        // content instead of reusing row elements.
                        __builder3.AddComponentParameter(106, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[5]
                        {
                            Display.Flex,
                            FlexDirection.Column,
                            AlignItems.Center,
                            Height.H100,
                            JustifyContent.Center
                        }));
                        __builder3.AddAttribute(107, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4)
                        {
                            // The first child wraps the image with TextPosition.Center and
                            // Padding.P2.
                            __builder4.OpenComponent<Metronic.Components.Containers.Div>(108);
                            __builder4.AddComponentParameter(109, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[2]
                            {
                                TextPosition.Center,
                                Padding.P2
                            }));
                            __builder4.AddAttribute(110, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                            {
                                // The image takes Width.W100 inside its padded wrapper.
                                __builder5.OpenComponent<Metronic.Components.Containers.Img>(111);
                                __builder5.AddComponentParameter(112, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[1]
                                {
                                    Width.W100
                                }));
                                // Relative path, so it resolves against the app's base href.
                                __builder5.AddComponentParameter(113, "Src", "media/logos/no-debts-check.png");
                                // The Alt text is a fixed literal, not taken from LocalResources
                                // like the message below, so it does not change with the resource
                                // culture.
                                __builder5.AddComponentParameter(114, "Alt", "debts");
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                            // Whitespace-only markup between the image wrapper and the message
                            // Div. It adds no visible text of its own.
                            __builder4.AddMarkupContent(115, "\r\n                ");
                            __builder4.OpenComponent<Metronic.Components.Containers.Div>(116);
                            // The success color marks "no debts" as the positive outcome. The
                            // negative margin pulls the message up toward the image.
                            __builder4.AddComponentParameter(117, "Classes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Enum[]>(new Enum[5]
                            {
                                TextPosition.Center,
                                FontSize.FS13,
                                FontWeight.Bold,
                                TextColor.State_Success,
                                MarginNegative.NegativeMargin2
                            }));
                            __builder4.AddAttribute(118, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5)
                            {
                                // The message text comes from LocalResources, like the row labels.
                                __builder5.AddContent(119, LocalResources.sNoCurrentDebts);
                            }));
                            // Closes the message Div. The image wrapper and this message are the
                            // only two children of the empty-state Div.
                            __builder4.CloseComponent();
                        }));
                        // Closes the empty-state Div, the only element this branch adds to
                        // CardBody.
                        __builder3.CloseComponent();
                    }
                }));
                // Closes CardBody, the single child of Card.
                __builder2.CloseComponent();
            }));
            // Closes the Card opened first, which balances the outermost open. Nothing else is
            // added at the top level of the tree.
            __builder.CloseComponent();
        }
        /// <summary>
        /// Supplied by the parent. Null is allowed and shows the empty state. Each of the five
        /// amounts may be null and is then treated as absent.
        /// </summary>
        [Parameter]
        public CardWidget26Dto Data { get; set; }
        /// <summary>
        /// The base runs first, then Block is awaited only on the first render. Later renders after
        /// Data changes do not call it again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The base implementation is awaited first, so its after-render work finishes before
            // Block starts.
            await base.OnAfterRenderAsync(firstRender);

            // firstRender is true only on the first render of a component instance. A new
            // instance, such as one created again after being removed from the tree, gets true
            // once more.
            if (firstRender)
            {
                // Block is awaited, so any exception it throws propagates out of this method.
                await Block();
            }
        }
        /// <summary>
        /// True only for a present, non-zero value. Null and zero (in any scale, such as 0.00) both
        /// hide the row, while negative values still show it. The row conditions and the separator
        /// conditions both rely on this same rule, so changing it affects both together.
        /// </summary>
        private static bool HasAmount(decimal? amount)
        {
            // For example, null gives false, 0M and 0.00M give false, 0.01M gives true and -3M
            // gives true. The check works on the value as given, before the rounding applied for
            // display.
            return amount.HasValue && amount.Value != 0M;
        }
    }
}

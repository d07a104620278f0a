/*
 * Builds the application header as a hand-written render tree. The header layout holds a menu
 * wrapper and a nav bar with three items: notifications, theme mode and a user-account dropdown.
 * Small static helpers lay down the dropdown's links and separators, each claiming a fixed block
 * of sequence numbers. The name, subscription title and avatar shown in the dropdown start empty
 * and are filled from tenant state during initialization, so renders before those awaits finish
 * show blanks.
 */
using System;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;
using Metronic.Components;
using Metronic.Components.Menu;
using Metronic.Enums;
using Metronic.Layout.Header;
using Metronic.Layout.Header.Menu;
using Metronic.Layout.Header.NavBar;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuateNor.Client.Components;
using QuateNor.Client.Widgets.Notifications;
using Common.Libs.Consts;
using Common.Shared.AccServices.DataTransferObjects.Tenant;
using Common.Localization;

namespace QuateNor.Client.Layout;

[Authorize(Policy = "ActiveTaxpayer")]
public class Header : ApplicationComponent
{
    /// <summary>
    /// Display name taken from the user's general details; stays empty when those details are null.
    /// </summary>
    private string Name
    {
        get;
        set;
    } = string.Empty;

    /// <summary>
    /// Tenant title; it is passed to the user card's Email parameter, so that slot shows the
    /// subscription rather than an address.
    /// </summary>
    private string SubscriptionName
    {
        get;
        set;
    } = string.Empty;

    private string Avatar
    {
        get;
        set;
    } = string.Empty;

    /// <summary>
    /// Sequence numbers are literals so the renderer can match frames between renders; each one
    /// must stay fixed for its call site.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HeaderLayout>(0);
        builder.AddComponentParameter(1, "LogoSmall", "media/logos/logo-small.svg");
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildHeaderContent);
        builder.CloseComponent();
    }

    private void BuildHeaderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MenuWrapper>(3);
        builder.CloseComponent();

        builder.OpenComponent<NavBarWrapper>(5);
        builder.AddComponentParameter(6, "ShowToggleMenu", false);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildNavBarItems);
        builder.CloseComponent();
    }

    private void BuildNavBarItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<NavBarItem>(8);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<NotificationMenu>(10);
            // Re-renders the header whenever the notification menu raises its callback;
            // InvokeAsync runs StateHasChanged on the renderer's dispatcher.
            itemBuilder.AddComponentParameter(11, "OnNotificationSend",
                EventCallback.Factory.Create(this, async () => await InvokeAsync(StateHasChanged)));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<NavBarItem>(13);
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<NavBarThemeMode>(15);
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<NavBarItem>(17);
        builder.AddComponentParameter(18, "Id", "kt_header_user_menu_toggle");
        builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<NavBarUserAccount>(20);
            itemBuilder.AddComponentParameter(21, "Avatar", Avatar);
            itemBuilder.AddComponentParameter(22, "Name", Name);
            itemBuilder.AddComponentParameter(23, "Email", SubscriptionName);
            itemBuilder.AddComponentParameter(24, "ChildContent", (RenderFragment)BuildUserMenu);
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildUserMenu(RenderTreeBuilder builder)
    {
        // AddMenuItem reserves sequence through sequence+4 and AddSeparator two numbers, so calls
        // are spaced accordingly: the item at 25 uses up to 29 and the separator starts at 31.
        AddMenuItem(builder, 25, LocalResources.sMySubscriptions, "/redirect/ToCronus", Padding.Px5, true);
        AddSeparator(builder, 31);

        builder.OpenComponent<UserAccountLanguageMenu>(34);
        // The language menu offers only Greek and English.
        builder.AddComponentParameter(35, "Langs", new Language[] { Languages.Greek, Languages.English });
        builder.CloseComponent();
        AddSeparator(builder, 37);

        builder.OpenComponent<UserAccountMenu>(40);
        builder.AddComponentParameter(41, "Text", LocalResources.sAccount);
        builder.AddComponentParameter(42, "ShowArrow", true);
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment)BuildAccountMenu);
        builder.CloseComponent();
        // The account submenu items occupy 44 to 68, which is why this separator starts at 69.
        AddSeparator(builder, 69);

        AddMenuItem(builder, 72, LocalResources.sKnowledgeBase, "https://kb.vendor.example/financials/", Padding.Px5, true);
        // The ticks value makes the support link's query string differ each time this menu
        // renders.
        AddMenuItem(builder, 78, GlobalResources.sSupport, $"./redirect/ToFeedbackForm?ts={DateTime.Now.Ticks}", Padding.Px5, true);
        AddSeparator(builder, 84);

        // The session timer and session info always close the dropdown, after the last separator.
        builder.OpenComponent<MenuSessionTimer>(87);
        builder.CloseComponent();
        builder.OpenComponent<MenuSessionInfo>(89);
        builder.CloseComponent();
    }

    private static void BuildAccountMenu(RenderTreeBuilder builder)
    {
        // Each item takes five numbers, so 44, 49, 54, 59 and 64 never overlap; the last item
        // reaches 68.
        AddMenuItem(builder, 44, LocalResources.sTaxpayer, "/account/overview_1#user", Padding.Px3);
        AddMenuItem(builder, 49, LocalResources.sConnectionDetails, "/account/overview_2#credentials", Padding.Px3);
        AddMenuItem(builder, 54, LocalResources.sEpsilonPay, "/account/overview_3#epsilonPay", Padding.Px3);
        AddMenuItem(builder, 59, LocalResources.sUserAlerts, "/account/overview_4#alerts", Padding.Px3);
        AddMenuItem(builder, 64, LocalResources.sSyncData, "/account/overview_5#sync", Padding.Px3);
    }

    private static void AddMenuItem(RenderTreeBuilder builder, int sequence, string text, string href, Padding padding, bool openInNewWindow = false)
    {
        builder.OpenComponent<UserAccountMenuItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "Text", text);
        builder.AddComponentParameter(sequence + 2, "HRef", href);
        // When not requested, OpenInNewWindow is omitted rather than passed false; leaving
        // sequence+3 unused is fine because frames are matched by number, not by a gapless count.
        if (openInNewWindow)
        {
            builder.AddComponentParameter(sequence + 3, "OpenInNewWindow", true);
        }
        // Classes takes an array of style enums, so the single padding value is wrapped in one.
        builder.AddComponentParameter(sequence + 4, "Classes", new Enum[] { padding });
        builder.CloseComponent();
    }

    private static void AddSeparator(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<MenuSeparator>(sequence);
        // Every separator gets the same vertical margin, My2.
        builder.AddComponentParameter(sequence + 1, "Classes", new Enum[] { Margin.My2 });
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // UserInfo and TenantInfo are awaited one after the other; null long names and titles fall
        // back to empty strings so the card never receives null.
        var info = await TenantState.UserInfo;
        Name = info.GeneralDetails?.LongName ?? string.Empty;
        var tenantInfo = await TenantState.TenantInfo;
        SubscriptionName = tenantInfo.Title ?? string.Empty;
        Avatar = TenantState.Avatar ?? string.Empty;
    }
}

/*
 * Shows the current account's service credentials in a card holding a client-side datatable, with
 * an Add button and a per-row edit/delete menu. On initialization the card is blocked while
 * GetTableData loads the list from "account/ServiceCredentials", and it is released even if
 * loading fails. Add and edit both open the CredentialsDialog, whose OnSubmit callback reloads the
 * table. Delete asks for confirmation, posts the row's Id, reloads, and then refreshes the ebills
 * and payrolls status in TenantState. The table and dialog references are captured while
 * rendering, so the click handlers can use them once the component has rendered.
 */
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.Taxpayer;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Enums;
using Metronic.Keenthemes.Libs;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http;
using System.Net.Http.Json;
using QuateNor.Client.Services;
using QuateNor.Shared.Models.Account;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Account
{
    public class UserCredentials : ComponentBase
    {
        [Inject] private TenantStateService TenantState { get; set; }
        [Inject] IKTBlockUI BlockUI { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] ISweetAlertService SW { get; set; }
        [Inject] IToastService Toast { get; set; }
        /// <summary>
        /// Starts as an empty list, so the table can render before the first load finishes, and
        /// GetTableData swaps in a new list object rather than filling this one.
        /// </summary>
        private List<ServiceCredentialsDto> CredentialsData { get; set; } = new();
        /// <summary>
        /// Set by the reference capture in BuildRenderTree.
        /// </summary>
        public Datatable<ServiceCredentialsDto> Table { get; set; }
        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree; the Add button and the edit
        /// action call Show on it.
        /// </summary>
        private CredentialsDialog CredentialsDialog { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Card>(0);
            // This Id is the target that OnInitializedAsync passes to BlockUI.Block and
            // BlockUI.Release, so both must keep the same string.
            builder.AddComponentParameter(1, "Id", "UserCredentialsCard");
            builder.AddComponentParameter(2, "Classes", new Enum[] { (Padding)135, (Margin)269, (Margin)362 });
            builder.AddComponentParameter(3, "FlushBorders", true);
            builder.AddComponentParameter(4, "ExtraClasses", "scroll-margin-top");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(6);
                card.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<CardTitle>(8);
                    header.CloseComponent();
                    header.AddMarkupContent(9, "\r\n        ");
                    header.OpenComponent<CardToolbar>(10);
                    header.AddAttribute(11, "ChildContent", (RenderFragment)(toolbar =>
                    {
                        toolbar.OpenComponent<Button>(12);
                        toolbar.AddComponentParameter(13, "Text", LocalResources.sAdd);
                        toolbar.AddComponentParameter(14, "Classes", new Enum[] { (ButtonColor)9 });
                        // Opens the dialog with a null record, while the edit action passes the
                        // selected row.
                        toolbar.AddComponentParameter(15, "OnClick",
                            EventCallback.Factory.Create<Button>(this, async () => await CredentialsDialog.Show(null, null)));
                        toolbar.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();
                card.AddMarkupContent(16, "\r\n    ");
                card.OpenComponent<CardBody>(17);
                card.AddComponentParameter(18, "Classes", new Enum[] { Padding._1_132 });
                card.AddAttribute(19, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<Datatable<ServiceCredentialsDto>>(20);
                    // Each render passes whatever list CredentialsData holds at that moment, so a
                    // reload shows up after StateHasChanged.
                    body.AddComponentParameter(21, "Data", CredentialsData);
                    // With ServerSide false, the table works on the list it was handed rather than
                    // asking the server for each page or sort.
                    body.AddComponentParameter(22, "ServerSide", false);
                    body.AddComponentParameter(23, "AutoReload", true);
                    // Column index 1 is the hidden "Source" column declared second below, so
                    // initial ordering is by service even though that column is not shown.
                    body.AddComponentParameter(24, "Order", new[]
                    {
                        new OrderOptions { ColumnIndex = 1, Direction = default(OrderKind) }
                    });
                    body.AddComponentParameter(25, "HeaderTextColor", TextColor.muted_8);
                    body.AddComponentParameter(26, "HeaderFontWeight", (FontWeight?)(FontWeight)1);
                    // Matches the hidden Id column, which gives each row its key.
                    body.AddComponentParameter(27, "KeyFieldname", "Id");
                    body.AddComponentParameter(28, "Processing", true);
                    body.AddAttribute(29, "ChildContent", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<DataColumn>(30);
                        columns.AddComponentParameter(31, "Title", "Id");
                        columns.AddComponentParameter(32, "Data", "Id");
                        columns.AddComponentParameter(33, "Visible", false);
                        columns.CloseComponent();
                        columns.AddMarkupContent(34, "\r\n            ");
                        columns.OpenComponent<DataColumn>(35);
                        columns.AddComponentParameter(36, "Title", LocalResources.sService);
                        columns.AddComponentParameter(37, "Data", "Source");
                        columns.AddComponentParameter(38, "Visible", false);
                        columns.CloseComponent();
                        columns.AddMarkupContent(39, "\r\n            ");
                        // The visible service column reads the same "Source" field but renders it
                        // as an EServiceType value.
                        columns.OpenComponent<EnumDataColumn<EServiceType>>(40);
                        columns.AddComponentParameter(41, "Title", LocalResources.sService);
                        columns.AddComponentParameter(42, "Data", "Source");
                        columns.AddComponentParameter(43, "Significance", (DataColumn.ColumnSignificance)2);
                        columns.CloseComponent();
                        columns.AddMarkupContent(44, "\r\n            ");
                        columns.OpenComponent<DataColumn>(45);
                        columns.AddComponentParameter(46, "Title", LocalResources.sUsername);
                        columns.AddComponentParameter(47, "Data", "Username");
                        columns.CloseComponent();
                        columns.AddMarkupContent(48, "\r\n            ");
                        columns.OpenComponent<DataColumn>(49);
                        columns.AddComponentParameter(50, "Title", LocalResources.sPassword);
                        columns.AddComponentParameter(51, "Data", "Password");
                        columns.AddComponentParameter(52, "Orderable", false);
                        // Masks the password with one asterisk per character, so "secret" is shown
                        // as "******"; the length of the value is still visible.
                        columns.AddComponentParameter(53, "OnRender",
                            new Func<DataColumn.RenderArgs, string>(args => new string('*', args.Data.Length)));
                        columns.CloseComponent();
                        columns.AddMarkupContent(54, "\r\n            ");
                        columns.OpenComponent<ActionMenuDataColumn>(55);
                        columns.AddComponentParameter(56, "Width", 3);
                        columns.AddComponentParameter(57, "ClassName", "dt-right");
                        // Every menu click goes to OnActionClick, which tells items apart by their
                        // Action string.
                        columns.AddComponentParameter(58, "OnClick",
                            EventCallback.Factory.Create<ActionMenuDataColumn.ActionMenuRenderArgs>(this, OnActionClick));
                        // The "edit" and "delete" strings here must match the comparisons in
                        // OnActionClick. Delete is shown only for rows whose Source differs from
                        // the default EServiceType value.
                        columns.AddComponentParameter(59, "Actions", new ActionMenuDataColumn.ActionMenu[]
                        {
                            new ActionMenuDataColumn.ActionMenu { Action = "edit", Text = LocalResources.sEdit },
                            new ActionMenuDataColumn.ActionMenu
                            {
                                Action = "delete",
                                Text = LocalResources.sDelete,
                                Color = (TextColor)3,
                                ShouldRender = arg => arg.Row != null
                                    && (arg.Row as ServiceCredentialsDto).Source != default(EServiceType)
                            }
                        });
                        columns.CloseComponent();
                    }));
                    body.AddComponentReferenceCapture(60, value => Table = (Datatable<ServiceCredentialsDto>)value);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(61, "\r\n\r\n");
            builder.OpenComponent<CredentialsDialog>(62);
            // When the dialog submits, the list is fetched again so added or edited credentials
            // appear in the table.
            builder.AddComponentParameter(63, "OnSubmit", EventCallback.Factory.Create(this, GetTableData));
            builder.AddComponentReferenceCapture(64, value => CredentialsDialog = (CredentialsDialog)value);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Blocks the card by the Id set in BuildRenderTree while the first load runs.
            await BlockUI.Block("UserCredentialsCard");
            try
            {
                await GetTableData();
            }
            finally
            {
                // Runs in finally so the card is released even when GetTableData throws.
                await BlockUI.Release("UserCredentialsCard");
            }
        }

        /// <summary>
        /// Receives the clicked menu item and its row. Both branches show any exception's message
        /// as an error toast instead of letting it escape the event handler.
        /// </summary>
        private async Task OnActionClick(ActionMenuDataColumn.ActionMenuRenderArgs arg)
        {
            if (arg.MenuItem.Action == "edit")
            {
                try
                {
                    // The row comes back as object and is cast to the table's item type; nothing
                    // happens for a null row.
                    var credentials = (ServiceCredentialsDto)arg.Row;
                    if (credentials != null)
                        await CredentialsDialog.Show(credentials, null);
                }
                catch (Exception ex)
                {
                    await Toast.ShowError(ex.Message, null);
                }
            }
            else if (arg.MenuItem.Action == "delete")
            {
                try
                {
                    var credentials = (ServiceCredentialsDto)arg.Row;
                    // Waits for the user's answer, and only a confirmed result goes on to the
                    // delete request.
                    var result = await SW.ShowConfirmation(LocalResources.sDeleteCredentialsVerificationMessage, null, false, false, true, LocalResources.sDelete, null, null);
                    if (result.IsConfirmed)
                    {
                        Guid? id = credentials?.Id;
                        // DeleteRecord already reloads the table. The two TenantState calls run
                        // after it, so they follow the change on the server.
                        await DeleteRecord(id.Value);
                        TenantState.UpdateEbillsStatus();
                        TenantState.UpdatePayrollsStatus();
                    }
                }
                catch (Exception ex)
                {
                    await Toast.ShowError(ex.Message, null);
                }
            }
        }

        private async Task GetTableData()
        {
            // Reads the list from the server endpoint. A null result keeps the previous list
            // instead of clearing the table.
            var data = await Http.GetModel<List<ServiceCredentialsDto>>("account/ServiceCredentials");
            if (data is not null) this.CredentialsData = data;
            // Routed through InvokeAsync because this method also runs as the dialog's OnSubmit
            // callback and after a delete, not only during initialization.
            await InvokeAsync(StateHasChanged);
        }

        private async Task DeleteRecord(Guid id)
        {
            // Posts the bare Guid as the request body and then reloads, so the removed row
            // disappears from CredentialsData.
            await Http.Post("account/credentials/delete", id);
            await GetTableData();
        }
    }
}

/*
 * Payroll employee page: on startup it reads the employeeId and status URL parameters and sends
 * the user to payroll/start when the tenant lacks Ika. Once the contact list reports it is
 * initialized, the page applies a status filter and selects an employee. Each selection refills a
 * shared receipt list and reloads the receipts datatable that shows it.
 */
using Common.Libs.Extensions;
using Common.Shared.AccServices.Enums.TaxPayer;
using Common.Shared.Scrapers.Enums.Ergani;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using QuateNor.Client.Services.Interfaces;
using QuateNor.Client.Widgets.Dialogs.Payroll;
using QuateNor.Client.Widgets.Lists;
using QuateNor.Shared.Models.Payroll;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Payroll
{
    public partial class View
    {
        #region Variables
        /// <summary>
        /// Set to true only at the end of OnInitListEvent, after the first filter and selection are
        /// applied.
        /// </summary>
        private bool _firstInited;
        private PleaseWaitDialog _uploadWaitDialog = default!;
        
        private ContactList<EmployeeDto> _contactList = default!;

        private Metronic.Components.Forms.Datatable<ReceiptDto> _receiptsDatatableRef = default!;

        private PayrollDocumentWizard _payrollDocumentsWizard = default!;

        private Select2<KeyValuePair<int, string>> _employeeListStatus = default!;

        private AddEmailDialog _addEmailDialog = default!;
        private string? Status { get; set; }
        private string? EmployeeId { get; set; }
        /// <summary>
        /// Mutated in place and never replaced, so the datatable must be reloaded after each
        /// refill.
        /// </summary>
        private List<ReceiptDto> EmployeePaymentReceiptData { get; set; } = new List<ReceiptDto>();
        #endregion

        #region Injections

        [Inject]
        private IDownloadHandler DownloadHandler { get; set; } = default!;
        #endregion
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Blazor runs OnInitialized before this method, so the URL parameters are already read
            // when the redirect check happens.
            if (!await TenantState.HasIka)
                TenantState.NavigateTo("payroll/start");
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            BreadcrumbSyncType = SyncType.Employees;
            EmployeeId = TenantState.GetUrlParam("employeeId");
            Status = TenantState.GetUrlParam("status");
        }

        private async Task OnInitListEvent()
        {
            if (!string.IsNullOrEmpty(EmployeeId))
            {
                // Only the literal "0" keeps the status filter; any other or missing status
                // removes it before selecting by id.
                if (Status == "0")
                    await _contactList.SetFilter("status", "0");
                else
                    await _contactList.RemoveFilter("status");

                await _contactList.SelectListItemById(EmployeeId);
            }
            else
            {
                // With no employee in the URL, the list is filtered to status "0" and its first
                // item is selected.
                await _contactList.SetFilter("status", "0");
                await _contactList.SelectListItemByIndex(0);
            }

            _firstInited = true;
        }

        private async Task OnSelectEvent(EmployeeDto employee, CancellationToken cancellationToken)
        {
            EmployeePaymentReceiptData.Clear();
            if (employee.Receipts.Any())
            {
                // Newest first: receipts from 2024 come before 2023, and within one year a later
                // HrmPeriodDate comes first.
                EmployeePaymentReceiptData.AddRange(employee.Receipts.OrderByDescending(x => x.Year).ThenByDescending(x => x.HrmPeriodDate));
            }

            await _receiptsDatatableRef.Reload();
        }
    }
}

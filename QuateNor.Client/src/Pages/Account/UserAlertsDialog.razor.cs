/*
 * Shows a dialog where a taxpayer picks, for seven alert kinds, whether to be notified by email
 * and by SMS, and saves that choice. Show maps each AlertType of the passed TaxpayerAlertDto onto
 * a pair of bool fields, snapshots the model as JSON and opens the dialog; the checkboxes then
 * write straight into those fields through their CheckedChanged callbacks. SubmitForm folds each
 * field pair back into an AlertType, compares the result with the snapshot and sends it only when
 * it differs, while CancelForm asks for confirmation when the model differs from the snapshot. The
 * render tree is built by hand from small helpers that each take a builder and a sequence number.
 * Show must run after the first render, because it goes through the captured Dialog reference.
 */
using Common.Libs.Exceptions;
using Common.Libs.Extensions;
using Common.Localization;
using Common.Shared.AccServices.DataTransferObjects.TaxpayerAlert;
using Common.Shared.AccServices.Enums.TaxpayerAlert;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Table;
using Metronic.Components.Modals;
using Metronic.Enums;
using Metronic.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using QuateNor.Client.Components;
using QuateNor.Shared.Resources;

namespace QuateNor.Client.Pages.Account
{
    /// <summary>
    /// All selection state lives in the fourteen bool fields below, one email and one SMS flag per
    /// alert kind; BuildRenderTree reads them on each render and the checkbox callbacks set them.
    /// </summary>
    public class UserAlertsDialog : ApplicationComponent
    {       
        /// <summary>
        /// Each pair maps to one AlertType property of TaxpayerAlertDto: both true is Both, only
        /// email is EMail, only SMS is SMS, neither is None (see CalculateAlertType).
        /// </summary>
        private bool _documentSubmited_Email_Checked;
        private bool _documentSubmited_SMS_Checked;

        private bool _newDebt_Email_Checked;
        private bool _newDebt_SMS_Checked;
        private bool _expDueDateDebt_Email_Checked;
        private bool _expDueDateDebt_SMS_Checked;

        private bool _newEbill_Email_Checked;
        private bool _newEbill_SMS_Checked;
        private bool _expDueDateEbill_Email_Checked;
        private bool _expDueDateEbill_SMS_Checked;

        private bool _uploadedPayRollPaymentRcpts_Email_Checked;
        private bool _uploadedPayRollPaymentRcpts_SMS_Checked;

        private bool _uploadedPayRollPeriods_Email_Checked;
        private bool _uploadedPayRollPeriods_SMS_Checked;

        [Inject] private ISweetAlertService SW { get; set; } = null!;
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the dialog has
        /// rendered once; Show, SubmitForm and the button helpers all go through it.
        /// </summary>
        private Dialog _userAlertsDialogComponent = null!;
        /// <summary>
        /// JSON of the model as last loaded or saved; FormIsDirty compares against it, and while it
        /// is null (before the first Show) FormIsDirty reports no change.
        /// </summary>
        private string? _initialModel;
        /// <summary>
        /// Holds the AlertType values: Show copies in the incoming ones, SubmitForm overwrites them
        /// from the checkbox fields, and CancelForm may replace the whole instance from the
        /// snapshot.
        /// </summary>
        private TaxpayerAlertDto _modelToSubmit = new();

        /// <summary>
        /// Invoked only after the PUT call has returned without throwing.
        /// </summary>
        [Parameter] public EventCallback OnSubmit { get; set; }

        /// <summary>
        /// Builds a Dialog whose body stacks five accordion sections: a title row naming the
        /// columns, then the document, debt, e-bill and payroll alert rows. Each RenderSection call
        /// gets its own sequence number and opens a region, so the 0-based numbers used inside
        /// every section never collide.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Dialog>(0);
            builder.AddComponentParameter(1, "Classes", new Enum[] { ModalSize.Large, WidthMax.Mw650px });
            builder.AddComponentParameter(2, "Scrollable", true);
            builder.AddComponentParameter(3, "HeaderText", LocalResources.sAlertsSelection);
            builder.AddComponentParameter(4, "SaveButtonText", GlobalResources.sSave);
            builder.AddComponentParameter(5, "CloseButtonText", GlobalResources.sCancel);
            // Save and cancel go through SubmitForm and CancelForm, and each hands a bool result
            // back to the Dialog.
            builder.AddComponentParameter(6, "OnSubmit", new Func<Task<bool>>(SubmitForm));
            builder.AddComponentParameter(7, "OnCancel", new Func<Task<bool>>(CancelForm));
            builder.AddComponentParameter(8, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<Div>(0);
                body.AddComponentParameter(1, "ExtraClasses", "table-responsive");
                body.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
                {
                    var sectionTableClasses = new Enum[] { Align.Middle, Margin.Mb0 };
                    var sectionBodyClasses = new Enum[] { FontWeight.Semibold, FontSize.Fs6, TextColor.Gray600 };

                    // This first section has an empty header and passes ShowHeader false, so it
                    // only carries the column titles; it uses lighter text and a larger row gutter
                    // than the sections below.
                    RenderSection(content, 0, "", false, null,
                        new Enum[] { Align.Middle, Gutter.Gy4 },
                        new Enum[] { FontWeight.Semibold, FontSize.Fs6, TextColor.Gray400 },
                        rows =>
                        {
                            rows.OpenComponent<Tr>(0);
                            rows.AddComponentParameter(1, "ChildContent", (RenderFragment)(row =>
                            {
                                // The empty first cell keeps the label column at its minimum width
                                // so the Email and SMS titles sit above the checkbox columns;
                                // cells step 0, 3, 6 because RenderCell consumes three sequence
                                // numbers.
                                RenderCell(row, 0, new Enum[] { WidthMin.MinW250px }, cell =>
                                {
                                    cell.OpenComponent<Div>(0);
                                    cell.CloseComponent();
                                });
                                RenderCell(row, 3, new Enum[] { WidthMin.MinW100px, WidthMax.Mw100px, Padding.Px3 },
                                    cell => RenderCentered(cell, text => text.AddContent(0, "Email")));
                                // The SMS title carries Display.None, as do the SMS cells in
                                // RenderAlertRow, so the SMS column is hidden while its fields
                                // still take part in Show and SubmitForm.
                                RenderCell(row, 6, new Enum[] { WidthMin.MinW100px, WidthMax.Mw100px, Padding.Px3, Display.None },
                                    cell => RenderCentered(cell, text => text.AddContent(0, "SMS")));
                            }));
                            rows.CloseComponent();
                        });

                    RenderSection(content, 1, LocalResources.sDocuments, true, null, sectionTableClasses, sectionBodyClasses, rows =>
                    {
                        // Each row gets getter and setter lambdas rather than values, so the
                        // checkbox reads the current field on every render and writes back into
                        // the same field when toggled.
                        RenderAlertRow(rows, 0, LocalResources.sSubmittedDocument,
                            () => _documentSubmited_Email_Checked, value => _documentSubmited_Email_Checked = value,
                            () => _documentSubmited_SMS_Checked, value => _documentSubmited_SMS_Checked = value);
                    });

                    RenderSection(content, 2, LocalResources.sFormalDebts, true, null, sectionTableClasses, sectionBodyClasses, rows =>
                    {
                        RenderAlertRow(rows, 0, LocalResources.sNewDebt,
                            () => _newDebt_Email_Checked, value => _newDebt_Email_Checked = value,
                            () => _newDebt_SMS_Checked, value => _newDebt_SMS_Checked = value);
                        RenderAlertRow(rows, 1, LocalResources.sAlertDueDate,
                            () => _expDueDateDebt_Email_Checked, value => _expDueDateDebt_Email_Checked = value,
                            () => _expDueDateDebt_SMS_Checked, value => _expDueDateDebt_SMS_Checked = value);
                    });

                    RenderSection(content, 3, LocalResources.sEBills, true, null, sectionTableClasses, sectionBodyClasses, rows =>
                    {
                        RenderAlertRow(rows, 0, LocalResources.sNewBill,
                            () => _newEbill_Email_Checked, value => _newEbill_Email_Checked = value,
                            () => _newEbill_SMS_Checked, value => _newEbill_SMS_Checked = value);
                        RenderAlertRow(rows, 1, LocalResources.sAlertDueDateBill,
                            () => _expDueDateEbill_Email_Checked, value => _expDueDateEbill_Email_Checked = value,
                            () => _expDueDateEbill_SMS_Checked, value => _expDueDateEbill_SMS_Checked = value);
                    });

                    // Only this last section passes item classes, dropping the top margin and
                    // bottom padding of its accordion item.
                    RenderSection(content, 4, LocalResources.sPayroll, true, new Enum[] { Margin.Mt0, Padding.Pb0 }, sectionTableClasses, sectionBodyClasses, rows =>
                    {
                        RenderAlertRow(rows, 0, LocalResources.sUploadedProofofPayments,
                            () => _uploadedPayRollPaymentRcpts_Email_Checked, value => _uploadedPayRollPaymentRcpts_Email_Checked = value,
                            () => _uploadedPayRollPaymentRcpts_SMS_Checked, value => _uploadedPayRollPaymentRcpts_SMS_Checked = value);
                        RenderAlertRow(rows, 1, LocalResources.sUploadedPayRollPeriods,
                            () => _uploadedPayRollPeriods_Email_Checked, value => _uploadedPayRollPeriods_Email_Checked = value,
                            () => _uploadedPayRollPeriods_SMS_Checked, value => _uploadedPayRollPeriods_SMS_Checked = value);
                    });
                }));
                body.CloseComponent();
            }));
            // Sequence 9 follows the eight parameters; the captured instance is what Show and the
            // button helpers later call.
            builder.AddComponentReferenceCapture(9, value => _userAlertsDialogComponent = (Dialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps one group of rows in Accordion, AccordionItem, Table and TBody. The caller's
        /// sequence opens a region so the fixed numbers 0 to 4 inside can repeat across sections.
        /// ShowHeader is passed only when false and Classes only when itemClasses is not null,
        /// leaving the AccordionItem defaults in place otherwise.
        /// </summary>
        private static void RenderSection(RenderTreeBuilder builder, int sequence, string header, bool showHeader, Enum[]? itemClasses, Enum[] tableClasses, Enum[] bodyClasses, RenderFragment rows)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Accordion>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(accordion =>
            {
                accordion.OpenComponent<AccordionItem>(0);
                accordion.AddComponentParameter(1, "Header", header);
                if (!showHeader)
                    accordion.AddComponentParameter(2, "ShowHeader", false);
                if (itemClasses != null)
                    accordion.AddComponentParameter(3, "Classes", itemClasses);
                accordion.AddComponentParameter(4, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<Table>(0);
                    item.AddComponentParameter(1, "Classes", tableClasses);
                    item.AddComponentParameter(2, "ExtraClasses", "table");
                    item.AddComponentParameter(3, "ChildContent", (RenderFragment)(table =>
                    {
                        table.OpenComponent<TBody>(0);
                        table.AddComponentParameter(1, "Classes", bodyClasses);
                        table.AddComponentParameter(2, "ChildContent", rows);
                        table.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                accordion.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one label plus an email and an SMS checkbox. The getters are called inside the
        /// cell fragments, so each render picks up the field's current value, and the setters
        /// become the CheckedChanged callbacks.
        /// </summary>
        private void RenderAlertRow(RenderTreeBuilder builder, int sequence, string label, Func<bool> emailChecked, Action<bool> setEmail, Func<bool> smsChecked, Action<bool> setSms)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Tr>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(row =>
            {
                // Cells use sequences 0, 3 and 6 because RenderCell also claims sequence+1 and
                // sequence+2; consecutive numbers such as 0, 1, 2 would overlap.
                RenderCell(row, 0, new Enum[] { WidthMin.MinW250px }, cell => cell.AddContent(0, label));
                RenderCell(row, 3, new Enum[] { WidthMin.MinW100px, WidthMax.Mw100px },
                    cell => RenderCentered(cell, box => RenderCheckbox(box, emailChecked(), setEmail)));
                RenderCell(row, 6, new Enum[] { WidthMin.MinW100px, WidthMax.Mw100px, Display.None },
                    cell => RenderCentered(cell, box => RenderCheckbox(box, smsChecked(), setSms)));
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits a Td with Classes and ChildContent at sequence, sequence+1 and sequence+2; for
        /// example sequence 3 uses 3, 4 and 5, which is why callers step by three.
        /// </summary>
        private static void RenderCell(RenderTreeBuilder builder, int sequence, Enum[] classes, RenderFragment content)
        {
            builder.OpenComponent<Td>(sequence);
            builder.AddComponentParameter(sequence + 1, "Classes", classes);
            builder.AddComponentParameter(sequence + 2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps content in a flex div centred horizontally; used for both the column titles and
        /// the checkboxes.
        /// </summary>
        private static void RenderCentered(RenderTreeBuilder builder, RenderFragment content)
        {
            builder.OpenComponent<Div>(0);
            builder.AddComponentParameter(1, "Classes", new Enum[] { Display.Flex, JustifyContent.Center });
            builder.AddComponentParameter(2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// The callback is created with this component as receiver, so the event is dispatched
        /// through this component, which can then re-render and read the new field value back
        /// through the row getters.
        /// </summary>
        private void RenderCheckbox(RenderTreeBuilder builder, bool isChecked, Action<bool> setChecked)
        {
            builder.OpenComponent<Checkbox>(0);
            builder.AddComponentParameter(1, "Checked", isChecked);
            builder.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
            builder.CloseComponent();
        }

        /// <summary>
        /// Re-renders and reopens the dialog with the checkbox fields as they currently stand,
        /// without loading anything from a model.
        /// </summary>
        public async Task UpdateSelection(string name, bool value, string selection)
        {
            await InvokeAsync(StateHasChanged);
            await _userAlertsDialogComponent.Show();
        }

        /// <summary>
        /// Returns Indeterminate when alertType includes the requested channel and Uncheck
        /// otherwise, and Show treats Indeterminate as ticked. Example: EMail gives Indeterminate
        /// for isEmail true and Uncheck for false, so only the email box starts ticked; Both ticks
        /// both boxes and None ticks neither.
        /// </summary>
        private Task<CheckboxStatus> CalculateStatus(AlertType alertType, bool isEmail)
        {
            if (alertType == AlertType.Both)
            {
                return Task.FromResult(CheckboxStatus.Indeterminate);
            }
            if (isEmail && alertType == AlertType.EMail)
            {
                return Task.FromResult(CheckboxStatus.Indeterminate);
            }

            if (!isEmail && alertType == AlertType.SMS)
            {
                return Task.FromResult(CheckboxStatus.Indeterminate);
            }

            return Task.FromResult(CheckboxStatus.Uncheck);
        }

        /// <summary>
        /// For each of the seven alert kinds, asks CalculateStatus once per channel and stores
        /// whether the answer is Indeterminate; the inner blocks only scope the reused status
        /// variable. It then copies the values into _modelToSubmit, takes the JSON baseline,
        /// re-renders and opens the dialog.
        /// </summary>
        public async Task Show(TaxpayerAlertDto userAlerts)
        {
            {
                var status = await CalculateStatus(userAlerts.DocumentSubmited, true);
                _documentSubmited_Email_Checked = status == CheckboxStatus.Indeterminate;
                status = await CalculateStatus(userAlerts.DocumentSubmited, false);
                _documentSubmited_SMS_Checked = status == CheckboxStatus.Indeterminate;
            }
            {
                var status = await CalculateStatus(userAlerts.NewDebt, true);
                _newDebt_Email_Checked = status == CheckboxStatus.Indeterminate;
                status = await CalculateStatus(userAlerts.NewDebt, false);
                _newDebt_SMS_Checked = status == CheckboxStatus.Indeterminate;
            }
            {
                var status = await CalculateStatus(userAlerts.ExpDueDateDebt, true);
                _expDueDateDebt_Email_Checked = status == CheckboxStatus.Indeterminate;
                status = await CalculateStatus(userAlerts.ExpDueDateDebt, false);
                _expDueDateDebt_SMS_Checked = status == CheckboxStatus.Indeterminate;
            }
            {
                var status = await CalculateStatus(userAlerts.NewEbill, true);
                _newEbill_Email_Checked = status == CheckboxStatus.Indeterminate;
                status = await CalculateStatus(userAlerts.NewEbill, false);
                _newEbill_SMS_Checked = status == CheckboxStatus.Indeterminate;
            }
            {
                var status = await CalculateStatus(userAlerts.ExpDueDateEbill, true);
                _expDueDateEbill_Email_Checked = status == CheckboxStatus.Indeterminate;
                status = await CalculateStatus(userAlerts.ExpDueDateEbill, false);
                _expDueDateEbill_SMS_Checked = status == CheckboxStatus.Indeterminate;
            }
            {
                var status = await CalculateStatus(userAlerts.UploadedPayRollPaymentRcpts, true);
                _uploadedPayRollPaymentRcpts_Email_Checked = status == CheckboxStatus.Indeterminate;
                status = await CalculateStatus(userAlerts.UploadedPayRollPaymentRcpts, false);
                _uploadedPayRollPaymentRcpts_SMS_Checked = status == CheckboxStatus.Indeterminate;
            }
            {
                var status = await CalculateStatus(userAlerts.UploadedPayRollPeriods, true);
                _uploadedPayRollPeriods_Email_Checked = status == CheckboxStatus.Indeterminate;
                status = await CalculateStatus(userAlerts.UploadedPayRollPeriods, false);
                _uploadedPayRollPeriods_SMS_Checked = status == CheckboxStatus.Indeterminate;
            }

            // Copying property by property keeps _modelToSubmit as this component's own instance,
            // so later edits to it leave the caller's dto untouched.
            _modelToSubmit.DocumentSubmited = userAlerts.DocumentSubmited;
            _modelToSubmit.NewDebt = userAlerts.NewDebt;
            _modelToSubmit.ExpDueDateDebt = userAlerts.ExpDueDateDebt;
            _modelToSubmit.NewEbill = userAlerts.NewEbill;
            _modelToSubmit.ExpDueDateEbill = userAlerts.ExpDueDateEbill;
            _modelToSubmit.UploadedPayRollPaymentRcpts = userAlerts.UploadedPayRollPaymentRcpts;
            _modelToSubmit.UploadedPayRollPeriods = userAlerts.UploadedPayRollPeriods;

            // Serialized right after the copy, so the snapshot equals the loaded values and
            // FormIsDirty starts out false.
            _initialModel = JsonSerializer.Serialize(_modelToSubmit);
            // Re-rendering before Show lets the dialog open with checkboxes that reflect the
            // fields just set.
            await InvokeAsync(StateHasChanged);
            await _userAlertsDialogComponent.Show();
        }

        /// <summary>
        /// Converts the checkbox pairs back into AlertType values, disables the buttons and sends
        /// the model only if its JSON differs from the snapshot. Returns true only after the PUT
        /// and OnSubmit have completed; the finally block re-enables the buttons on every path,
        /// including the early no-change return and both catch branches.
        /// </summary>
        public async Task<bool> SubmitForm()
        {
            var returnResult = false;
            try
            {
                _modelToSubmit.DocumentSubmited = CalculateAlertType(_documentSubmited_Email_Checked, _documentSubmited_SMS_Checked);
                _modelToSubmit.NewDebt = CalculateAlertType(_newDebt_Email_Checked, _newDebt_SMS_Checked);
                _modelToSubmit.ExpDueDateDebt = CalculateAlertType(_expDueDateDebt_Email_Checked, _expDueDateDebt_SMS_Checked);
                _modelToSubmit.NewEbill = CalculateAlertType(_newEbill_Email_Checked, _newEbill_SMS_Checked);
                _modelToSubmit.ExpDueDateEbill = CalculateAlertType(_expDueDateEbill_Email_Checked, _expDueDateEbill_SMS_Checked);
                _modelToSubmit.UploadedPayRollPaymentRcpts = CalculateAlertType(_uploadedPayRollPaymentRcpts_Email_Checked, _uploadedPayRollPaymentRcpts_SMS_Checked);
                _modelToSubmit.UploadedPayRollPeriods = CalculateAlertType(_uploadedPayRollPeriods_Email_Checked, _uploadedPayRollPeriods_SMS_Checked);

                // Disabling happens before the dirty check, so the no-change path also relies on
                // the finally block to turn the buttons back on.
                await DisableButtons();

                // Example: loaded NewDebt was EMail and the user also ticks SMS, so NewDebt
                // becomes Both, the JSON differs and the PUT runs; if every box matches what Show
                // loaded, the dialog is hidden and false is returned.
                if (!FormIsDirty(_modelToSubmit))
                {
                    await SW.ShowAlertInfo(LocalResources.sNoChangesFound);
                    await _userAlertsDialogComponent.Hide();
                    return false;
                }

                await Http.PutResponse("account/TaxpayerAlerts/update", _modelToSubmit);
                // Moves the baseline to the saved values, so a later cancel or resubmit without
                // further edits sees the form as clean.
                _initialModel = JsonSerializer.Serialize(_modelToSubmit);
                await OnSubmit.InvokeAsync();
                returnResult = true;
            }
            catch (WebApiException ex)
            {
                // Both catch branches show the message and return false, leaving the snapshot
                // unchanged, so the values that failed to save still compare as changes.
                await SW.ShowAlertError(ex.Message, GlobalResources.sError);
                returnResult = false;
            }
            catch (Exception ex)
            {
                await SW.ShowAlertError(ex.Message, GlobalResources.sError);
                returnResult = false;
            }
            finally
            {
                await EnableButtons();
            }
            return returnResult;
        }

        /// <summary>
        /// When the model differs from the snapshot, asks for confirmation; a dismissed prompt
        /// returns false, otherwise the model is reset from the snapshot and true is returned. A
        /// clean form returns true without asking.
        /// </summary>
        private async Task<bool> CancelForm()
        {
            if (FormIsDirty(_modelToSubmit))
            {
                var result = await SW.ShowConfirmation(LocalResources.sSaveQuestion, null, true, true, true, GlobalResources.sOk, GlobalResources.sCancel, null);
                if (result.IsDismissed)
                    return false;

                // Reached only when FormIsDirty was true, which needs a non-null snapshot, so
                // Deserialize receives a string here; the fallback covers a snapshot that
                // deserializes to null.
                _modelToSubmit = JsonSerializer.Deserialize<TaxpayerAlertDto>(_initialModel) ?? new();
                await InvokeAsync(StateHasChanged);
            }
            return true;
        }

        /// <summary>
        /// The ! applies to the nullable result of Equals: a null snapshot gives null, and null ==
        /// true is false; equal JSON gives false; different JSON gives true.
        /// </summary>
        private bool FormIsDirty(TaxpayerAlertDto dto)
        {
            return !_initialModel?.Equals(JsonSerializer.Serialize(dto)) == true;
        }       

        /// <summary>
        /// Called from SubmitForm's finally block, so the buttons come back after each save attempt
        /// whether it succeeded, found no change or threw.
        /// </summary>
        private async Task EnableButtons()
        {            
            _userAlertsDialogComponent.DefaultCloseButton.Enabled = true;
            _userAlertsDialogComponent.DefaultSaveButton.Enabled = true;
            await _userAlertsDialogComponent.DefaultSaveButton.StopIndicator();
        }

        /// <summary>
        /// Turns off both default buttons and starts the save button's indicator for the duration
        /// of the save.
        /// </summary>
        private async Task DisableButtons()
        {
            _userAlertsDialogComponent.DefaultCloseButton.Enabled = false;
            _userAlertsDialogComponent.DefaultSaveButton.Enabled = false;
            await _userAlertsDialogComponent.DefaultSaveButton.StartIndicator();
        }

        /// <summary>
        /// Inverse of the mapping in Show: email and SMS both true give Both, only email gives
        /// EMail, only SMS gives SMS, and neither gives None.
        /// </summary>
        private AlertType CalculateAlertType(bool eMailStatus, bool smsStatus)
        {
            if (eMailStatus && smsStatus)
            {
                return AlertType.Both;
            }
            if (eMailStatus && !smsStatus)
            {
                return AlertType.EMail;
            }
            if (!eMailStatus && smsStatus)
            {
                return AlertType.SMS;
            }
            return AlertType.None;
        }
    }
}

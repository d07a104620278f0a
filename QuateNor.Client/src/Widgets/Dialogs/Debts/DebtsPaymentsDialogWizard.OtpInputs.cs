/*
 * Drives part of a payment wizard dialog: stepping back, opening a module purchase page, and
 * handling a six-box one-time-code entry. Each key-up in an input box may move focus to the next
 * box, and then re-checks whether the execute button for step 4 can be enabled. The code is read
 * back from six string fields, with a space standing in for each empty box. Paired helpers start
 * and stop busy indicators and toggle the navigation buttons. Dispose detaches the timer callback.
 */
using Common.Libs;
using Common.Shared.AccServices;
using Common.Shared.Scrapers;
using Metronic.Components;
using Metronic.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.AspNetCore.Components.Forms;
using Metronic;
using Metronic.Services;
using System.Net.Http;
using QuateNor.Shared;
using System.Text;
using System.Net.Http.Json;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;

namespace QuateNor.Client.Widgets.Dialogs.Debts
{
    public partial class DebtsPaymentsDialogWizard : KTComponent, IDisposable
    {
        // === METHODS PAGE 1 ===

        private Task DecreaseStep()
        {
            // Step 1 is the lower bound, so going back from it leaves _currentStep unchanged.
            if (_currentStep == 1)
                return Task.CompletedTask;

            _currentStep--;

            return Task.CompletedTask;
        }

        private void NavigateToModulePayment()
        {
            // A URI containing "test" or "beta", in any letter case, opens the beta purchase URL;
            // any other URI opens the regular one, each in a new tab with noreferrer and noopener.
            if (Navigation.Uri.Contains("test", StringComparison.OrdinalIgnoreCase) ||
                Navigation.Uri.Contains("beta", StringComparison.OrdinalIgnoreCase))

                JS.InvokeVoid("window.open", BuyBetaModuleUrl, "_blank", "noreferrer", "noopener");

            else

                JS.InvokeVoid("window.open", BuyModuleUrl, "_blank", "noreferrer", "noopener");
        }
        // === END METHODS PAGE 1 ===


        // === METHODS PAGE 3 ===
        private async Task DoKeyUp(InputEdit current, InputEdit next, string key)
        {
            // Focus advances only when the current box holds exactly one character and the key
            // parses as an integer; Backspace, Tab or a letter leave focus where it is.
            if (current.GetValue()?.Length == 1 && int.TryParse(key, out _))
            {
                await next.Focus();
            }

            // This runs on every key-up, even when focus stays, so deleting a digit disables the
            // button again.
            EnableExecutePaymentButton();
        }

        private async Task InKeyUp1(KeyboardEventArgs args)
        {
            await DoKeyUp(_in1, _in2, args.Key);
        }

        private async Task InKeyUp2(KeyboardEventArgs args)
        {
            await DoKeyUp(_in2, _in3, args.Key);
        }

        private async Task InKeyUp3(KeyboardEventArgs args)
        {
            await DoKeyUp(_in3, _in4, args.Key);
        }

        private async Task InKeyUp4(KeyboardEventArgs args)
        {
            await DoKeyUp(_in4, _in5, args.Key);
        }

        private async Task InKeyUp5(KeyboardEventArgs args)
        {
            await DoKeyUp(_in5, _in6, args.Key);
        }

        /// <summary>
        /// The last box has no next input, so focus goes to the step 4 button instead.
        /// </summary>
        private async Task InKeyUp6(KeyboardEventArgs args)
        {
            if (_in6.GetValue()?.Length == 1 && int.TryParse(args.Key, out _))
            {
                await _in6.Blur();
                _ = Task.Run(async () =>
                {
                    await _nextBtnStep4.Focus();

                });
            }

            EnableExecutePaymentButton();
        }

        private string GetOtpCodeFromUserInput()
        {
            var sb = new StringBuilder();
            // Each empty box adds a space, so the result is always six characters; boxes
            // "1","2","","4","5","6" give "12 456".
            sb.Append(string.IsNullOrEmpty(_code_1) ? " " : _code_1);
            sb.Append(string.IsNullOrEmpty(_code_2) ? " " : _code_2);
            sb.Append(string.IsNullOrEmpty(_code_3) ? " " : _code_3);
            sb.Append(string.IsNullOrEmpty(_code_4) ? " " : _code_4);
            sb.Append(string.IsNullOrEmpty(_code_5) ? " " : _code_5);
            sb.Append(string.IsNullOrEmpty(_code_6) ? " " : _code_6);

            return sb.ToString();
        }

        private void DisableOtpInputs(bool dis)
        {
            // A box whose reference is null is skipped, so this can be called before any box is
            // assigned.
            if (_in1 != null)
                _in1.Enabled = !dis;
            if (_in2 != null)
                _in2.Enabled = !dis;
            if (_in3 != null)
                _in3.Enabled = !dis;
            if (_in4 != null)
                _in4.Enabled = !dis;
            if (_in5 != null)
                _in5.Enabled = !dis;
            if (_in6 != null)
                _in6.Enabled = !dis;
        }

        private void ClearOtpInputs()
        {
            // This clears the values only; the execute button is not re-evaluated here.
            if (_in1 != null)
                _in1.SetValue("");
            if (_in2 != null)
                _in2.SetValue("");
            if (_in3 != null)
                _in3.SetValue("");
            if (_in4 != null)
                _in4.SetValue("");
            if (_in5 != null)
                _in5.SetValue("");
            if (_in6 != null)
                _in6.SetValue("");
        }

        private void EnableExecutePaymentButton()
        {
            // The button is enabled only when no space placeholder remains, meaning all six boxes
            // are filled.
            _nextBtnStep4.Enabled = !GetOtpCodeFromUserInput().Contains(" ");
        }

        private async Task EnableButtonsAndInputs()
        {
            // This undoes DisableButtonsAndInputs; the enabled state of the step 4 button is left
            // to EnableExecutePaymentButton.
            await _nextBtn.StopIndicator();
            await _nextBtnStep4.StopIndicator();

            _nextBtn.Enabled = true;
            _backBtn.Enabled = true;
            _isSelect2Disabled = false;
        }

        private async Task DisableButtonsAndInputs()
        {
            await _nextBtn.StartIndicator();
            await _nextBtnStep4.StartIndicator();

            // The select flag changes together with the buttons, so the selection is locked for as
            // long as an operation runs.
            _isSelect2Disabled = true;
            _nextBtn.Enabled = false;
            _backBtn.Enabled = false;
        }

        public void Dispose()
        {
            // Unsubscribing stops the timer from calling back into a disposed component; the null
            // check lets Dispose run when no timer was set.
            if (Timer is not null)
                Timer.OnTimerChanged -= OverTimeAndOnTickCallback;

            GC.SuppressFinalize(this);
        }
        // === END METHODS PAGE 3 ===

    }
}

/*
 * Handles the six-box one-time-code entry step of a bill payment wizard and the busy state of its
 * buttons. Key-up handlers pass the current box, the next box and the pressed key to DoKeyUp, and
 * the last box sends focus to the next button. The code is built from the _code_1 to _code_6
 * fields, and the execute button is enabled only when none of them is blank. Dispose detaches the
 * timer handler.
 */
#nullable enable
using Metronic.Components;
using Microsoft.AspNetCore.Components.Web;
using Metronic.Services;
using Metronic.Components.Forms;
using Microsoft.AspNetCore.Components;
using System.Text;
using System.ComponentModel.DataAnnotations;

namespace QuateNor.Client.Widgets.Dialogs.Ebills;

public partial class BillPaymentsDialogWizard : KTComponent, IDisposable
{
    async Task InKeyUp4(KeyboardEventArgs args)
    {
        await DoKeyUp(_in4, _in5, args.Key);
    }

    async Task InKeyUp5(KeyboardEventArgs args)
    {
        await DoKeyUp(_in5, _in6, args.Key);
    }

    async Task InKeyUp6(KeyboardEventArgs args)
    {
        int nmb;
        // Focus leaves the last box only when it holds exactly one character and the key parses as
        // an integer, so "7" qualifies but "Backspace" does not.
        if (_in6!.GetValue()?.Length == 1 && int.TryParse(args.Key, out nmb))
        {
            await _in6.Blur();
            // Focusing the next button is not awaited, so the handler goes on to re-check the
            // execute button at once.
            _ = Task.Run(async () =>
            {
                await _nextBtn!.Focus();
                return;
            });
        }

        // This runs after any key in the last box, not only digits.
        EnableExecutePaymentButton();
    }

    /// <summary>
    /// Each null or empty code becomes one space marking a gap, so codes "1","2","","4","5","6"
    /// give "12 456".
    /// </summary>
    private string GetOtpCodeFromUserInput()
    {
        StringBuilder otpCode = new();
        otpCode.Append(string.IsNullOrEmpty(_code_1) ? " " : _code_1);
        otpCode.Append(string.IsNullOrEmpty(_code_2) ? " " : _code_2);
        otpCode.Append(string.IsNullOrEmpty(_code_3) ? " " : _code_3);
        otpCode.Append(string.IsNullOrEmpty(_code_4) ? " " : _code_4);
        otpCode.Append(string.IsNullOrEmpty(_code_5) ? " " : _code_5);
        otpCode.Append(string.IsNullOrEmpty(_code_6) ? " " : _code_6);

        return otpCode.ToString();
    }

    /// <summary>
    /// Passing true disables every box that is not null, and false re-enables them.
    /// </summary>
    private void DisableOtpInputs(bool dis)
    {
        if (_in1 != null)
        {
            _in1.Enabled = !dis;
        }

        if (_in2 != null)
        {
            _in2.Enabled = !dis;
        }

        if (_in3 != null)
        {
            _in3.Enabled = !dis;
        }

        if (_in4 != null)
        {
            _in4.Enabled = !dis;
        }

        if (_in5 != null)
        {
            _in5.Enabled = !dis;
        }

        if (_in6 != null)
        {
            _in6.Enabled = !dis;
        }
    }

    private void ClearOtpInputs()
    {
        if (_in1 != null)
        {
            _in1.SetValue("");
        }

        if (_in2 != null)
        {
            _in2.SetValue("");
        }

        if (_in3 != null)
        {
            _in3.SetValue("");
        }

        if (_in4 != null)
        {
            _in4.SetValue("");
        }

        if (_in5 != null)
        {
            _in5.SetValue("");
        }

        if (_in6 != null)
        {
            _in6.SetValue("");
        }
    }

    /// <summary>
    /// Enables/disables the execute payment button
    /// </summary>
    private void EnableExecutePaymentButton()
    {
        // "12 456" contains a space and disables the button, while "123456" enables it.
        _nextBtnStep4!.Enabled = !GetOtpCodeFromUserInput().Contains(" ");
    }

    /// <summary>
    /// Stops the indicator on buttons, enables the next and back buttons,
    /// and sets all combobox instances to Enabled state.
    /// </summary>
    private async Task EnableButtonsAndInputs()
    {
        // _nextBtnStep4 loses its indicator here but keeps its enabled state, which
        // EnableExecutePaymentButton sets.
        await _nextBtn!.StopIndicator();
        await _nextBtnStep4!.StopIndicator();

        _nextBtn!.Enabled = true;
        _backBtn!.Enabled = true;
        _isSelect2Disabled = false;
    }

    /// <summary>
    /// Disables combobox instances, and puts indicator on buttons, and disables the next and back buttons.
    /// </summary>
    private async Task DisableButtonsAndInputs()
    {
        await _nextBtn!.StartIndicator();
        // _nextBtnStep4 shows an indicator, but its Enabled value is not changed here.
        await _nextBtnStep4!.StartIndicator();

        _isSelect2Disabled = true;
        _nextBtn.Enabled = false;
        _backBtn!.Enabled = false;
    }

    public void Dispose()
    {
        if (Timer != null)
        {
            // Detaching stops the timer from calling back into this disposed component; a null
            // Timer has nothing to detach.
            Timer.OnTimerChanged -= Handler_OnTimerChanged;
        }
        GC.SuppressFinalize(this);
    }
}

// Stand-in for the Common.Shared.AccServices data transfer objects of the taxpayer's alerts: the alert e-mail and phone,
// and per alert the channels it goes by.
using Common.Shared.AccServices.Enums.TaxpayerAlert;

namespace Common.Shared.AccServices.DataTransferObjects.TaxpayerAlert;

public class TaxpayerAlertDto
{
    /// <summary>Null while no alert e-mail is set.</summary>
    public string? Email { get; set; }
    /// <summary>Null while no alert phone is set.</summary>
    public string? PhoneNumber { get; set; }
    public AlertType DocumentSubmited { get; set; }
    public AlertType NewDebt { get; set; }
    public AlertType ExpDueDateDebt { get; set; }
    public AlertType NewEbill { get; set; }
    public AlertType ExpDueDateEbill { get; set; }
    public AlertType UploadedPayRollPaymentRcpts { get; set; }
    public AlertType UploadedPayRollPeriods { get; set; }
}

public class TaxpayerAlertsEmailDto
{
    public string Email { get; set; } = string.Empty;
}

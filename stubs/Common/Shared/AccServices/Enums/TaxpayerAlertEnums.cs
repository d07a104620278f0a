// Stand-in for the Common.Shared.AccServices enum of the channels an alert goes by.
namespace Common.Shared.AccServices.Enums.TaxpayerAlert;

public enum AlertType { None, EMail, SMS, Both }

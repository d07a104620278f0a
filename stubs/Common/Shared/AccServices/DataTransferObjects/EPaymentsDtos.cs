// Stand-in for Common.Shared.AccServices.DataTransferObjects.EPayments (the payments made through EpsilonPay: the list's
// rows, the receipt and its PDF/HTML forms, the record of a payment), .Requests.Payments and
// Common.Shared.AccServices.Enums.EPayments (a payment's status and type).
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Net;
using Common.Shared.AccServices.DataTransferObjects.Requests.Payments;
using Common.Shared.AccServices.Enums.EPayments;
using Common.Shared.AccServices.Enums.Supplier;

namespace Common.Shared.AccServices.DataTransferObjects.EPayments
{
    public enum PaymentCategoryType { Debt, Bill }

    /// <summary>A row of the payments list.</summary>
    public class EPaymentGridDto
    {
        public Guid Id { get; set; }
        public string InstructionId { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public PaymentCategoryType Category { get; set; }
        public string PaymentRef { get; set; } = string.Empty;
        public DateTimeOffset? TransactionDate { get; set; }
        public decimal Amount { get; set; }
        public decimal CommissionAmount { get; set; }
        public string ClearanceRef { get; set; } = string.Empty;
        public string CustomerName { get; set; } = string.Empty;
        public string DebtorIBan { get; set; } = string.Empty;
    }

    /// <summary>
    /// A payment's receipt. The pages fill the fields they know: either the payment's own fields (CustomerName,
    /// DebtorIBan, PaymentRef, CommissionAmount, ClearanceRef...) or lines already labelled (Recipient, Iban, RfCode).
    /// </summary>
    public class EPaymentReceiptDto
    {
        public string? TenantName { get; set; }
        public string? CustomerName { get; set; }
        public string? ClientName { get; set; }
        public string? Description { get; set; }
        public string? DebtorIBan { get; set; }
        public string? PaymentRef { get; set; }
        public DateTimeOffset? TransactionDate { get; set; }
        public decimal Amount { get; set; }
        public decimal CommissionAmount { get; set; }
        public decimal Commission { get; set; }
        /// <summary>The amount with the commission, as shown (e.g. "100,80 €").</summary>
        public string? FinalAmount { get; set; }
        public string? ClearanceRef { get; set; }
        public string? Recipient { get; set; }
        public string? Iban { get; set; }
        public string? RfCode { get; set; }
        /// <summary>The payment service's whole answer (not printed).</summary>
        public string? AllDetails { get; set; }

        private const string Title = "EpsilonPay payment receipt";

        /// <summary>The receipt's labelled values, in print order, leaving out the empty ones.</summary>
        private List<(string Label, string Value)> Rows()
        {
            var fee = CommissionAmount != 0 ? CommissionAmount : Commission;
            var rows = new List<(string Label, string? Value)>
            {
                ("Paid by", TenantName),
                ("Customer", CustomerName ?? ClientName),
                ("Description", Description),
                ("Debtor IBAN", DebtorIBan),
                ("Payment code", PaymentRef),
                ("Transaction date", TransactionDate?.ToString("dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture)),
                ("Amount", Money(Amount)),
                ("Commission", Money(fee)),
                ("Total", FinalAmount ?? Money(Amount + fee)),
                ("Clearance reference", ClearanceRef),
            };
            return rows.Where(r => !string.IsNullOrWhiteSpace(r.Value)).Select(r => (r.Label, r.Value!)).ToList();
        }

        /// <summary>The lines that come labelled already.</summary>
        private IEnumerable<string> Lines() => new[] { Recipient, Iban, RfCode }.Where(l => !string.IsNullOrWhiteSpace(l))!;

        private static string Money(decimal value) => value.ToString("N2", CultureInfo.CurrentCulture) + " €";

        /// <summary>The receipt as a pdfmake document definition.</summary>
        public static object GetDocDefinition(EPaymentReceiptDto receipt)
        {
            var body = receipt.Rows().Select(r => new object[] { new { text = r.Label, bold = true }, r.Value }).ToArray();
            var content = new List<object> { new { text = Title, style = "header" } };
            if (body.Length > 0)
                content.Add(new { table = new { widths = new[] { "35%", "65%" }, body }, layout = "lightHorizontalLines" });
            content.AddRange(receipt.Lines().Select(line => new { text = line, margin = new[] { 0, 6, 0, 0 } }));
            return new
            {
                info = new { title = Title },
                content,
                styles = new { header = new { fontSize = 16, bold = true, margin = new[] { 0, 0, 0, 12 } } },
                defaultStyle = new { fontSize = 10 },
            };
        }

        /// <summary>The receipt as an HTML fragment.</summary>
        public static string GetHtmlString(EPaymentReceiptDto receipt)
        {
            static string E(string text) => WebUtility.HtmlEncode(text);
            var rows = string.Concat(receipt.Rows().Select(r => $"<tr><th>{E(r.Label)}</th><td>{E(r.Value)}</td></tr>"));
            var lines = string.Concat(receipt.Lines().Select(l => $"<p>{E(l)}</p>"));
            return $"<h3>{E(Title)}</h3><table>{rows}</table>{lines}";
        }
    }

    /// <summary>The record of a payment the client keeps after paying.</summary>
    public class CreatePaymentRequestDto
    {
        public EPaymentType Type { get; set; }
        public EPaymentApiStatus Status { get; set; }
        public string RequestValue { get; set; } = string.Empty;
        public string ResponseValue { get; set; } = string.Empty;
        public string PayerVat { get; set; } = string.Empty;
        public string PayerName { get; set; } = string.Empty;
        public string OrganizationId { get; set; } = string.Empty;
        public CreatePaymentDetailDto PaymentDetail { get; set; } = new();
    }
}

namespace Common.Shared.AccServices.DataTransferObjects.Requests.Payments
{
    public class CreatePaymentDetailDto
    {
        public string Iban { get; set; } = string.Empty;
        public decimal Amount { get; set; }
        public decimal Commission { get; set; }
        public string TotalAmount { get; set; } = string.Empty;
        public string TransactionDate { get; set; } = string.Empty;
        /// <summary>The receipt as HTML.</summary>
        public string LongDescription { get; set; } = string.Empty;
        public string RfCode { get; set; } = string.Empty;
        public string OrganizationId { get; set; } = string.Empty;
    }
}

namespace Common.Shared.AccServices.Enums.EPayments
{
    /// <summary>Where a payment instruction stands at the payment service.</summary>
    public enum EPaymentApiStatus { Pending, Completed, Failed }

    /// <summary>What a payment pays: a debt, or the bill of a supplier.</summary>
    public enum EPaymentType
    {
        [Display(Name = "Debt")] Debt,
        [Display(Name = "DEI bill")] DEI,
        [Display(Name = "Heron bill")] Heron,
        [Display(Name = "Protergia bill")] Protergia,
        [Display(Name = "WattVolt bill")] WattVolt,
        [Display(Name = "Nova bill")] Nova,
        [Display(Name = "Zenith bill")] Zenith,
        [Display(Name = "Cosmote bill")] Cosmote,
        [Display(Name = "Vodafone bill")] Vodafone,
        [Display(Name = "Eyath bill")] Eyath,
    }
}

namespace Common.Shared.AccServices.Enums.EPayments.Extensions
{
    public static class EPaymentTypeExtensions
    {
        /// <summary>The payment type of a supplier's bills.</summary>
        public static EPaymentType ConvertToPaymentTypeEnum(this SupplierCompany company) => Enum.Parse<EPaymentType>(company.ToString());
    }
}

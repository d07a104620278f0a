// Stand-in for the backend's EpsilonPay endpoints and for the EpsilonPay payment service behind them: the saved
// credentials (checked against the service's users), the user's status and accounts, the organisations it pays with
// their extra fields, the commission rule, the payment in two steps (a one-time code by SMS through the outbox, then
// the debit, the record and the paid amount of the bill or installment), and the list of payments made.
// A refusal of the payment service answers 409 with { code, message }; the code names the refusal (ModuleActivation,
// UserToken, UserAuthorizationForModule, LoggedInNbg, WrongOtp, LockedOtpAccount, or another for the rest).
using System.Globalization;
using System.Security.Claims;
using System.Text.Json;
using Common.Libs.Extensions;
using Common.Libs.Models;
using Common.Shared.AccServices.DataTransferObjects.EPayments;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;
using Common.Shared.AccServices.Enums.EPayments;
using Common.Shared.AccServices.Enums.Taxpayer;
using QuateNor.Server.Services;
using QuateNor.Server.Store;
using QuateNor.Shared.Models.Debts;
using QuateNor.Shared.Models.EBills;

namespace QuateNor.Server.Endpoints;

public static class EpsilonPayEndpoints
{
    public static void MapEpsilonPayEndpoints(this IEndpointRouteBuilder app, IEndpointRouteBuilder api)
    {
        // ---- The credentials saved in QuateNor ----

        api.MapGet("/epayments/GetCredentials", (ClaimsPrincipal user, DataStore store) =>
        {
            var saved = store.Read(d => d.EpsilonPayCredentials.FirstOrDefault(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId()) is { } c
                ? new EpsilonPayCredentialsDto { Username = c.Username, Password = c.Password, SubscriptionKey = c.SubscriptionKey, Source = EServiceType.None }
                : null);
            return saved is null ? Results.Text("No EpsilonPay credentials are saved.", statusCode: StatusCodes.Status404NotFound) : Results.Ok(saved);
        });

        // Saved only when the payment service knows them as the taxpayer's user.
        api.MapPost("/epayments/InsertOrUpdateCredentials", (EpsilonPayCredentialsDto credentials, ClaimsPrincipal user, DataStore store) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var saved = store.Write(d =>
            {
                if (!d.EpsilonPayUsers.Any(u => u.TaxpayerId == taxpayerId && u.Username == credentials.Username
                        && u.Password == credentials.Password && u.SubscriptionKey == credentials.SubscriptionKey))
                    return false;
                var row = d.EpsilonPayCredentials.FirstOrDefault(c => c.TaxpayerId == taxpayerId);
                if (row is null)
                    d.EpsilonPayCredentials.Add(row = new EpsilonPayCredential { TaxpayerId = taxpayerId });
                row.Username = credentials.Username;
                row.Password = credentials.Password;
                row.SubscriptionKey = credentials.SubscriptionKey;
                return true;
            });
            return saved ? Results.Ok() : Results.Text("EpsilonPay did not accept these credentials.", statusCode: StatusCodes.Status422UnprocessableEntity);
        });

        api.MapPost("/epayments/DeleteCredentials", (ClaimsPrincipal user, DataStore store) =>
        {
            store.Write(d => d.EpsilonPayCredentials.RemoveAll(c => c.TaxpayerId == user.Claims.GetTaxpayerGuidId()));
            return Results.Ok();
        });

        // ---- The payment service ----

        // True when the user can pay; every reason it cannot is a refusal.
        api.MapGet("/epayments/UserStatus", (ClaimsPrincipal user, DataStore store) =>
            store.Read(d => CheckUser(d, user.Claims.GetTaxpayerGuidId(), out _) ?? Results.Ok(true)));

        api.MapGet("/epayments/UserBankAccounts", (ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            return CheckUser(d, taxpayerId, out _) ?? Results.Ok(d.BankAccounts.Where(a => a.TaxpayerId == taxpayerId).Select(a => new UserBankAccountResponseDto
            {
                Iban = a.Iban, Alias = a.Alias, Description = a.Description, BankName = a.BankName,
                AccountBalance = a.AccountBalance, AvailableBalance = a.AvailableBalance, Currency = a.Currency,
            }).ToList());
        }));

        // The organisation of an RF code; JSON null when none.
        api.MapGet("/epayments/OrganizationByRfCode", (string? rfCode, DataStore store) => store.Read(d =>
        {
            var organisation = ByRfCode(d, rfCode);
            return organisation is null ? null : new OrganizationByRFRepsonseDto { OrganizationId = organisation.Id, OrganizationName = organisation.Name };
        }));

        // The organisations whose name holds the text, the one of exactly that name first; for an RF code (the debt
        // wizard searches AADE debts by theirs), the organisation of that code.
        api.MapGet("/epayments/OrganizationsByName", (string? name, DataStore store) => store.Read(d =>
        {
            var text = name?.Trim() ?? "";
            if (ByRfCode(d, text) is { } byCode)
                return [new OrganizationByNameResponseDto { Id = byCode.Id, Name = byCode.Name }];
            return text.Length == 0 ? [] : d.PaymentOrganisations
                .Where(o => o.Name.Contains(text, StringComparison.CurrentCultureIgnoreCase))
                .OrderBy(o => o.Name.Equals(text, StringComparison.CurrentCultureIgnoreCase) ? 0 : 1)
                .Select(o => new OrganizationByNameResponseDto { Id = o.Id, Name = o.Name })
                .ToList();
        }));

        api.MapGet("/epayments/ExtraInputFields", (string? organizationId, DataStore store) => store.Read(d =>
            d.PaymentOrganisations.FirstOrDefault(o => o.Id == organizationId)?.InputFields
                .Select(f => new ExtraInputFieldsResponseDto { Name = f.Name, Description = f.Description, Length = f.Length }).ToList() ?? []));

        api.MapGet("/epayments/Commission", (string? organizationId, decimal amount, DataStore store) => store.Read(d =>
            d.PaymentOrganisations.Any(o => o.Id == organizationId)
                ? Results.Ok(Commission(d, amount))
                : Refuse("UnknownOrganisation", "EpsilonPay does not know this organisation.")));

        // The first step of a payment: the instruction, and its one-time code sent by SMS to the user's phone.
        api.MapPost("/epayments/PaymentForOtp", (PaymentForOtpRequestDto request, ClaimsPrincipal user, DataStore store,
            EpsilonPayInstructions instructions, Outbox outbox) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            EpsilonPayInstruction? instruction = null;
            var refusal = store.Read(d =>
            {
                if (CheckUser(d, taxpayerId, out var payer) is { } refused)
                    return refused;
                var organisation = d.PaymentOrganisations.FirstOrDefault(o => o.Id == request.OrganizationId);
                if (organisation is null)
                    return Refuse("UnknownOrganisation", "EpsilonPay does not know this organisation.");
                var account = d.BankAccounts.FirstOrDefault(a => a.TaxpayerId == taxpayerId && a.Iban == request.Iban);
                if (account is null)
                    return Refuse("UnknownAccount", "EpsilonPay does not know this account.");
                var commission = Commission(d, request.Amount);
                if (BalanceRefusal(account, request.Amount + commission) is { } poor)
                    return poor;
                instruction = new EpsilonPayInstruction
                {
                    InstrId = instructions.NewId(), TaxpayerId = taxpayerId, OrganisationId = organisation.Id, BankAccountId = account.Id,
                    Iban = account.Iban, Amount = request.Amount, Commission = commission, Name = request.Name,
                    InputFields = new(request.InputFields ?? []), Phone = payer.Phone,
                };
                return null;
            });
            if (refusal is not null)
                return refusal;
            instructions.Add(instruction!);
            var code = Outbox.NewCode();
            outbox.Send(OutboxChannel.Sms, instruction!.Phone,
                $"EpsilonPay: {code} is the code of your payment of {instruction.Amount.ToString("N2", CultureInfo.InvariantCulture)} EUR.", code);
            return Results.Ok(new PaymentForOtpResponseDto { InstrId = instruction.InstrId });
        });

        // The second step: the code checked, then the debit, the record and the paid amount of what it pays.
        api.MapPost("/epayments/ExecutePayment", (ExecutePaymentRequestDto request, ClaimsPrincipal user, DataStore store,
            EpsilonPayInstructions instructions, Outbox outbox) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            var instruction = instructions.Get(taxpayerId, request.InstrId);
            if (instruction is null)
                return Refuse("UnknownInstruction", "EpsilonPay has no pending payment of this instruction.");
            if (!outbox.CheckCode(instruction.Phone, request.TanNumber))
            {
                if (++instruction.WrongCodes < EpsilonPayInstructions.WrongCodesAllowed)
                    return Refuse("WrongOtp", "The code is not the one sent. Type the code of the last SMS.");
                instructions.Remove(instruction.InstrId);
                return Refuse("LockedOtpAccount", "Too many wrong codes: the payment is cancelled.");
            }
            return store.Write(d =>
            {
                if (CheckUser(d, taxpayerId, out _) is { } refused)
                    return refused;
                var account = d.BankAccounts.First(a => a.Id == instruction.BankAccountId);
                var total = instruction.Amount + instruction.Commission;
                if (BalanceRefusal(account, total) is { } poor)
                    return poor;
                instructions.Remove(instruction.InstrId);
                account.AccountBalance -= total;
                account.AvailableBalance -= total;
                var payment = Record(d, instruction);
                var details = JsonSerializer.Serialize(new
                {
                    payment.InstructionId, payment.ClearanceRef, payment.OrganisationId, payment.PaymentRef, payment.DebtorIban,
                    payment.Amount, payment.Commission, payment.TransactionDate,
                });
                return Results.Ok(new ExecutePaymentResponseDto
                {
                    Amount = payment.Amount, TransactionTimeStamp = payment.TransactionDate.ToString("o"), AllDetails = details,
                });
            });
        });

        // The status of an instruction: pending until paid, then the payment's status.
        api.MapPost("/epayments/PaymentStatus", (PaymentStatusRequestDto request, ClaimsPrincipal user, DataStore store, EpsilonPayInstructions instructions) =>
        {
            var taxpayerId = user.Claims.GetTaxpayerGuidId();
            if (instructions.Get(taxpayerId, request.InstrId) is not null)
                return Results.Ok((int)EPaymentApiStatus.Pending);
            var status = store.Read(d => d.EpsilonPayPayments.FirstOrDefault(p => p.TaxpayerId == taxpayerId && p.InstructionId == request.InstrId)?.Status);
            return status is null
                ? Results.Text("No payment of this instruction.", statusCode: StatusCodes.Status404NotFound)
                : Results.Ok((int)Enum.Parse<EPaymentApiStatus>(status));
        });

        // A payment's details; the customer name given becomes the payment's.
        api.MapGet("/epayments/PaymentDetails", (string? instrId, string? customerName, ClaimsPrincipal user, DataStore store) => store.Write(d =>
        {
            var payment = d.EpsilonPayPayments.FirstOrDefault(p => p.TaxpayerId == user.Claims.GetTaxpayerGuidId() && p.InstructionId == instrId);
            if (payment is null)
                return Results.Text("No payment of this instruction.", statusCode: StatusCodes.Status404NotFound);
            if (!string.IsNullOrWhiteSpace(customerName))
                payment.CustomerName = customerName;
            return Results.Ok(new PaymentDetailsResponseDto
            {
                OrganizationName = d.PaymentOrganisations.FirstOrDefault(o => o.Id == payment.OrganisationId)?.Name ?? "",
                ClearanceRef = payment.ClearanceRef, PaymentRef = payment.PaymentRef, Amount = payment.Amount, TransactionDate = payment.TransactionDate,
            });
        }));

        // The client's record of a payment it made: the status it gives is kept on the payment it names (the latest of
        // that organisation, account, payment code and amount).
        api.MapPost("/epayments/UpdatePayment", (CreatePaymentRequestDto request, ClaimsPrincipal user, DataStore store) => store.Write(d =>
        {
            var detail = request.PaymentDetail;
            var payment = d.EpsilonPayPayments
                .Where(p => p.TaxpayerId == user.Claims.GetTaxpayerGuidId() && p.OrganisationId == request.OrganizationId && p.DebtorIban == detail.Iban
                    && p.Amount == detail.Amount && Normalize(p.PaymentRef) == Normalize(detail.RfCode))
                .MaxBy(p => p.TransactionDate);
            if (payment is null)
                return Results.Text("No such payment.", statusCode: StatusCodes.Status404NotFound);
            payment.Status = request.Status.ToString();
            return Results.Ok();
        }));

        // ---- The payments made ----

        // One page of the payments, newest first unless asked otherwise; searched in description and payment code;
        // filter "category": PaymentCategoryType numbers joined by "|".
        api.MapPost("/epayments/GetPaymentsGrid", (DataTablePostDto post, ClaimsPrincipal user, DataStore store) => store.Read(d =>
        {
            var all = d.EpsilonPayPayments.Where(p => p.TaxpayerId == user.Claims.GetTaxpayerGuidId()).Select(p => new EPaymentGridDto
            {
                Id = p.Id, InstructionId = p.InstructionId, Description = p.Description, Category = Enum.Parse<PaymentCategoryType>(p.Category),
                PaymentRef = p.PaymentRef, TransactionDate = p.TransactionDate, Amount = p.Amount, CommissionAmount = p.Commission,
                ClearanceRef = p.ClearanceRef, CustomerName = p.CustomerName, DebtorIBan = p.DebtorIban,
            }).ToList();
            IEnumerable<EPaymentGridDto> rows = all;
            if (post.Filters.GetValueOrDefault("category") is { Length: > 0 } categories)
            {
                var wanted = categories.Split('|').Select(int.Parse).ToHashSet();
                rows = rows.Where(r => wanted.Contains((int)r.Category));
            }
            if (!string.IsNullOrWhiteSpace(post.Search))
                rows = rows.Where(r => r.Description.Contains(post.Search, StringComparison.CurrentCultureIgnoreCase)
                    || r.PaymentRef.Contains(post.Search, StringComparison.CurrentCultureIgnoreCase));
            return DataTables.Page(post, all.Count, rows, r => r.TransactionDate, defaultDescending: true);
        }));
    }

    private static IResult Refuse(string code, string message) => Results.Json(new { code, message }, statusCode: StatusCodes.Status409Conflict);

    /// <summary>Null when the taxpayer's saved credentials are those of a service user who can pay, else the refusal.</summary>
    private static IResult? CheckUser(StoreData d, Guid taxpayerId, out EpsilonPayUser user)
    {
        user = null!;
        var saved = d.EpsilonPayCredentials.FirstOrDefault(c => c.TaxpayerId == taxpayerId);
        if (saved is null)
            return Results.Text("No EpsilonPay credentials are saved.", statusCode: StatusCodes.Status404NotFound);
        var found = d.EpsilonPayUsers.FirstOrDefault(u => u.TaxpayerId == taxpayerId && u.Username == saved.Username && u.Password == saved.Password);
        if (found is null)
            return Refuse("UserToken", "EpsilonPay gives no access with the saved credentials.");
        if (found.SubscriptionKey != saved.SubscriptionKey)
            return Refuse("UserAuthorizationForModule", "The saved subscription key does not authorise payments.");
        if (!found.ModuleEnabled)
            return Refuse("ModuleActivation", "The payment module is not activated.");
        if (!found.LoggedIn)
            return Refuse("LoggedInNbg", "You are not logged in at your bank.");
        user = found;
        return null;
    }

    /// <summary>The one rule: a fixed fee plus a percent of the amount, at most the maximum, in cents.</summary>
    private static decimal Commission(StoreData d, decimal amount)
    {
        var rule = d.EpsilonPayCommission;
        return Math.Min(rule.MaxFee, Math.Round(rule.FixedFee + amount * rule.Percent / 100m, 2, MidpointRounding.AwayFromZero));
    }

    /// <summary>A payment needs the amount with its commission below the account's available balance.</summary>
    private static IResult? BalanceRefusal(BankAccount account, decimal total) => total < account.AvailableBalance ? null
        : Refuse("InsufficientBalance", "The available balance of the account does not cover the amount and the commission.");

    private static string Normalize(string? code) => (code ?? "").Replace(" ", "");

    /// <summary>"RFkk" + reference: the organisation whose creditor code starts the reference; null when none.</summary>
    private static PaymentOrganisation? ByRfCode(StoreData d, string? rfCode)
    {
        var code = Normalize(rfCode);
        var reference = code.Length > 4 && code.StartsWith("RF", StringComparison.OrdinalIgnoreCase) ? code[4..] : null;
        return reference is null ? null
            : d.PaymentOrganisations.FirstOrDefault(o => !string.IsNullOrEmpty(o.RfCreditorCode) && reference.StartsWith(o.RfCreditorCode));
    }

    /// <summary>
    /// Records the payment of an instruction and adds it to the paid amount of what its payment code names: the
    /// taxpayer's open bill of that code, else the oldest open installment of the debt of that code.
    /// </summary>
    private static EpsilonPayPayment Record(StoreData d, EpsilonPayInstruction instruction)
    {
        var organisation = d.PaymentOrganisations.First(o => o.Id == instruction.OrganisationId);
        // The DOY organisation takes its code in three fields; the others in PAYMENT_CODE.
        var code = string.Concat(new[] { "DEBTOR_TAX_ID", "PAYMENT_CODE", "AUX_PAYMENT_CODE" }
            .Select(f => Normalize(instruction.InputFields.GetValueOrDefault(f))));
        var now = DateTimeOffset.Now;
        var payment = new EpsilonPayPayment
        {
            Id = Guid.NewGuid(), TaxpayerId = instruction.TaxpayerId, InstructionId = instruction.InstrId, TransactionDate = now,
            Category = organisation.Category, OrganisationId = organisation.Id, Description = organisation.Name, PaymentRef = code,
            CustomerName = instruction.Name, BankAccountId = instruction.BankAccountId, DebtorIban = instruction.Iban,
            Amount = instruction.Amount, Commission = instruction.Commission, Status = EPaymentApiStatus.Completed.ToString(),
            ClearanceRef = $"CLR{now:yyyyMMdd}{d.EpsilonPayPayments.Count + 1:D5}",
        };

        var bill = code.Length == 0 ? null : d.SupplierBills
            .Where(b => b.TaxpayerId == instruction.TaxpayerId && Normalize(b.PaymentCode) == code && b.PaidAmount < b.Amount)
            .OrderBy(b => b.DueDate).FirstOrDefault();
        if (bill is not null)
        {
            var company = d.SupplierSupplies.FirstOrDefault(s => s.Id == bill.SupplyId)?.Company.ToString() ?? organisation.Name;
            payment.SupplierBillId = bill.Id;
            payment.PaymentRef = bill.PaymentCode;
            payment.Description = $"{company} bill {bill.IssueDate:MM/yyyy}";
            bill.PaidAmount = Math.Min(bill.Amount, bill.PaidAmount + instruction.Amount);
            if (bill.PaidAmount >= bill.Amount)
                bill.Status = BillStatus.PaidByEpsilonPay;
        }
        else if (code.Length > 0 && d.Debts.FirstOrDefault(x => x.TaxpayerId == instruction.TaxpayerId && Normalize(x.PaymentCode) == code) is { } debt
                 && d.DebtInstallments.Where(i => i.DebtId == debt.Id && i.PaidAmount < i.Amount).OrderBy(i => i.InstallmentNum).FirstOrDefault() is { } installment)
        {
            payment.DebtInstallmentId = installment.Id;
            payment.PaymentRef = debt.PaymentCode;
            payment.Description = $"{debt.Description} - installment {installment.InstallmentNum}";
            installment.PaidAmount = Math.Min(installment.Amount, installment.PaidAmount + instruction.Amount);
            if (installment.PaidAmount >= installment.Amount)
                installment.Status = DebtInstallmentStatus.PaidByEpsilonPay;
        }

        d.EpsilonPayPayments.Add(payment);
        return payment;
    }
}

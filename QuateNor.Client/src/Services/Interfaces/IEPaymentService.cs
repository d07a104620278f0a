/*
 * Declares the asynchronous contract the client uses for payment work: bank account lookups,
 * organization searches by RF code or name, extra input fields, commission, payment execution,
 * status and details queries, and a payment update. Every member returns a Task, so callers await
 * each result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Shared.AccServices.DataTransferObjects.EpsilonPay;

namespace QuateNor.Client.Services.Interfaces
{
    public interface IEPaymentService
    {
        Task<bool> GetEpsilonPayUserStatus();
        Task<List<UserBankAccountResponseDto>> GetUserBankAccounts();
        /// <summary>
        /// Default interface method: implementers that do not override it return the same list as
        /// GetUserBankAccounts.
        /// </summary>
        Task<List<UserBankAccountResponseDto>> GetUserIbanList() => GetUserBankAccounts();
        Task<OrganizationByRFRepsonseDto> GetOrganizationByRfCode(string rfCode);
        Task<List<OrganizationByNameResponseDto>> GetOrganizationByName(string orgName);
        Task<List<ExtraInputFieldsResponseDto>> GetPaymentExtraInputFields(string organizationId);
        Task<decimal> GetCommission(string organizationId, string amount);
        Task<PaymentForOtpResponseDto> ExecutePaymentForOtp(PaymentForOtpRequestDto request);
        Task<ExecutePaymentResponseDto> ExecutePayment(ExecutePaymentRequestDto request);
        Task<int> GetPaymentStatus(PaymentStatusRequestDto request);
        Task<PaymentDetailsResponseDto> GetPaymentDetails(string instructionId, string customerName, Guid? debtInstallmentId, Guid? supplierContractBillId = null);
        /// <summary>
        /// Fully qualified because this DTO comes from the EPayments namespace, which is not
        /// imported here.
        /// </summary>
        Task UpdatePayment(Common.Shared.AccServices.DataTransferObjects.EPayments.CreatePaymentRequestDto request);
    }
}

// Stand-in for Common.Shared.AccServices.Entities.DataSyncLog: one run of a data sync, as the hub reports it.
using Common.Libs.Models;
using Common.Shared.AccServices.Enums.TaxPayer;

namespace Common.Shared.AccServices.Entities;

public class DataSyncLog
{
    public Guid Id { get; set; }
    public Guid TaxpayerId { get; set; }
    public SyncType SyncType { get; set; }
    public ActionLogger? ActionLogger { get; set; }
    public DateTimeOffset? StartDate { get; set; }
    public DateTimeOffset? EndDate { get; set; }
    public bool IsCompleted { get; set; }
    public bool IsFaulted { get; set; }
    public bool IsCompletedSuccesfully { get; set; }
}

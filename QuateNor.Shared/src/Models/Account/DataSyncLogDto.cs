/*
 * Holds the state of one sync run for a user: its sync type, optional end time, an action logger
 * and three status flags.
 */
using Common.Libs.Models;
using Common.Shared.AccServices.Enums.TaxPayer;

namespace QuateNor.Shared.Models.Account;


public class DataSyncLogDto
{
    public string Username { get; set; } = string.Empty;
    public SyncType SyncType { get; set; }
    public DateTimeOffset? EndDate { get; set; }
    /// <summary>
    /// Starts as a new ActionLogger, so a fresh instance never has a null logger.
    /// </summary>
    public ActionLogger ActionLogger { get; set; } = new();
    public bool IsCompleted { get; set; }
    public bool IsCompletedSuccesfully { get; set; }
    public bool IsFaulted { get; set; }
}

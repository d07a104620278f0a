// Stand-in for Common.Libs.Models.ActionLogger: the messages a job logs, keyed by their order.
namespace Common.Libs.Models;

public enum ActionType { Success, Warning, Critical }

public class ActionMessage
{
    public ActionType ActionType { get; set; }
    public string? Message { get; set; }
    public DateTimeOffset Date { get; set; }
}

public class ActionLogger : Dictionary<int, ActionMessage>
{
    public void Log(ActionType type, string message) => Add(Count, new ActionMessage { ActionType = type, Message = message, Date = DateTimeOffset.Now });

    public bool HasErrors() => Values.Any(m => m.ActionType == ActionType.Critical);

    public bool HasWarnings() => Values.Any(m => m.ActionType == ActionType.Warning);
}

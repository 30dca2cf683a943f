using DAL.Workflow;

namespace BLL.Workflow._IAppServices
{
    /// <summary>A service whose changes are logged with the caller's LogData.</summary>
    public interface ILogData
    {
        LogData LogData { get; set; }
    }
}

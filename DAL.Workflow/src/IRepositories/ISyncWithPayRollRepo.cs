using SharedKernel.Global;

namespace DAL.Workflow.IRepositories
{
    public interface ISyncWithPayRollRepo
    {
        /// <summary>
        /// Copies the approved, unsynced requests of the main type from the workflow database to the
        /// payroll database and marks them synced. requestId 0 takes every pending request.
        /// </summary>
        void SyncWithPayRoll(string connectionString, string payrollConnectionString, PayrollSyncRequestMainType mainType, long requestId = 0);
    }
}

namespace DAL.Workflow.ApplicationContext
{
    public static class ConnectionManager
    {
        /// <summary>Connection string of the branch database; its host sets it.</summary>
        public static string BranchConnectionString { get; set; }
    }
}

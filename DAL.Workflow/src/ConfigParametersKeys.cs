namespace DAL.Workflow
{
    /// <summary>The names are the ConfigKey texts of table ConfigParameter.</summary>
    public enum ConfigParametersKeys
    {
        AddOrganizationStructureFrom,
        SyncUsedWebTransaction
    }
}

namespace DAL.Workflow.Repository.Interfaces
{
    public interface IConfigParametersRepo
    {
        /// <summary>The ConfigValue stored for the key, or null when there is no such row.</summary>
        string GetConfigParameterValueByKey(ConfigParametersKeys key);
    }
}

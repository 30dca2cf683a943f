/*
 * Reads setting values from ConfigParameter by enum key.
 */
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities;
using DAL.Workflow.Repository.Interfaces;
using System.Linq;

namespace DAL.Workflow.Repositories
{
    public class ConfigParametersRepo : IConfigParametersRepo
    {
        private readonly WorkflowContext _context;

        public ConfigParametersRepo(WorkflowContext context) => _context = context;

        /// <summary>
        /// key.ToString() gives the member name, so SyncUsedWebTransaction matches exactly that
        /// ConfigKey text. Renaming a member breaks its lookup.
        /// </summary>
        public string GetConfigParameterValueByKey(ConfigParametersKeys key) =>
            _context.Set<ConfigParameter>().Where(x => x.ConfigKey == key.ToString()).Select(x => x.ConfigValue).FirstOrDefault();
    }
}

using DAL.Workflow.Repository.Interfaces;

namespace DAL.Workflow
{
    public interface IUnitOfWork
    {
        IFingerAreaProjectRepo FingerAreaProjectRepo { get; }
        IWfCommenRepo WfCommenRepo { get; }
        IConfigParametersRepo ConfigParametersRepo { get; }
        IReplacementOrganizationStructureRepo ReplacementOrganizationStructureRepo { get; }
        IVacationPlanRepo VacationPlanRepo { get; }

        /// <summary>Who makes the changes; a commit made while it is set is logged with it.</summary>
        LogData LogData { get; set; }

        int SaveChanges();

        int Commit();
    }
}

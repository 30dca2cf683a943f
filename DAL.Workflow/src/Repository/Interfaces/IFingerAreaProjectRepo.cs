using DAL.Workflow.Entities.General;
using DAL.Workflow.Models;
using System.Collections.Generic;
using System.Linq;

namespace DAL.Workflow.Repository.Interfaces
{
    public interface IFingerAreaProjectRepo
    {
        FingerAreaProject GetById(int id);

        /// <summary>The projects of one attendance area; 0 gives every project.</summary>
        IQueryable<FingerAreaProject> GetAll(int fingerAreaCode);

        List<FingerAreaProject> GetAll();

        List<FingerAreaProject> GetAll(FingerAreaProjectsSerchModel search);

        /// <summary>True when another project has the same project code.</summary>
        bool IsProjectCodeExist(FingerAreaProject model);

        /// <summary>True when another project has the same cost center.</summary>
        bool CheckUsedCostCenterInAnotherProject(FingerAreaProject model);

        /// <summary>True when the project already has a unit with the same unit number.</summary>
        bool IsFingerAreaUnitsCodeExist(FingerAreaUnit model);

        void Add(FingerAreaProject model);

        void Add(List<FingerAreaProject> models);

        void Add(List<FingerAreaUnit> models);

        void Edit(FingerAreaProject model);

        void Remove(FingerAreaProject model);
    }
}

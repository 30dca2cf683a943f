/*
 * Cost centers as a query for callers to narrow.
 */
using DAL.Workflow.Entities;
using System.Linq;

namespace DAL.Workflow.Repository.Interfaces
{
    public interface IWfCommenRepo
    {
        IQueryable<CostCenter> GetCostCenterQueryable();
    }
}

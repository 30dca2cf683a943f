/*
 * Reads a month's plans for sections and saves edited plan rows.
 */
using Models.Workflow.General;
using System.Collections.Generic;

namespace BLL.Workflow._IAppServices
{
    public interface IVacationPlanAppService
    {
        List<VacationPlanDto> GetVacationPlan(VacationPlanSearch search);

        void Edit(List<VacationPlanDto> models);
    }
}

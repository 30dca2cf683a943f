/*
 * Lists, asynchronously, the units that a manager heads as replacement-grid rows, for a request
 * code, a request type and an optional replacement employee.
 */
using Models.Workflow.BasicData.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BLL.Workflow._IAppServices.General
{
    public interface IReplacementOrganizationStructureAppService
    {
        Task<List<ReplacementOrganizationStructureGridDto>> GetOrganizationStructuresByManager(int managerCode, long? requestCode, int requestTypeCode, int? replacementEmployeeCode);
    }
}

/*
 * Reads vacation plan rows from VacationPlanRepo, filtered by the search fields and the current
 * language passed as an int, and maps them to DTOs; Edit writes back the edited rows.
 */
using AutoMapper;
using BLL.Workflow._IAppServices;
using DAL.Workflow;
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities.General;
using Models.Workflow.General;
using System.Collections.Generic;

namespace BLL.Workflow.AppServices.General
{
    public class VacationPlanAppService : IVacationPlanAppService, ILogData
    {
        private readonly IMapper _mapper;
        private readonly IUnitOfWork _unitOfWork;
        public LogData LogData { get; set; }

        public VacationPlanAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        public List<VacationPlanDto> GetVacationPlan(VacationPlanSearch search)
        {
            var items = _unitOfWork.VacationPlanRepo.Get(search.SectionCodes, search.Year, search.Month, 
                                                                search.EmployeeCode, (int)AppConfiguration.CurrentLanguage);
            return _mapper.Map<List<VacationPlanDto>>(items);
        }

        public void Edit(List<VacationPlanDto> models)
        {
            _unitOfWork.LogData = LogData;

            foreach (var item in models)
            {
                // Rows with an EmployeeCode of 0 are skipped.
                if(item.EmployeeCode != 0)
                { 
                    var dModel = _mapper.Map<WfVacationPlan>(item);
                    _unitOfWork.VacationPlanRepo.Edit(dModel);
                    // Each row is saved right after its Edit; the final Commit's result is
                    // discarded.
                    _unitOfWork.SaveChanges();
                }
            }

            _ = _unitOfWork.Commit();
        }
    }
}

/*
 * Configures the AutoMapper maps between the workflow DTOs, models and entities. The FAP DTOs'
 * Audit block is flattened onto the entities' CreatedBy and CreationDate.
 */
using AutoMapper;
using DAL.Workflow.Entities.General;
using DAL.Workflow.Models;
using Models.Workflow.General;

namespace BLL.Workflow
{
    /// <summary>The maps that the application services use.</summary>
    public class WorkflowProfile : Profile
    {
        public WorkflowProfile()
        {
            // ReverseMap also registers the entity-to-FingerAreaProjectFAPDto direction.
            CreateMap<FingerAreaProjectFAPDto, FingerAreaProject>()
                .ForMember(d => d.CreatedBy, o => o.MapFrom(s => s.Audit.CreatedBy))
                .ForMember(d => d.CreationDate, o => o.MapFrom(s => s.Audit.CreationDate))
                .ReverseMap();
            CreateMap<FingerAreaProject, FingerAreaProjectsDto>();
            // FingerAreaUnitsCode, CreatedBy and CreationDate have no source in this map and keep
            // their defaults.
            CreateMap<FingerAreaUnitModel, FingerAreaUnit>();
            CreateMap<FingerAreaUnitFAPDto, FingerAreaUnit>()
                .ForMember(d => d.CreatedBy, o => o.MapFrom(s => s.Audit.CreatedBy))
                .ForMember(d => d.CreationDate, o => o.MapFrom(s => s.Audit.CreationDate));
            CreateMap<VacationPlanModel, VacationPlanDto>();
            // EmployeeName has no entity member and is dropped.
            CreateMap<VacationPlanDto, WfVacationPlan>();
        }
    }
}

/*
 * Manages projects and their units through the unit of work's FingerAreaProjectRepo, with
 * AutoMapper converting between DTOs and entities in both directions. Reads map repository results
 * to DTOs. Save and Remove copy the caller-set LogData onto the unit of work and end in a single
 * Commit whose result they return. The two Excel uploads read the worksheet at index 0 from row 2
 * down, validate and build one DTO per row, and throw a CustomException on the first bad row, so
 * entities are added and committed only when every row has passed.
 */
using AutoMapper;
using BLL.Workflow._IAppServices;
using BLL.Workflow._IAppServices.General;
using DAL.Workflow;
using DAL.Workflow.Entities.General;
using DAL.Workflow.Models;
using DAL.Workflow.Repository.Interfaces;
using Models.Workflow;
using Models.Workflow.General;
using OfficeOpenXml;
using DALTATO.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BLL.Workflow.AppServices.General
{
    public class FingerAreaProjectAppService : IFingerAreaProjectAppService, ILogData
    {
        private readonly IMapper _mapper;
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Set by the caller; Save and Remove hand it to the unit of work before committing.
        /// </summary>
        public LogData LogData { get; set; }

        public FingerAreaProjectAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        public FingerAreaProjectFAPDto GetById(int id)
        {
            var item = _unitOfWork.FingerAreaProjectRepo.GetById(id);

            return _mapper.Map<FingerAreaProjectFAPDto>(item);
        }

        /// <summary>
        /// Fills only the code and the two names, each suffixed with the project code, so Name
        /// "Tower" with ProjectCode "P1" becomes "Tower-P1"; the Select runs over the repository's
        /// queryable before ToList materialises it.
        /// </summary>
        public IList<FingerAreaProjectFAPDto> GetAll(int fingerAreaCode = 0)
        {
            var queryable = _unitOfWork.FingerAreaProjectRepo.GetAll(fingerAreaCode);
            return queryable
                    .Select(x => new FingerAreaProjectFAPDto()
                    {
                        FingerAreaProjectsCode = x.FingerAreaProjectsCode,
                        ArabicName = x.ArabicName + "-" + x.ProjectCode,
                        Name = x.Name + "-" + x.ProjectCode,
                    })
                    .ToList();
        }

        /// <summary>
        /// Parameterless overload that maps every repository entity to the fuller
        /// FingerAreaProjectsDto rather than the trimmed FAP DTO.
        /// </summary>
        public List<FingerAreaProjectsDto> GetAll()
        {
            var items = _unitOfWork.FingerAreaProjectRepo.GetAll();
            return _mapper.Map<List<FingerAreaProject>, List<FingerAreaProjectsDto>>(items);
        }

        public List<FingerAreaProjectFAPDto> GetAllSearch(FingerAreaProjectsSerchModel search)
        {
            var items = _unitOfWork.FingerAreaProjectRepo.GetAll(search);
            return _mapper.Map<List<FingerAreaProjectFAPDto>>(items);
        }

        /// <summary>
        /// An id of 0 means insert; any other id is forced onto the entity as its key and the
        /// entity is edited. Both uniqueness checks run before Add or Edit, so a rejected model
        /// never reaches the repository.
        /// </summary>
        public int Save(FingerAreaProjectFAPDto model, int id = 0)
        {
            // Assigned before Commit so the commit runs with this caller's log data.
            _unitOfWork.LogData = LogData;

            var dModel = _mapper.Map<FingerAreaProject>(model);
            if (_unitOfWork.FingerAreaProjectRepo.IsProjectCodeExist(dModel))
                throw new CustomException(Resource.WorkflowCommonRes.ProjectCodeAlreadyExist);

            if (_unitOfWork.FingerAreaProjectRepo.CheckUsedCostCenterInAnotherProject(dModel))               
                throw new CustomException(Resource.WorkflowCommonRes.MsgCantUsedCostCenterInAnotherProject); 

            if (id == 0)
                _unitOfWork.FingerAreaProjectRepo.Add(dModel);
            else
            {
                // The id argument overrides whatever key the incoming model carried.
                dModel.FingerAreaProjectsCode = id;
                _unitOfWork.FingerAreaProjectRepo.Edit(dModel);
            }

            // The key is copied back only after Commit, so on an insert the caller's model
            // receives whatever key the entity holds once the commit has run.
            var result = _unitOfWork.Commit();
            model.FingerAreaProjectsCode = dModel.FingerAreaProjectsCode;
            return result;
        }

        public int UploadProjectFile(byte[] bytes, int actionBy, DateTime actionDate)
        {
            // EPPlus requires its license context to be set before an ExcelPackage is created.
            ExcelPackage.LicenseContext = LicenseContext.Commercial;
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                using (ExcelPackage package = new ExcelPackage(stream))
                {
                    ExcelWorksheet workSheet = package.Workbook.Worksheets[0];

                    var excelDataList = new List<FingerAreaProjectFAPDto>();

                    // Fills excelDataList and throws on the first invalid row, so nothing below
                    // runs for a file that has any bad row.
                    ValidateProjectsUploadFile(workSheet, excelDataList, actionBy, actionDate);

                    var modelList = _mapper.Map<List<FingerAreaProject>>(excelDataList);

                    // All rows go to the repository in one Add call and are saved by one Commit.
                    _unitOfWork.FingerAreaProjectRepo.Add(modelList);

                    return _unitOfWork.Commit();
                }
            }
        }

        /// <summary>
        /// Row 1 is treated as a header; columns 1 to 4 hold Name, ArabicName, CostCenterCode and
        /// ProjectCode, read as the cells' displayed Text. Cost center codes are loaded once before
        /// the loop, and each row gets an audit record with the given user and date and is marked
        /// active.
        /// </summary>
        private void ValidateProjectsUploadFile(ExcelWorksheet worksheet, List<FingerAreaProjectFAPDto> excelDataList, int actionBy, DateTime actionDate)
        {
            var costCenters = _unitOfWork.WfCommenRepo.GetCostCenterQueryable().Select(x => x.CostCenter1).ToList();
            for (int row = 2; row <= worksheet.Dimension.End.Row; row++)
            {
                string nameColValue = worksheet.Cells[row, 1].Text;
                string arabicNameColValue = worksheet.Cells[row, 2].Text;
                string costCenterColValue = worksheet.Cells[row, 3].Text;
                string projectCodeColValue = worksheet.Cells[row, 4].Text;

                var model = new FingerAreaProjectFAPDto
                {
                    Name = nameColValue,
                    ArabicName = arabicNameColValue,
                    ProjectCode = projectCodeColValue,
                    CostCenterCode = costCenterColValue,
                    Audit = new CreateModifyDto
                    {
                        CreatedBy = actionBy,
                        CreationDate = actionDate
                    },
                    IsActive = true
                };

                ValidateProjectsData(model, costCenters);
                excelDataList.Add(model);
            }
        }

        /// <summary>
        /// Checks run in a fixed order (name, Arabic name, project code, cost center presence, cost
        /// center existence, project code uniqueness) and the first failure throws. The cost center
        /// must match one of the loaded codes exactly as a string, and uniqueness is asked of the
        /// repository once per row.
        /// </summary>
        private void ValidateProjectsData(FingerAreaProjectFAPDto excelData, List<string> costCenters)
        {
            if (string.IsNullOrEmpty(excelData.Name))
                throw new CustomException(Resource.WorkflowCommonRes.NameRequired);

            if (string.IsNullOrEmpty(excelData.ArabicName))
                throw new CustomException(Resource.WorkflowCommonRes.Arabic_NameRequired);

            if (string.IsNullOrEmpty(excelData.ProjectCode))
                throw new CustomException(Resource.WorkflowCommonRes.ProjectCodeRequired);

            if (string.IsNullOrEmpty(excelData.CostCenterCode))
                throw new CustomException(Resource.WorkflowCommonRes.CostCenterRequired);

            if (!string.IsNullOrEmpty(excelData.CostCenterCode) && !costCenters.Any(x => x == excelData.CostCenterCode))
            {
                throw new CustomException(string.Format(Resource.WorkflowCommonRes.MsgCostCenterNotExists, excelData.CostCenterCode));
            }

            var dModel = _mapper.Map<FingerAreaProject>(excelData);
            if (_unitOfWork.FingerAreaProjectRepo.IsProjectCodeExist(dModel))
                throw new CustomException(Resource.WorkflowCommonRes.ProjectCodeAlreadyExist + " ("+ excelData.ProjectCode + ") ");
        }

        /// <summary>
        /// Same flow as UploadProjectFile but for units: the validated rows are mapped to
        /// FingerAreaUnit entities and added through FingerAreaProjectRepo before a single Commit.
        /// </summary>
        public int UploadProjectUnitFile(byte[] bytes, int actionBy, DateTime actionDate)
        {
            ExcelPackage.LicenseContext = LicenseContext.Commercial;
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                using (ExcelPackage package = new ExcelPackage(stream))
                {
                    ExcelWorksheet workSheet = package.Workbook.Worksheets[0];

                    var excelDataList = new List<FingerAreaUnitFAPDto>();

                    ValidateProjectUnitFile(workSheet, excelDataList, actionBy, actionDate);

                    var modelList = _mapper.Map<List<FingerAreaUnit>>(excelDataList);

                    _unitOfWork.FingerAreaProjectRepo.Add(modelList);

                    return _unitOfWork.Commit();
                }
            }
        }

        /// <summary>
        /// Columns 1 to 3 hold ProjectCode, UnitCode and UnitNumber. Every project is loaded once
        /// so that each row's project code can be resolved in memory to its FingerAreaProjectsCode.
        /// Failures throw, so the method either returns true or does not return at all.
        /// </summary>
        private bool ValidateProjectUnitFile(ExcelWorksheet worksheet, List<FingerAreaUnitFAPDto> excelDataList, int actionBy, DateTime actionDate)
        {
            var projectLst = _unitOfWork.FingerAreaProjectRepo.GetAll();
            for (int row = 2; row <= worksheet.Dimension.End.Row; row++)
            {
                string projectCode = worksheet.Cells[row, 1].Text;
                string unitCodeColValue = worksheet.Cells[row, 2].Text;
                string unitNumberColValue = worksheet.Cells[row, 3].Text;

                if (string.IsNullOrEmpty(projectCode))
                    throw new CustomException(Resource.WorkflowCommonRes.ProjectCodeRequired);

                // Exact string match; if several projects share a code, the first one in the
                // loaded list is used.
                var project = projectLst.FirstOrDefault(x => x.ProjectCode == projectCode);

                if (project == null)
                    throw new CustomException(string.Format(Resource.WorkflowCommonRes.ProjectCodeNotFoundFingerAreaProjectMsg, projectCode));

                var model = new FingerAreaUnitFAPDto
                {
                    FingerAreaProjectCode = project.FingerAreaProjectsCode,
                    UnitCode = unitCodeColValue,
                    UnitNumber = unitNumberColValue,
                    Audit = new CreateModifyDto
                    {
                        CreatedBy = actionBy,
                        CreationDate = actionDate
                    }
                };
                ValidateProjectUnitData(model, projectCode);
                excelDataList.Add(model);
            }
            return true;
        }

        /// <summary>
        /// Only UnitNumber is required here; the existence check goes through the repository, and
        /// its message shows the project code rather than the unit.
        /// </summary>
        private void ValidateProjectUnitData(FingerAreaUnitFAPDto excelData, string projectCode)
        {
            if (string.IsNullOrEmpty(excelData.UnitNumber))
                throw new CustomException(Resource.WorkflowCommonRes.UnitNumberRequired);

            var dModel = _mapper.Map<FingerAreaUnit>(excelData);
            if (_unitOfWork.FingerAreaProjectRepo.IsFingerAreaUnitsCodeExist(dModel))
                throw new CustomException(Resource.WorkflowCommonRes.ProjectUnitsAlreadyExistMsg + " (" + projectCode + ") ");
        }
        /// <summary>
        /// Throws when no project has this id, so Remove and Commit run only for an existing
        /// entity.
        /// </summary>
        public int Remove(int id)
        {
            _unitOfWork.LogData = LogData;

            var item = _unitOfWork.FingerAreaProjectRepo.GetById(id);
            if (item == null)
            {
                throw new CustomException(Models.Workflow.BasicData.Resource.BasicDataRes.NotExistdata);
            }

            _unitOfWork.FingerAreaProjectRepo.Remove(item);
            return _unitOfWork.Commit();
        }

        /// <summary>
        /// Maps the model to a FingerAreaUnit and returns the repository's answer, the same check
        /// the unit upload applies to each row.
        /// </summary>
        public bool IsFingerAreaUnitsCodeExist(FingerAreaUnitModel model)
        {
            var dModel = _mapper.Map<FingerAreaUnit>(model);
            return _unitOfWork.FingerAreaProjectRepo.IsFingerAreaUnitsCodeExist(dModel);
        }
    }
}

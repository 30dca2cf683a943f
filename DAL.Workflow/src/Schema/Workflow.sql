-- Workflow, branch and payroll tables as they stood before the migrations in Migrations.Workflow.
-- Plain SQL for SQL Server; the SQLite stand-in rewrites INT IDENTITY(1,1) PRIMARY KEY.

-- Workflow
CREATE TABLE ConfigParameter (ConfigKey NVARCHAR(100) NOT NULL PRIMARY KEY, ConfigValue NVARCHAR(200) NULL);
CREATE TABLE CostCenter (CostCenter NVARCHAR(50) NOT NULL PRIMARY KEY);
CREATE TABLE FingerAreaProjects (FingerAreaProjectsCode INT IDENTITY(1,1) PRIMARY KEY, FingerAreaCode INT NULL,
    Name NVARCHAR(200) NULL, ArabicName NVARCHAR(200) NULL, ProjectCode NVARCHAR(50) NULL, CostCenterCode NVARCHAR(50) NULL,
    IsActive BIT NOT NULL, CreatedBy INT NOT NULL, CreationDate DATETIME NOT NULL);
CREATE TABLE FingerAreaUnits (FingerAreaUnitsCode INT IDENTITY(1,1) PRIMARY KEY, FingerAreaProjectCode INT NOT NULL,
    UnitCode NVARCHAR(50) NULL, UnitNumber NVARCHAR(50) NULL, CreatedBy INT NOT NULL, CreationDate DATETIME NOT NULL);
CREATE TABLE WF_VacationPlan (EmployeeCode INT NOT NULL, Year INT NOT NULL, Month INT NOT NULL, PlannedDays INT NOT NULL,
    PRIMARY KEY (EmployeeCode, Year, Month));
CREATE TABLE WF_LogData (Id INT IDENTITY(1,1) PRIMARY KEY, UserCode INT NOT NULL, ActionDate DATETIME NOT NULL, Action NVARCHAR(4000) NULL);
CREATE TABLE WF_ReplacementOrganizationStructures (RequestCode BIGINT NOT NULL, RequestTypeCode INT NOT NULL,
    OrganizationStructureTypeCode INT NOT NULL, OrganizationStructureCode NVARCHAR(50) NOT NULL, ReplacementEmployeeCode INT NULL,
    PRIMARY KEY (RequestCode, RequestTypeCode, OrganizationStructureTypeCode, OrganizationStructureCode));
CREATE TABLE WF_MasterRequests (MasterRequestCode BIGINT NOT NULL PRIMARY KEY, RequestTypeCode INT NOT NULL, MainType INT NOT NULL,
    EmployeeCode INT NOT NULL, RequestDate DATETIME NOT NULL, RequestDateHijri NVARCHAR(20) NULL, DepartmentApproval BIT NULL,
    Canceled BIT NULL, CancelRequestNumber BIGINT NULL, IsSynced BIT NOT NULL DEFAULT 0);
CREATE TABLE WF_MonthlyEffectsRequest (MasterRequestCode BIGINT NOT NULL, BandCode INT NOT NULL, CalculatedByCode INT NOT NULL,
    Amount DECIMAL(18,2) NOT NULL, CostCenter NVARCHAR(50) NULL, IsFixed BIT NOT NULL, ClosingNumber INT NULL, Period INT NULL,
    PYear INT NULL, CurrencyCode INT NULL);
CREATE TABLE WF_TimeSheetRequestDetail (MasterRequestCode BIGINT NOT NULL, BandCode INT NOT NULL, CalculatedByCode INT NOT NULL,
    Amount DECIMAL(18,2) NOT NULL, IsFixed BIT NOT NULL, ClosingNumber INT NULL, CurrencyCode INT NULL);
CREATE TABLE WF_TransferRequest (MasterRequestCode BIGINT NOT NULL, NewPositionCode INT NULL, NewSectionCode INT NULL,
    NewDivisionCode INT NULL, NewDepartmentCode INT NULL, NewCostCenter NVARCHAR(50) NULL, NewLevelCode INT NULL,
    NewGeneralTypeCode INT NULL, NewLocationCode INT NULL, OldPositionCode INT NULL, OldSectionCode INT NULL, OldDivisionCode INT NULL,
    OldDepartmentCode INT NULL, CostCenter NVARCHAR(50) NULL, OldLevelCode INT NULL, OldGeneralTypeCode INT NULL,
    OldLocationCode INT NULL, TransferType INT NULL);
CREATE TABLE Decisions (DecisionCode INT NOT NULL PRIMARY KEY, Name NVARCHAR(200) NULL);
CREATE TABLE SecurityUsers (UserCode INT NOT NULL PRIMARY KEY, UserName NVARCHAR(100) NULL, MobileLang NVARCHAR(10) NULL);

-- Branch and payroll
CREATE TABLE MainParameters (ParameterName NVARCHAR(100) NOT NULL PRIMARY KEY, ParameterValue INT NULL);
CREATE TABLE Sections (SectionCode INT NOT NULL PRIMARY KEY, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Departments (DepartmentCode INT NOT NULL PRIMARY KEY, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Divisions (DivisionCode INT NOT NULL PRIMARY KEY, FatherCode NVARCHAR(50) NULL, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Location (LocationCode INT NOT NULL PRIMARY KEY, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Org4 (Org4Code NVARCHAR(50) NOT NULL PRIMARY KEY, FatherCode NVARCHAR(50) NULL, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Org5 (Org5Code NVARCHAR(50) NOT NULL PRIMARY KEY, FatherCode NVARCHAR(50) NULL, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Org6 (Org6Code NVARCHAR(50) NOT NULL PRIMARY KEY, FatherCode NVARCHAR(50) NULL, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Org7 (Org7Code NVARCHAR(50) NOT NULL PRIMARY KEY, FatherCode NVARCHAR(50) NULL, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Org8 (Org8Code NVARCHAR(50) NOT NULL PRIMARY KEY, FatherCode NVARCHAR(50) NULL, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Org9 (Org9Code NVARCHAR(50) NOT NULL PRIMARY KEY, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL, ManagerCode INT NULL, MDT DATETIME NULL);
CREATE TABLE Employees (EmployeeCode INT NOT NULL PRIMARY KEY, Name NVARCHAR(200) NULL, Arabic_Name NVARCHAR(200) NULL,
    SectionCode INT NULL, DepartmentCode INT NULL, DivisionCode INT NULL, PositionCode INT NULL, CostCenter NVARCHAR(50) NULL,
    GeneralTypeCode INT NULL, LocationCode INT NULL, LevelCode INT NULL, Org4Code NVARCHAR(50) NULL, Org5Code NVARCHAR(50) NULL,
    Org6Code NVARCHAR(50) NULL, Org7Code NVARCHAR(50) NULL, Org8Code NVARCHAR(50) NULL, Org9Code NVARCHAR(50) NULL, MDT DATETIME NULL);
CREATE TABLE FixedTransaction (Serial INT NOT NULL PRIMARY KEY, EmployeeCode INT NOT NULL, Amount FLOAT NULL, BandCode INT NOT NULL,
    PayWay INT NULL, Comment NVARCHAR(200) NULL, AddBy NVARCHAR(50) NULL, CalculateType INT NULL, SpecialCostCenter NVARCHAR(50) NULL,
    MDT DATETIME NULL, CurrencyCode INT NULL);
CREATE TABLE Transactions (Serial INT NOT NULL PRIMARY KEY, EmployeeCode INT NOT NULL, PYear INT NOT NULL, Period INT NOT NULL,
    Amount FLOAT NULL, BandCode INT NOT NULL, PayWay INT NULL, LinkSerial BIGINT NULL, WebLinkSerial BIGINT NULL,
    TransactionDate DATETIME NULL, Comment NVARCHAR(200) NULL, AddBy NVARCHAR(50) NULL, CalculateType INT NULL, MDT DATETIME NULL,
    CalculateNumber INT NULL, CurrencyCode INT NULL, CurrencyAmount FLOAT NULL);
CREATE TABLE WebTransactions (Serial INT NOT NULL PRIMARY KEY, EmployeeCode INT NOT NULL, PYear INT NOT NULL, Period INT NOT NULL,
    Amount FLOAT NULL, BandCode INT NOT NULL, PayWay INT NULL, LinkSerial BIGINT NULL, WebLinkSerial BIGINT NULL,
    TransactionDate DATETIME NULL, Comment NVARCHAR(200) NULL, AddBy NVARCHAR(50) NULL, CalculateType INT NULL, MDT DATETIME NULL,
    SpecialCostCenter NVARCHAR(50) NULL, CalculateNumber INT NULL, LinkType INT NULL, CurrencyCode INT NULL, CurrencyAmount FLOAT NULL);
CREATE TABLE Promotions (Serial INT NOT NULL PRIMARY KEY, EmployeeCode INT NOT NULL, PromotionDate DATETIME NOT NULL,
    PromotionDateHijri NVARCHAR(20) NULL, OldSection INT NULL, OldPosition INT NULL, NewSection INT NULL, NewPosition INT NULL,
    Closed BIT NULL, MDT DATETIME NULL, OldCostCenter NVARCHAR(50) NULL, OldGeneralTypeCode INT NULL, NewCostCenter NVARCHAR(50) NULL,
    NewGeneralTypeCode INT NULL, NewLocation INT NULL, OldLocation INT NULL, NewLevel INT NULL, OldLevel INT NULL, PromotionReasonCode INT NULL);

// The web host's part: a new SQLite database with the schema and the migrations, the mapper and a
// unit of work, then two attendance-area projects saved through the service and listed.
using AutoMapper;
using BLL.Workflow;
using BLL.Workflow.AppServices.General;
using Dapper;
using DAL.Workflow;
using DAL.Workflow.ApplicationContext;
using Microsoft.EntityFrameworkCore;
using Models.Workflow.General;
using System;
using System.Data.SqlClient;
using System.IO;

var file = Path.Combine(Path.GetTempPath(), "workflow-example.db");
// File.Delete does not throw for a missing file, so each run starts from an empty database.
File.Delete(file);
var connectionString = "Data Source=" + file;
using (var connection = new SqlConnection(connectionString))
    connection.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Workflow.sql")));
// Sets the static branch connection string before any code reads it.
ConnectionManager.BranchConnectionString = connectionString;

// Migrations are looked up in assembly Migrations.Workflow rather than in the context's own
// assembly.
var options = new DbContextOptionsBuilder<WorkflowContext>()
    .UseSqlite(connectionString, o => o.MigrationsAssembly("Migrations.Workflow"))
    .Options;
using var context = new WorkflowContext(options);
// Applies every pending migration before the service touches the tables.
context.Database.Migrate();

var mapper = new MapperConfiguration(cfg => cfg.AddProfile<WorkflowProfile>()).CreateMapper();
// The unit of work's repositories share this context; LogData carries user code 1 for the logged
// changes.
var service = new FingerAreaProjectAppService(new UnitOfWork(context), mapper) { LogData = new LogData { UserCode = 1 } };
var audit = new CreateModifyDto { CreatedBy = 1, CreationDate = DateTime.Now };
// FingerAreaCode and CostCenterCode stay null, so the repository's cost-center check would report
// no conflict.
service.Save(new FingerAreaProjectFAPDto { Name = "North", ArabicName = "الشمال", ProjectCode = "P7", IsActive = true, Audit = audit });
service.Save(new FingerAreaProjectFAPDto { Name = "South", ArabicName = "الجنوب", ProjectCode = "P8", IsActive = true, Audit = audit });

// An explicit 0 selects the FingerAreaProjectFAPDto overload; GetAll() would bind to the
// parameterless one.
foreach (var project in service.GetAll(0))
    Console.WriteLine($"{project.FingerAreaProjectsCode}: {project.Name} ({project.ArabicName})");

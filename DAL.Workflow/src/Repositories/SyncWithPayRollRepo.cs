/*
 * Copies approved, uncanceled and not-yet-synced workflow requests into the payroll database, then
 * flags each one as synced on the workflow side. Monthly-effects and time-sheet requests become a
 * FixedTransaction row or a variable row, which goes into Transactions or WebTransactions
 * depending on a config flag. Transfer requests become a Promotions row plus an Employees update
 * and manager replacements. Each request is written inside its own TransactionScope, and its
 * IsSynced flag is set only after that scope completes; a request whose save returns false or
 * changes nothing is rolled back and stays unsynced. SyncWithPayRoll runs the three flows in order
 * and passes requestId by ref, so each flow records the request in progress; a positive requestId
 * limits every query to that single request.
 */
using DAL.Workflow.IRepositories;
using Models.Workflow.ViewModels;
using SharedKernel.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Transactions;
using DAL.Workflow.ExtensionMethods;
using DAL.Workflow.Models;
using DALTATO.Dapper;
using DALTATO.Exceptions;
using Dapper;
namespace DAL.Workflow.Repositories
{
    public partial class SyncWithPayRollRepo : ISyncWithPayRollRepo, IDisposable
    {
        /// <summary>
        /// Loads approved monthly-effects requests from the workflow database and writes each one
        /// into payroll inside its own scope. requestId is both an input filter and an output: when
        /// the method returns or throws, it holds the MasterRequestCode of the last request
        /// started. Requests skipped by a false save keep IsSynced=0, so the next run selects them
        /// again.
        /// </summary>
        private void SaveMonthlyEffectsRequest(string connectionString, string payrollConnectionString, byte mainType, ref long requestId)
        {
            // تصفية الطلبات حسب النوع
            if (mainType != (byte)PayrollSyncRequestMainType.MonthlyEffects)
                return;

            // بناء استعلام جلب الطلبات
            var sqlBuilder = new StringBuilder();
            // Columns bind to MonthlyEffectsRequestModel by name, and IsFixed is aliased so that
            // it fills IsFixedType.
            sqlBuilder.Append("SELECT WF_MonthlyEffectsRequest.MasterRequestCode,EmployeeCode,RequestDate,RequestDateHijri,");
            sqlBuilder.Append("BandCode,CalculatedByCode,Amount,CostCenter,IsFixed as IsFixedType,ClosingNumber,");
            // isnull turns a missing Period or PYear into 0, and PrepareTransactionPeriod reads a
            // Period of 0 as "derive the period from the request date".
            sqlBuilder.Append("isnull(Period,0) Period,isnull(PYear,0) PYear,CurrencyCode ");
            sqlBuilder.Append("FROM dbo.WF_MasterRequests ");
            sqlBuilder.Append("INNER JOIN WF_MonthlyEffectsRequest ON WF_MonthlyEffectsRequest.MasterRequestCode= WF_MasterRequests.MasterRequestCode ");
            // A row qualifies only while IsSynced is 0, so it drops out of this query once
            // UpdateMasterRequestIsSync has flagged it.
            sqlBuilder.Append("WHERE DepartmentApproval=1 AND (Canceled IS NULL OR Canceled=0) and WF_MasterRequests.IsSynced=0 ");
            sqlBuilder.Append($"AND CancelRequestNumber IS NULL AND WF_MasterRequests.RequestTypeCode={(byte)RequestType.MonthlyEffects} ");

            // requestId is a long formatted straight into the text; with 0 or less every
            // qualifying request is selected, otherwise only that one.
            if (requestId > 0)
                sqlBuilder.AppendLine($" and WF_MasterRequests.MasterRequestCode={requestId} ");

            // جلب الطلبات
            var monthlyEffectsRequests = DapperDataLayer.Query<MonthlyEffectsRequestModel>(
                connectionString,
                sqlBuilder.ToString(),
                null
            ).ToList();

            // التحقق من وجود طلبات
            if (monthlyEffectsRequests.Count == 0)
                return;

            // الحصول على إعدادات النظام
            var isWebTransaction = GetIsWebTransaction(connectionString);
            // Both settings are read once per call and shared by every request in the loop;
            // GetStartDay returns 0 when its parameter row is missing.
            var startDayPeriod = GetStartDay(payrollConnectionString);

            // One payroll connection serves every request. Dapper opens a closed connection for
            // each command and closes it afterwards, so each command's connection is opened inside
            // the current request's ambient scope.
            using (var db = new SqlConnection(payrollConnectionString))
            {
                // Requests are handled in whatever order the query returns them, since it has no
                // ORDER BY.
                foreach (var monthlyEffectsRequest in monthlyEffectsRequests)
                {
                    // Set before any work, so an exception thrown while handling this request
                    // reports its code.
                    requestId = monthlyEffectsRequest.MasterRequestCode;

                    // بداية معاملة قاعدة البيانات
                    using (var transaction = new TransactionScope(TransactionScopeOption.Required))
                    {
                        // This stamps the request model only; the saved rows take MDT from the
                        // TransactionsModel, which stamps its own time when it is built.
                        monthlyEffectsRequest.MDT = DateTime.Now;

                        // تحضير الفترة الزمنية
                        PrepareTransactionPeriod(monthlyEffectsRequest, db, startDayPeriod);

                        // تحضير بيانات المعاملة
                        var trans = PrepareMonthlyEffectTransactions(
                            monthlyEffectsRequest,
                            (int)RequestType.MonthlyEffects
                        );

                        // حفظ المعاملة حسب نوعها
                        bool saved;
                        // Fixed requests go to FixedTransaction. All others go through
                        // SaveVariableTransaction, which also normalises a null Amount.
                        if (monthlyEffectsRequest.IsFixedType)
                        {
                            saved = SaveFixedTransaction(db, monthlyEffectsRequest, trans);
                        }
                        else
                        {
                            saved = SaveVariableTransaction(
                                db,
                                monthlyEffectsRequest,
                                trans,
                                isWebTransaction
                            );
                        }

                        // تأكيد المعاملة
                        if (!saved)
                            continue;
                        // Only a save that returned true gets here. The continue above skips
                        // Complete, so disposing the scope rolls back this request's payroll
                        // writes and also skips the IsSynced update.
                        transaction.Complete();
                    }

                    // تحديث حالة المزامنة
                    UpdateMasterRequestIsSync(connectionString, monthlyEffectsRequest.MasterRequestCode);
                }
            }
        }
        /// <summary>
        /// Follows the same steps as SaveMonthlyEffectsRequest for time-sheet detail rows, with
        /// three differences. The query adds MainType=0, it selects no CostCenter, Period or PYear,
        /// and a new payroll connection is created for each request inside the scope. The rows it
        /// saves are labelled "Web TimeSheet" through PrepareMonthlyEffectTransactions.
        /// </summary>
        private void SaveTimeSheetRequest(string connectionString, string payrollConnectionString, byte mainType, ref long requestId)
        {
            // Gated on the MonthlyEffects main type like the other two flows, so it runs whenever
            // monthly effects do and for no other main type.
            if (mainType != (byte)PayrollSyncRequestMainType.MonthlyEffects)
                return;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT WF_TimeSheetRequestDetail.MasterRequestCode,EmployeeCode,RequestDate ,RequestDateHijri,");
            sb.AppendLine(" BandCode,CalculatedByCode,Amount,IsFixed as IsFixedType,ClosingNumber,CurrencyCode");
            sb.AppendLine(" FROM dbo.WF_MasterRequests  ");
            sb.AppendLine(" inner join WF_TimeSheetRequestDetail on WF_TimeSheetRequestDetail.MasterRequestCode=WF_MasterRequests.MasterRequestCode  ");
            // MainType=0 filters on a database column; the mainType argument tested above plays no
            // part in the SQL.
            sb.AppendLine("  where  DepartmentApproval=1  and MainType=0  and WF_MasterRequests.IsSynced=0 and  (Canceled is null or Canceled=0)");
            sb.AppendLine(string.Format("  and CancelRequestNumber is null and WF_MasterRequests.RequestTypeCode={0} ", (byte)RequestType.TimeSheet));

            if ( requestId > 0)
                sb.AppendLine(string.Format(" and WF_MasterRequests.MasterRequestCode={0} ", requestId));
         
            // The rows map onto the same model as monthly effects, so the same period, mapping and
            // save helpers apply to them.
            var timeSheetRequests = DapperDataLayer.Query<MonthlyEffectsRequestModel>(connectionString, sb.ToString()
                , null).ToList();
            if (timeSheetRequests.Count() == 0)
                return;
            
            var isWebTransaction = GetIsWebTransaction(connectionString);
            var startDayPeriod = GetStartDay(payrollConnectionString);
          
            foreach (var timeSheetRequest in timeSheetRequests  )
            {
                requestId = timeSheetRequest.MasterRequestCode; 
                // The connection is declared inside the scope, so it is disposed first. On
                // continue both are disposed without Complete, which rolls the request back.
                using (var transaction = new TransactionScope(TransactionScopeOption.Required))
                using (var db = new SqlConnection(payrollConnectionString))
                {
                    timeSheetRequest.MDT = DateTime.Now;
                    PrepareTransactionPeriod(timeSheetRequest, db, startDayPeriod);
                    var trans = PrepareMonthlyEffectTransactions(timeSheetRequest, (int)RequestType.TimeSheet);
                    var result = false;
                    if (timeSheetRequest.IsFixedType)
                        result = SaveFixedTransaction(db, timeSheetRequest, trans);
                    else
                         result = SaveVariableTransaction(db, timeSheetRequest, trans, isWebTransaction);
                    if (!result)
                        continue;
                    transaction.Complete();
                }
                    // Reached only for a request whose scope called Complete.
                    UpdateMasterRequestIsSync( connectionString,timeSheetRequest.MasterRequestCode);
            }
        }
        /// <summary>
        /// Reads the SyncUsedWebTransaction flag from the workflow ConfigParameter table, which
        /// decides where variable amounts are written. Convert.ToBoolean returns false for a
        /// missing row (a null string) and throws for any text other than "True" or "False" in any
        /// letter case, such as "1". The empty catch swallows that error and any database error, so
        /// the default true is kept.
        /// </summary>
        private static bool GetIsWebTransaction(string connectionString)
        {
            var isWebTransaction = true;
            try
            {
                // The key text is the enum member's name, which is what Convert.ToString gives for
                // an enum value.
                var sql = @" Select ConfigValue from ConfigParameter where configkey='" + Convert.ToString(ConfigParametersKeys.SyncUsedWebTransaction) + "'";
                isWebTransaction = Convert.ToBoolean(DapperDataLayer.Query<string>(connectionString, sql, null).FirstOrDefault());
            }
            catch (Exception)
            {

            }
            return isWebTransaction;
        }
  

        /// <summary>
        /// Inserts one FixedTransaction row unless a row already exists for the same BandCode and
        /// EmployeeCode, whatever its period. It returns false in that case, so the caller rolls
        /// back and the request stays unsynced and is selected again on every later run. Period,
        /// year and transaction date are neither checked nor stored here.
        /// </summary>
        private bool SaveFixedTransaction(IDbConnection db, 
                                         MonthlyEffectsRequestModel request, 
                                         TransactionsModel trans)
        {
            // التحقق من عدم وجود المعاملة مسبقاً
            var existingTransaction = db.QuerySingle<int>(@"
        SELECT COUNT(1) 
        FROM dbo.FixedTransaction 
        WHERE BandCode = @BandCode AND EmployeeCode = @EmployeeCode",
                new
                {
                    BandCode = request.BandCode,
                    EmployeeCode = request.EmployeeCode,

                });

            // A count above zero returns before the serial read or any write takes place.
            if (existingTransaction > 0)
                return false;

            // الحصول على الرقم التسلسلي
            trans.Serial = GetNextSerial(db, "FixedTransaction");

            // تنفيذ إضافة المعاملة
            var rowsAffected = db.Execute(@"
        INSERT INTO dbo.FixedTransaction 
        (
            Serial, EmployeeCode, Amount, BandCode, PayWay, Comment, AddBy, 
            CalculateType, SpecialCostCenter, MDT, CurrencyCode
        )
        VALUES 
        (
            @Serial, @EmployeeCode, @Amount, @BandCode, @PayWay, @Comment, @AddBy, 
            @CalculateType, @SpecialCostCenter, @MDT, @CurrencyCode
        )",
                trans
            );

            // A database error surfaces as an exception rather than as false, and it propagates up
            // to the catch in SyncWithPayRoll.
            return rowsAffected > 0;
        }
        /// <summary>
        /// PrepareMonthlyEffectTransactions leaves Amount unset when the amount went into
        /// CurrencyAmount, so a null becomes 0 here. For example, CurrencyCode 2 with an amount of
        /// 150 gives Amount 0 and CurrencyAmount 150. The GetIsWebTransaction flag sends the row to
        /// WebTransactions when true and to Transactions when false.
        /// </summary>
        private bool SaveVariableTransaction( IDbConnection db,
                                            MonthlyEffectsRequestModel request, 
                                            TransactionsModel trans,
                                            bool isWebTransaction)
        {
            // ضبط القيمة الافتراضية للمبلغ
            trans.Amount = trans.Amount ?? 0;

            // اختيار الطريقة المناسبة للحفظ
            return !isWebTransaction
                ? SaveStandardTransaction(db, request, trans)
                : SaveWebTransaction(db, request, trans);
        }

        /// <summary>
        /// Writes a WebTransactions row. The duplicate key is WebLinkSerial, TransactionDate,
        /// EmployeeCode and BandCode, and WebLinkSerial holds the master request code, so the same
        /// request with the same date and band is written at most once; a match returns false.
        /// Unlike the standard path, this one stores LinkType, SpecialCostCenter and the model's
        /// LinkSerial, which is 0.
        /// </summary>
        private bool SaveWebTransaction( IDbConnection db, 
                                       MonthlyEffectsRequestModel request, 
                                       TransactionsModel trans)
        {
            // التحقق من عدم وجود المعاملة مسبقاً
            var existingTransaction = db.QuerySingle<int>(@"
        SELECT COUNT(1) 
        FROM dbo.WebTransactions 
        WHERE WebLinkSerial = @WebLinkSerial 
            AND TransactionDate = @TransactionDate 
            AND EmployeeCode = @EmployeeCode 
            AND BandCode = @BandCode",
                new
                {
                    WebLinkSerial = trans.WebLinkSerial,
                    TransactionDate = trans.TransactionDate,
                    EmployeeCode = request.EmployeeCode,
                    BandCode = trans.BandCode
                });

            if (existingTransaction > 0)
                return false;

            // الحصول على الرقم التسلسلي
            trans.Serial = GetNextSerial(db, "WebTransactions");

            // تنفيذ إضافة المعاملة
            var rowsAffected = db.Execute(@"
        INSERT INTO dbo.WebTransactions 
        (
            Serial, EmployeeCode, PYear, Period, Amount, BandCode, PayWay, LinkSerial, 
            TransactionDate, Comment, AddBy, CalculateType, MDT, WebLinkSerial, 
            SpecialCostCenter, CalculateNumber, LinkType, CurrencyCode, CurrencyAmount
        )
        VALUES 
        (
            @Serial, @EmployeeCode, @PYear, @Period, @Amount, @BandCode, @PayWay, @LinkSerial, 
            @TransactionDate, @Comment, @AddBy, @CalculateType, @MDT, @WebLinkSerial, 
            @SpecialCostCenter, @CalculateNumber, @LinkType, @CurrencyCode, @CurrencyAmount
        )",
                trans
            );

            return rowsAffected > 0;
        }

        /// <summary>
        /// Writes a Transactions row. Its duplicate check reads the request's own fields, which
        /// hold the same values that PrepareMonthlyEffectTransactions copied into WebLinkSerial,
        /// TransactionDate and BandCode. LinkSerial is written as the literal 0, and LinkType and
        /// SpecialCostCenter are not stored.
        /// </summary>
        private bool SaveStandardTransaction( IDbConnection db, 
                                           MonthlyEffectsRequestModel request, 
                                           TransactionsModel trans)
        {
            // التحقق من عدم وجود المعاملة مسبقاً
            var existingTransaction = db.QuerySingle<int>(@"
        SELECT COUNT(1) 
        FROM dbo.Transactions 
        WHERE WebLinkSerial = @WebLinkSerial 
            AND TransactionDate = @TransactionDate 
            AND EmployeeCode = @EmployeeCode 
            AND BandCode = @BandCode",
                new
                {
                    WebLinkSerial = request.MasterRequestCode,
                    TransactionDate = request.RequestDate,
                    EmployeeCode = request.EmployeeCode,
                    BandCode = request.BandCode
                });

            if (existingTransaction > 0)
                return false;

            // الحصول على الرقم التسلسلي
            trans.Serial = GetNextSerial(db, "Transactions");

            // تنفيذ إضافة المعاملة
            var rowsAffected = db.Execute(@"
        INSERT INTO dbo.Transactions 
        (
            Serial, EmployeeCode, PYear, Period, Amount, BandCode, PayWay, WebLinkSerial, 
            TransactionDate, Comment, AddBy, CalculateType, MDT, CalculateNumber, 
            LinkSerial, CurrencyCode, CurrencyAmount
        )
        VALUES 
        (
            @Serial, @EmployeeCode, @PYear, @Period, @Amount, @BandCode, @PayWay, @WebLinkSerial, 
            @TransactionDate, @Comment, @AddBy, @CalculateType, @MDT, @CalculateNumber, 
            0, @CurrencyCode, @CurrencyAmount
        )",
                trans
            );

            return rowsAffected > 0;
        }

        /// <summary>
        /// The next serial is MAX(Serial)+1, and ISNULL makes an empty table start at 1; a maximum
        /// of 41 gives 42. The table name is placed in the SQL text, and each call here passes a
        /// fixed name. The read runs on the request's connection inside its scope, just before the
        /// insert that uses the value.
        /// </summary>
        private int GetNextSerial(IDbConnection db, string tableName)
        {
            var sql = $@"SELECT ISNULL(MAX(Serial), 0) FROM dbo.{tableName}";
            var maxSerial = db.QuerySingle<int>(sql);
            return maxSerial + 1;
        }

        /// <summary>
        /// Fills Period and PYear only when Period is 0; a period that is already set is kept as it
        /// is. A request dated on or after the start day belongs to the next month's period. With
        /// start day 25, day 26 of month 12 gives Period 1 of the next year, because AddMonths
        /// rolls the year over, while day 10 of month 3 stays Period 3 of its own year. A start day
        /// of 0 sends every request to the next month.
        /// </summary>
        private static void PrepareTransactionPeriod(MonthlyEffectsRequestModel monthlyEffectsRequest,
                                                  IDbConnection db,
                                                    int startDay)
        {
            var requestDate = monthlyEffectsRequest.RequestDate;
            if (monthlyEffectsRequest.Period == 0)
            {
                if (requestDate.Day >= startDay)
                {
                    requestDate = requestDate.AddMonths(1);
                    monthlyEffectsRequest.Period = (byte)requestDate.Month;
                    monthlyEffectsRequest.PYear = (short)requestDate.Year;
                }
                else
                {
                    monthlyEffectsRequest.Period = (byte)requestDate.Month;
                    monthlyEffectsRequest.PYear = (short)requestDate.Year;
                }
            }
        }

        /// <summary>
        /// Reads "Start Period Transaction" from the payroll MainParameters table. FirstOrDefault
        /// returns 0 when no row exists.
        /// </summary>
        private static int GetStartDay(string connectionString)
        {
            var startDaySql = $@"SELECT ParameterValue  from MainParameters where ParameterName='Start Period Transaction'";
            return DapperDataLayer.Query<int>(connectionString, startDaySql, null).FirstOrDefault();

        }
        /// <summary>
        /// Maps a request onto a new TransactionsModel used by all three save paths. The amount
        /// goes to CurrencyAmount when CurrencyCode is nonzero and to Amount otherwise, never to
        /// both. WebLinkSerial carries the master request code for the duplicate checks. It must
        /// run after PrepareTransactionPeriod, because PYear and Period are copied at the moment of
        /// the call.
        /// </summary>
        private static TransactionsModel PrepareMonthlyEffectTransactions(MonthlyEffectsRequestModel monthlyEffectsRequest, int reqType)
        {
            TransactionsModel transactionsModel = new TransactionsModel();
            transactionsModel.PYear = monthlyEffectsRequest.PYear;
            transactionsModel.Period = monthlyEffectsRequest.Period;
            transactionsModel.TransactionDate = monthlyEffectsRequest.RequestDate;
            transactionsModel.EmployeeCode = monthlyEffectsRequest.EmployeeCode;
            if (monthlyEffectsRequest.CurrencyCode != 0)
            {
                transactionsModel.CurrencyAmount = (double)monthlyEffectsRequest.Amount;
            } else {
                transactionsModel.Amount = (double)monthlyEffectsRequest.Amount;
            }
            transactionsModel.BandCode = monthlyEffectsRequest.BandCode;
            transactionsModel.SpecialCostCenter = monthlyEffectsRequest.CostCenter;
            transactionsModel.CalculateType = monthlyEffectsRequest.CalculatedByCode;
            // BonusRequest gets PayWay 0 and its own link type. Every other type takes PayWay from
            // CalculatedByCode and is labelled "Web MonthlyEffects" for MonthlyEffects and "Web
            // TimeSheet" for anything else.
            if (reqType == (int)RequestType.BonusRequest)
            {
                transactionsModel.PayWay = 0;
                transactionsModel.AddBy = "Web BonusRequest";
                transactionsModel.LinkType = (byte)ATTLinkTypes.BonusRequest;
            }
            else
            {
                transactionsModel.PayWay = (byte)monthlyEffectsRequest.CalculatedByCode;
                transactionsModel.AddBy = reqType == (int)RequestType.MonthlyEffects ? "Web MonthlyEffects" : "Web TimeSheet";
                transactionsModel.LinkType = (byte)ATTLinkTypes.MonthlyEffect;
            }
            transactionsModel.WebLinkSerial = monthlyEffectsRequest.MasterRequestCode;
            transactionsModel.LinkSerial = 0;
            // DateTime.ToString() uses the current culture's default format and includes a
            // midnight time part, so the text depends on the server's culture settings.
            transactionsModel.Comment = "This Amount For :" + monthlyEffectsRequest.RequestDate.Date.ToString();
            transactionsModel.MDT = DateTime.Now;
            transactionsModel.CalculateNumber = monthlyEffectsRequest.ClosingNumber;
            transactionsModel .CurrencyCode = monthlyEffectsRequest.CurrencyCode;
          return transactionsModel;
        }

        /// <summary>
        /// For each approved transfer request, and inside one scope on the payroll database, adds a
        /// Promotions row, rewrites the employee's organisation fields and applies manager
        /// replacements, then marks the request synced. If a promotion already exists for the same
        /// employee and date, result stays 0, so the request is rolled back and stays unsynced.
        /// </summary>
        private void SaveTransferRequest(string connectionString, string payrollConnectionString, byte mainType, ref long requestId)
        {

            if (mainType != (byte)PayrollSyncRequestMainType.MonthlyEffects)
                return;
            StringBuilder sb = new StringBuilder();
            // The unprefixed columns bind to TransferRequestModel by name;
            // WF_TransferRequest.CostCenter is the employee's old cost center.
            sb.AppendLine(" SELECT WF_TransferRequest.MasterRequestCode , ");
            sb.AppendLine(" EmployeeCode,RequestDate ,RequestDateHijri ,");
            sb.AppendLine(" NewPositionCode ,NewSectionCode ,NewDivisionCode , ");
            sb.AppendLine(" NewDepartmentCode ,NewCostCenter ,NewLevelCode ,  ");
            sb.AppendLine(" NewGeneralTypeCode ,OldPositionCode ,OldSectionCode  , ");
            sb.AppendLine(" OldDivisionCode ,OldDepartmentCode  ,WF_TransferRequest.CostCenter, ");
            sb.AppendLine(" OldLevelCode ,OldGeneralTypeCode ,NewLocationCode,OldLocationCode , ");
            sb.AppendLine("  TransferType  ");
            sb.AppendLine(" FROM dbo.WF_MasterRequests  ");
            sb.AppendLine("  inner join WF_TransferRequest on WF_TransferRequest.MasterRequestCode=WF_MasterRequests.MasterRequestCode ");
            sb.AppendLine("  where  DepartmentApproval=1  and MainType=0  and WF_MasterRequests.IsSynced=0 and  (Canceled is null or Canceled=0)");
            sb.AppendLine(string.Format("  and CancelRequestNumber is null and WF_MasterRequests.RequestTypeCode={0} ", (byte)RequestType.TransferRequest));

            if (requestId > 0)
                sb.AppendLine(string.Format(" and WF_MasterRequests.MasterRequestCode={0} ", requestId));

            var transferRequests = DapperDataLayer.Query<TransferRequestModel>(connectionString, sb.ToString()
                , null).ToList();
            if (transferRequests.Count() == 0)
                return;
 
            // The level decides whether Org4 means the Location table and whether the father-code
            // walk runs. It is read once for all requests and is 0 when no row exists.
            var organizationStructureConfig = " Select ConfigValue from ConfigParameter where configkey='"+ Convert.ToString(ConfigParametersKeys.AddOrganizationStructureFrom) + "'";
            var organizationStructureLevel = DapperDataLayer.Query<int>(connectionString, organizationStructureConfig, null).FirstOrDefault();
            foreach (var transferRequest in transferRequests)
            {
                requestId = transferRequest.MasterRequestCode;
                int result=0;
                // Replacement rows are read from the workflow database before the scope opens,
                // keyed on the current master request code.
                string sqlReplacementOrganizationStructure = string.Format(" Select * from WF_ReplacementOrganizationStructures where RequestCode={0}", requestId);
                var replacementOrganizationLst = DapperDataLayer.Query<ReplacementOrganizationStructureModel>(connectionString, sqlReplacementOrganizationStructure, null).ToList();
                using (var transaction = new TransactionScope(TransactionScopeOption.Required))
                {
                    using (var db = new SqlConnection(payrollConnectionString))
                    {
                        // This runs for every request inside its scope, so the first request that
                        // finds the column missing also issues the ALTER TABLE inside its
                        // transaction; after that the call only reads the schema.
                        AddWebLinkSerialToPromotions(db);
                        const string promotionExistsSql =
                    " SELECT  EmployeeCode from dbo.Promotions where [EmployeeCode]=@EmployeeCode and PromotionDate=@PromotionDate ";
                        // Count() over the returned codes is 0 only when no promotion matches the
                        // employee and date.
                        var existsPromotion = db.Query<int>(
                            promotionExistsSql,new
                            {
                                EmployeeCode = transferRequest.EmployeeCode,
                                PromotionDate = transferRequest.RequestDate,

                            }).Count();
                        if(existsPromotion==0) {
                            const string promotionSerialSql =
                        "SELECT  isnull(max(Serial),0) from dbo.Promotions ";
                            // Uses the same MAX+1 scheme as GetNextSerial, written inline for
                            // Promotions, so an empty table gives 1.
                            var nextSerial = db.Query<int>(promotionSerialSql).FirstOrDefault();
                            nextSerial = nextSerial + 1;
                            // Prefixes the master code with the request type formatted as two
                            // digits and parses the result as a decimal. For a type value of 7 and
                            // request 345, the text is "07345" and the stored value is 7345. The
                            // value fills the column that AddWebLinkSerialToPromotions ensures.
                            var webLinkSerial = Convert.ToDecimal(((byte)RequestType.TransferRequest).ToString("00") + transferRequest.MasterRequestCode.ToString() );

                            var promotionInsertSql = new StringBuilder();
                            promotionInsertSql.AppendLine("  INSERT INTO dbo.Promotions  (Serial,EmployeeCode,PromotionDate,OldSection,OldPosition,NewSection,NewPosition,");
                            promotionInsertSql.AppendLine("  Closed,PromotionDateHijri,MDT,OldCostCenter,OldGeneralTypeCode,NewCostCenter,NewGeneralTypeCode,");
                            promotionInsertSql.AppendLine("  NewLocation,OldLocation,NewLevel,OldLevel,PromotionReasonCode,WebLinkSerial )  ");
                            // nextSerial and webLinkSerial are numbers formatted into the SQL; the
                            // other values bind from transferRequest by name. TransferType is
                            // stored as PromotionReasonCode, and the old CostCenter is stored as
                            // OldCostCenter.
                            promotionInsertSql.AppendLine(string.Format(" VALUES({0},@EmployeeCode,@RequestDate,@OldSectionCode,@OldPositionCode,@NewSectionCode,@NewPositionCode",
                             nextSerial));
                            promotionInsertSql.AppendLine(" , 0,@RequestDateHijri,GETDATE(),@CostCenter,@OldGeneralTypeCode,@NewCostCenter,@NewGeneralTypeCode ,        ");
                            promotionInsertSql.AppendLine(string.Format(" @NewLocationCode,@OldLocationCode,@NewLevelCode,@OldLevelCode,@TransferType,{0} )",webLinkSerial));
                            result = db.Execute(promotionInsertSql.ToString(), transferRequest);
                            // Unless the level is Location, Org4 to Org9 are derived by walking
                            // father codes upward from the new division: Divisions gives Org4,
                            // Org4 gives Org5, and so on until Org8 gives Org9. The walk stops at
                            // the first empty or missing code, and any codes above that point keep
                            // their earlier values, which the transfer query does not select.
                            if (organizationStructureLevel != (byte)OrganizationStructureTypes.Location)
                            {
                                transferRequest.Org4Code = db.Query<string>("SELECT  FatherCode from dbo.Divisions where DivisionCode=@Code ", new { Code = transferRequest.NewDivisionCode }).FirstOrDefault();
                                if (!string.IsNullOrEmpty(transferRequest.Org4Code))
                                    transferRequest.Org5Code = db.Query<string>("SELECT  FatherCode from dbo.Org4 where Org4Code=@Code ", new { Code = transferRequest.Org4Code }).FirstOrDefault();
                                if (!string.IsNullOrEmpty(transferRequest.Org5Code))
                                    transferRequest.Org6Code = db.Query<string>("SELECT  FatherCode from dbo.Org5 where Org5Code=@Code ", new { Code = transferRequest.Org5Code }).FirstOrDefault();
                                if (!string.IsNullOrEmpty(transferRequest.Org6Code))
                                    transferRequest.Org7Code = db.Query<string>("SELECT  FatherCode from dbo.Org6 where Org6Code=@Code ", new { Code = transferRequest.Org6Code }).FirstOrDefault();
                                if (!string.IsNullOrEmpty(transferRequest.Org7Code))
                                    transferRequest.Org8Code = db.Query<string>("SELECT  FatherCode from dbo.Org7 where Org7Code=@Code ", new { Code = transferRequest.Org7Code }).FirstOrDefault();
                                if (!string.IsNullOrEmpty(transferRequest.Org8Code))
                                    transferRequest.Org9Code = db.Query<string>("SELECT  FatherCode from dbo.Org8 where Org8Code=@Code ", new { Code = transferRequest.Org8Code }).FirstOrDefault();
                            }
                            // Every binding comes from transferRequest, including the Org codes
                            // resolved above. Under the Location level the walk is skipped, so
                            // those codes are whatever the model already held.
                            var employeeUpdateSql = new StringBuilder();
                            employeeUpdateSql.AppendLine("  Update Employees set   DivisionCode=@NewDivisionCode,DepartmentCode=@NewDepartmentCode,SectionCode=@NewSectionCode, ");
                            employeeUpdateSql.AppendLine("  PositionCode=@NewPositionCode,MDT=GETDATE(),CostCenter=@NewCostCenter,GeneralTypeCode=@NewGeneralTypeCode,");
                            employeeUpdateSql.AppendLine(" Org4Code=@Org4Code,Org5Code=@Org5Code,Org6Code=@Org6Code,Org7Code=@Org7Code,Org8Code=@Org8Code,Org9Code=@Org9Code,");
                            employeeUpdateSql.AppendLine("  LocationCode=@NewLocationCode,LevelCode=@NewLevelCode where EmployeeCode=@EmployeeCode");
                            // result adds up the affected rows of the insert, the employee update
                            // and the manager updates, so it is nonzero whenever the insert wrote
                            // its row.
                            result = result+ db.Execute(employeeUpdateSql.ToString(), transferRequest);
                            result = result+ UpdateOrganizationStructure(replacementOrganizationLst, organizationStructureLevel, db);
                        }
                        // A result of 0 means the promotion already existed or no statement
                        // changed a row. Disposing the scope without Complete then rolls back
                        // whatever this request wrote.
                        if (result == 0)
                            continue;
                        transaction.Complete();
                    }
                }
                // Runs only after the completed scope has closed. Each request that was not saved
                // reached continue first.
                UpdateMasterRequestIsSync(connectionString, transferRequest.MasterRequestCode);
            }
        }

        /// <summary>
        /// Sets ManagerCode to the replacement employee on the table that matches each row's
        /// OrganizationStructureTypeCode, and returns the total number of affected rows. Org4 maps
        /// to the Location table when the configured level is Location, and to Org4 otherwise. A
        /// type code with no case leaves the statement null and is skipped, and an empty list
        /// returns 0 without running any query.
        /// </summary>
        private static int UpdateOrganizationStructure(List<ReplacementOrganizationStructureModel> replacementOrganizationLst, int organizationStructureLevel, IDbConnection db)
        {
            int count = 0;
            if (replacementOrganizationLst.Count > 0)
            {
                foreach (var organizationStructure in replacementOrganizationLst)
                {
                    string updateManagerSql = null;
                    var replacementEmployeeCode =organizationStructure.ReplacementEmployeeCode;

                    switch (organizationStructure.OrganizationStructureTypeCode)
                    {
                        case (byte)OrganizationStructureTypes.Section:
                            updateManagerSql = "UPDATE Sections SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE SectionCode = @Code";
                            break;
                        case (byte)OrganizationStructureTypes.Department:
                            updateManagerSql = "UPDATE Departments SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE DepartmentCode = @Code";
                            break;
                        case (byte)OrganizationStructureTypes.Division:
                            updateManagerSql = "UPDATE Divisions SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE DivisionCode = @Code";
                            break;
                        case (byte)OrganizationStructureTypes.Org4:
                            if (organizationStructureLevel == (byte)OrganizationStructureTypes.Location)
                                updateManagerSql = "UPDATE Location SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE LocationCode = @Code";
                            else if (organizationStructureLevel != (byte)OrganizationStructureTypes.Location)
                            {
                                updateManagerSql = "UPDATE Org4 SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE Org4Code = @Code";
                            }
                            break;
                        case (byte)OrganizationStructureTypes.Org5:
                            updateManagerSql = "UPDATE Org5 SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE Org5Code = @Code";
                            break;
                        case (byte)OrganizationStructureTypes.Org6:
                            updateManagerSql = "UPDATE Org6 SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE Org6Code = @Code";
                            break;
                        case (byte)OrganizationStructureTypes.Org7:
                            updateManagerSql = "UPDATE Org7 SET ManagerCode = @ManagerCode WHERE Org7Code = @Code";
                            break;
                        case (byte)OrganizationStructureTypes.Org8:
                           updateManagerSql = "UPDATE Org8 SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE Org8Code = @Code";
                            break;
                        case (byte)OrganizationStructureTypes.Org9:
                            updateManagerSql = "UPDATE Org9 SET MDT=GETDATE(),ManagerCode = @ManagerCode WHERE Org9Code = @Code";
                            break;
                    }
                    if (!String.IsNullOrEmpty(updateManagerSql))
                        count=count+ db.Execute(updateManagerSql, new { ManagerCode = replacementEmployeeCode, Code = organizationStructure.OrganizationStructureCode });

                }
            }
            return count;
        }

        /// <summary>
        /// Runs the three flows in turn, each starting from the caller's requestId. When one throws,
        /// the CustomException names the request that was being handled.
        /// </summary>
        public void SyncWithPayRoll(string connectionString, string payrollConnectionString, PayrollSyncRequestMainType mainType, long requestId = 0)
        {
            // Each flow overwrites handledRequestId with the request in progress; the caller's
            // requestId stays unchanged and keeps its role as the filter value.
            var handledRequestId = requestId;
            try
            {
                SaveMonthlyEffectsRequest(connectionString, payrollConnectionString, (byte)mainType, ref handledRequestId);
                // A flow leaves handledRequestId at its last master request code, and any positive
                // value filters the next query, so it is reset between flows. Called with 0, a
                // monthly-effects run ending at request 58 would otherwise make the time-sheet
                // query look only for request 58.
                handledRequestId = requestId;
                SaveTimeSheetRequest(connectionString, payrollConnectionString, (byte)mainType, ref handledRequestId);
                handledRequestId = requestId;
                SaveTransferRequest(connectionString, payrollConnectionString, (byte)mainType, ref handledRequestId);
            }
            catch (Exception ex)
            {
                // Only the message of the inner exception is copied, and the exception object
                // itself is not attached. Because each request has its own scope, requests
                // finished before the failure stay committed and flagged.
                throw new CustomException($"Payroll sync failed at request {handledRequestId}: {ex.Message}");
            }
        }

        /// <summary>
        /// Sets IsSynced=1 on the workflow database through its own connection, after the payroll
        /// scope has been disposed. If this call throws, that request's payroll writes stay
        /// committed while its flag stays 0.
        /// </summary>
        private static void UpdateMasterRequestIsSync(string connectionString, long masterRequestCode)
        {
            using var db = new SqlConnection(connectionString);
            db.Execute("UPDATE WF_MasterRequests SET IsSynced=1 WHERE MasterRequestCode=@MasterRequestCode", new { MasterRequestCode = masterRequestCode });
        }

        /// <summary>Adds the column WebLinkSerial to Promotions unless the table has it.</summary>
        private static void AddWebLinkSerialToPromotions(IDbConnection db)
        {
            // Selecting with WHERE 1=0 returns the column list without any rows, and the names are
            // compared case-insensitively. The reader is disposed before the ALTER runs, which
            // leaves the connection free for the next command.
            using (var reader = db.ExecuteReader("SELECT * FROM Promotions WHERE 1=0"))
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    if (string.Equals(reader.GetName(i), "WebLinkSerial", StringComparison.OrdinalIgnoreCase))
                        return;
            }
            db.Execute("ALTER TABLE Promotions ADD WebLinkSerial DECIMAL(18,0) NULL");
        }

        /// <summary>
        /// Nothing to release: every connection is created and disposed inside the method that uses
        /// it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

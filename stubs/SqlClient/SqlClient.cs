// Stand-in for SQL Server's System.Data.SqlClient: a SqlConnection over a SQLite file
// (connection string "Data Source=<file>"). Its commands rewrite the T-SQL forms that the
// project's SQL uses and SQLite lacks. It does not take part in System.Transactions: each
// statement commits on its own. Open reads the ambient transaction as SQL Server's does to enlist,
// so opening a connection inside a completed TransactionScope fails the same way.
using System;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : SqliteConnection
    {
        public SqlConnection(string connectionString) : base(connectionString)
        {
        }

        public override void Open()
        {
            _ = System.Transactions.Transaction.Current;
            base.Open();
        }

        public override SqliteCommand CreateCommand() => new SqlCommand { Connection = this };
    }

    public class SqlCommand : SqliteCommand
    {
        private static readonly (Regex pattern, string replacement)[] Rewrites =
        {
            (new Regex(@"\bISNULL\(", RegexOptions.IgnoreCase), "IFNULL("),
            (new Regex(@"\bdbo\.", RegexOptions.IgnoreCase), ""),
            (new Regex(@"\bN'"), "'"),
            (new Regex(@"\bGETDATE\(\)", RegexOptions.IgnoreCase), "datetime('now','localtime')"),
            (new Regex(@"'(\s*)\+"), "'$1||"),
            (new Regex(@"\+(\s*)'"), "||$1'"),
            (new Regex(@"\bINT IDENTITY\(1,1\) PRIMARY KEY", RegexOptions.IgnoreCase), "INTEGER PRIMARY KEY AUTOINCREMENT"),
        };

        public override string CommandText
        {
            get => base.CommandText;
            set
            {
                foreach (var (pattern, replacement) in Rewrites)
                    value = pattern.Replace(value ?? "", replacement);
                base.CommandText = value;
            }
        }
    }
}

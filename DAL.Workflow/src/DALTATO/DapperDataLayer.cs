using Dapper;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DALTATO.Dapper
{
    public static class DapperDataLayer
    {
        /// <summary>Runs the query on a connection of its own and returns every row.</summary>
        public static IEnumerable<T> Query<T>(string connectionString, string sql, object param)
        {
            using var connection = new SqlConnection(connectionString);
            return connection.Query<T>(sql, param).ToList();
        }
    }
}

// Stand-in for SQL Server, which cannot run here: an Entity Framework provider (invariant Mono.Data.Sqlite)
// that takes the T-SQL of EF's own SQL Server provider, rewrites it to SQLite's dialect and hands it
// to a SQLite file through Mono.Data.Sqlite.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Charityyy.Stubs
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // Always SQL Server 2012, unlike SqlProviderServices, which asks the connection.
            return "2012";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree tree)
        {
            DbCommand tsql = SqlProviderServices.Instance.CreateCommandDefinition(manifest, tree).CreateCommand();
            string sql = Regex.Replace(tsql.CommandText, @"(?<![\w'])N'", "'");
            sql = sql.Replace("INSERT [", "INSERT INTO [").Replace("DELETE [", "DELETE FROM [")
                .Replace("scope_identity()", "last_insert_rowid()").Replace("@@ROWCOUNT", "changes()");
            sql = Regex.Replace(sql, @"^(INSERT [^;]*?\))\s*SELECT", "$1;\nSELECT", RegexOptions.Singleline);
            Match top = Regex.Match(sql, @"^SELECT TOP \((\d+)\)");
            if (top.Success)
                sql = "SELECT" + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            var command = new SqliteCommand(sql);
            foreach (DbParameter p in tsql.Parameters)
                command.Parameters.AddWithValue(p.ParameterName, p.Value);
            return CreateCommandDefinition(command);
        }
    }
}

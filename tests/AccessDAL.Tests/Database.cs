/*
 * Gives each caller its own database file at a unique temporary path, builds its tables by running
 * schema.sql from the test output folder one statement at a time, and wraps scalar queries.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Bralerio.Shared.DataAccess;

namespace AccessDAL.Tests
{
    /// <summary>
    /// A fresh database file made from db/schema.sql, run statement by statement through DataLib.
    /// </summary>
    internal static class Database
    {
        internal static DataLib Create()
        {
            string file = Path.Combine(Path.GetTempPath(), "accessdal-" + Guid.NewGuid().ToString("N") + ".mdb");
            DataLib dataLib = new DataLib("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file);
            // A semicolon at the end of a line ends a statement, since Multiline makes $ match
            // each line end; blank pieces, such as the one after the last semicolon, are skipped.
            foreach (string statement in Regex.Split(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), @";\s*$", RegexOptions.Multiline))
            {
                if (statement.Trim() != "") dataLib.ExecuteNonQuery(CommandType.Text, statement);
            }
            return dataLib;
        }

        internal static object Scalar(DataLib dataLib, string query)
        {
            return dataLib.ExecuteScalar(null, CommandType.Text, query);
        }
    }
}

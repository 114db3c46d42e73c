// Stand-in for the Windows-only System.Data.OleDb provider and the Microsoft Access (Jet) engine
// behind it, neither of which runs on this machine. It holds only the members that the data layer
// calls and does the engine's work for real on SQLite (Microsoft.Data.Sqlite): Jet SQL is rewritten
// for SQLite, stored procedures are kept in the database file, and values come back as Jet types.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { Boolean, Char, Date, DBDate, Decimal, Integer, SmallInt, TinyInt, VarChar, Variant }

    /// <summary>
    /// Only a message and an inner exception are kept. The real OleDbException has no public
    /// constructor and carries an Errors collection of provider errors.
    /// </summary>
    public class OleDbException : DbException
    {
        public OleDbException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class OleDbParameter : SqliteParameter
    {
        public OleDbParameter(string name, OleDbType type) : base(name, null) { OleDbType = type; }

        public OleDbParameter(string name, OleDbType type, int size) : this(name, type) { Size = size; }

        public OleDbType OleDbType { get; }
    }

    /// <summary>
    /// "Data Source=" names the database file; the procedures live in its JetProcedures table.
    /// </summary>
    public class OleDbConnection : SqliteConnection
    {
        public OleDbConnection(string connectionString) : base(new SqliteConnectionStringBuilder
        {
            DataSource = (string)new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"],
            ForeignKeys = true
        }.ToString()) { }

        public override void Open()
        {
            base.Open();
            CreateFunction("jet_isnull", (object value) => value == null || value is DBNull ? -1 : 0);
            // Date() here returns today's midnight as text, whereas Jet's Date() returns a Date
            // value.
            CreateFunction("date", () => DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss"));
            using (SqliteCommand command = base.CreateCommand())
            {
                command.CommandText = "CREATE TABLE IF NOT EXISTS JetProcedures (Name TEXT PRIMARY KEY COLLATE NOCASE, Params TEXT, Body TEXT)";
                command.ExecuteNonQuery();
            }
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand { Connection = this };
        }
    }

    public class OleDbCommand
    {
        private const string Literal = @"('(?:[^']|'')*')";
        private const string ListComma = @",(?![^(]*\))";

        public OleDbConnection Connection { get; set; }
        public string CommandText { get; set; } = "";
        public CommandType CommandType { get; set; } = CommandType.Text;
        public IDbTransaction Transaction { get; set; }
        public List<IDbDataParameter> Parameters { get; } = new List<IDbDataParameter>();

        public int ExecuteNonQuery()
        {
            return Run(command => command.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            DataTable table = Load();
            return table.Rows.Count > 0 ? table.Rows[0][0] : null;
        }

        public IDataReader ExecuteReader()
        {
            // The whole result is read into a table before a reader is returned, whereas the real
            // provider's reader streams rows from the engine.
            return Load().CreateDataReader();
        }

        private DataTable Load()
        {
            return Run(command =>
            {
                DataTable table = new DataTable();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    List<object[]> rows = new List<object[]>();
                    string[] declared = Enumerable.Range(0, reader.FieldCount).Select(reader.GetDataTypeName).ToArray();
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                        for (int i = 0; i < values.Length; i++)
                        {
                            declared[i] = declared[i] == "BLOB" && !(values[i] is DBNull) ? reader.GetDataTypeName(i) : declared[i];
                        }
                    }
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = reader.GetName(i);
                        while (table.Columns.Contains(name)) name += "1";
                        table.Columns.Add(name, JetType(declared[i]));
                    }
                    foreach (object[] values in rows)
                    {
                        table.Rows.Add(values.Select((value, i) => value is DBNull ? value : ToJet(value, table.Columns[i].DataType)).ToArray());
                    }
                }
                table.AcceptChanges();
                return table;
            });
        }

        private static Type JetType(string declared)
        {
            string name = (declared ?? "").ToUpperInvariant();
            if (name.StartsWith("SMALLINT") || name.StartsWith("SHORT")) return typeof(short);
            if (name.StartsWith("TINYINT") || name.StartsWith("BYTE")) return typeof(byte);
            if (name.StartsWith("INT") || name.StartsWith("LONG") || name.StartsWith("COUNTER")) return typeof(int);
            if (name.StartsWith("BIT") || name.StartsWith("YESNO") || name.StartsWith("LOGICAL")) return typeof(bool);
            if (name.StartsWith("DATE")) return typeof(DateTime);
            if (name.StartsWith("DECIMAL") || name.StartsWith("CURRENCY") || name.StartsWith("MONEY") || name.StartsWith("NUMERIC")) return typeof(decimal);
            if (name.StartsWith("REAL") || name.StartsWith("FLOAT") || name.StartsWith("DOUBLE")) return typeof(double);
            return name == "" || name == "BLOB" ? typeof(object) : typeof(string);
        }

        private static object ToJet(object value, Type type)
        {
            if (type == typeof(bool)) return Convert.ToInt64(value) != 0;
            if (type == typeof(DateTime)) return value is string text ? DateTime.Parse(text, CultureInfo.InvariantCulture) : value;
            return type == typeof(object) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static object ToSqlite(object value, OleDbType? type)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is bool || type == OleDbType.Boolean) return Convert.ToBoolean(value) ? -1 : 0;
            if (value is DateTime date) return date.ToString("yyyy-MM-dd HH:mm:ss");
            // Decimal values are bound as double here, so digits that Jet keeps exactly in Decimal
            // or Currency fields can be lost.
            if (value is decimal number) return (double)number;
            return value;
        }

        /// <summary>
        /// Builds the SQLite command for this text or procedure, runs it and turns every engine
        /// error into OleDbException.
        /// </summary>
        private T Run<T>(Func<SqliteCommand, T> execute)
        {
            try
            {
                using (SqliteCommand command = Prepare())
                {
                    return execute(command);
                }
            }
            catch (SqliteException ex)
            {
                throw new OleDbException(ex.Message, ex);
            }
        }

        private SqliteCommand Prepare()
        {
            string text = CommandText.Trim();
            List<object> values = Parameters.Select(p => ToSqlite(p.Value, (p as OleDbParameter)?.OleDbType)).ToList();
            Match exec = Regex.Match(text, @"^EXEC(?:UTE)?\s+(\w+)\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match create = Regex.Match(text, @"^CREATE\s+PROC(?:EDURE)?\s+(\w+)\s*(?:\(((?:[^()]|\([^()]*\))*)\))?\s*AS\s+(.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (create.Success)
            {
                string names = string.Join(",", Regex.Split(create.Groups[2].Value, ListComma).Where(p => p.Trim() != "").Select(p => p.Trim().Split(' ')[0].Trim('[', ']')));
                return Command("INSERT OR REPLACE INTO JetProcedures VALUES (@p0, @p1, @p2)", new List<object> { create.Groups[1].Value, names, create.Groups[3].Value.Trim() });
            }
            if (CommandType == CommandType.StoredProcedure)
            {
                return Procedure(text, values);
            }
            if (exec.Success)
            {
                return Procedure(exec.Groups[1].Value, Regex.Matches(exec.Groups[2].Value, Literal + @"|[^,\s][^,]*").Select(m => Argument(m.Value.Trim())).ToList());
            }
            return Command(Translate(text, new string[0]), values);
        }

        private SqliteCommand Procedure(string name, List<object> values)
        {
            string[] names;
            string body;
            using (SqliteCommand lookup = Command("SELECT Params, Body FROM JetProcedures WHERE Name = @p0", new List<object> { name }))
            using (SqliteDataReader reader = lookup.ExecuteReader())
            {
                if (!reader.Read())
                {
                    throw new OleDbException("The Microsoft Jet database engine cannot find the input table or query '" + name + "'.", null);
                }
                names = reader.GetString(0).Split(',', StringSplitOptions.RemoveEmptyEntries);
                body = reader.GetString(1);
            }
            if (names.Length != values.Count)
            {
                throw new OleDbException("Procedure " + name + " expects " + names.Length + " parameters but was given " + values.Count + ".", null);
            }
            return Command(Translate(body, names), values);
        }

        private SqliteCommand Command(string text, List<object> values)
        {
            SqliteCommand command = ((SqliteConnection)Connection).CreateCommand();
            command.CommandText = text;
            command.Transaction = (SqliteTransaction)Transaction;
            for (int i = 0; i < values.Count; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        private static object Argument(string text)
        {
            if (text.StartsWith("'")) return text.Substring(1, text.Length - 2).Replace("''", "'");
            if (text.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            if (text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("false", StringComparison.OrdinalIgnoreCase)) return ToSqlite(bool.Parse(text), null);
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long whole)) return whole;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double real)) return real;
            return text;
        }

        /// <summary>
        /// Rewrites Jet SQL for SQLite: parameter names and ? placeholders become @p0, @p1...,
        /// IsNull(x) a function, true/false -1/0, TOP n a LIMIT, SELECT ... INTO a CREATE TABLE, and
        /// a DELETE's table alias is dropped. Text inside string literals is left alone. As in Jet,
        /// text compares and sorts without regard to case: a new table's text columns and every
        /// ORDER BY term are collated NOCASE.
        /// </summary>
        private static string Translate(string sql, string[] names)
        {
            int placeholder = 0;
            bool table = Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE\b", RegexOptions.IgnoreCase);
            string[] parts = Regex.Split(sql, Literal);
            for (int i = 0; i < parts.Length; i += 2)
            {
                string part = Regex.Replace(parts[i], @"\?", m => "@p" + placeholder++);
                part = table ? Regex.Replace(part, @"\b(?:TEXT|MEMO|CHAR|VARCHAR)\b(?:\s*\(\d+\))?", "$0 COLLATE NOCASE", RegexOptions.IgnoreCase) : part;
                part = Regex.Replace(part, @"\[?(?<![.@\w])(\w+)\]?(?![\w(])", m =>
                    Array.FindIndex(names, n => n.Equals(m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) is int index and >= 0 ? "@p" + index : m.Value);
                part = Regex.Replace(part, @"\bIsNull\s*\(", "jet_isnull(", RegexOptions.IgnoreCase);
                part = Regex.Replace(part, @"(?<![\[\w])true(?![\]\w])", "-1", RegexOptions.IgnoreCase);
                parts[i] = Regex.Replace(part, @"(?<![\[\w])false(?![\]\w])", "0", RegexOptions.IgnoreCase);
            }
            sql = string.Join("", parts).Trim().TrimEnd(';');
            Match order = Regex.Match(sql, @"\bORDER\s+BY\s+(.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (order.Success)
            {
                sql = sql.Substring(0, order.Groups[1].Index) + string.Join(", ", Regex.Split(order.Groups[1].Value, ListComma).Select(term =>
                    Regex.Replace(term.Trim(), @"^(.+?)(\s+(?:ASC|DESC))?$", "$1 COLLATE NOCASE$2", RegexOptions.IgnoreCase | RegexOptions.Singleline)));
            }
            Match top = Regex.Match(sql, @"^SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                // LIMIT returns exactly n rows, whereas Jet's TOP n also returns rows tied with
                // the last one under the ORDER BY.
                sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            }
            sql = Regex.Replace(sql, @"^SELECT\s+(.+?)\s+INTO\s+(\S+)\s+(FROM\s.+)$", "CREATE TABLE $2 AS SELECT $1 $3", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return Regex.Replace(sql, @"^DELETE\s+FROM\s+(\S+)\s+(?!WHERE\b)\w+\s+WHERE\b", "DELETE FROM $1 WHERE", RegexOptions.IgnoreCase);
        }
    }
}

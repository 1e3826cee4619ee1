// Stand-in for Microsoft SQL Server, which these machines lack: a small ADO.NET provider that hands the
// library's T-SQL on to SQLite (Microsoft.Data.Sqlite). It rewrites only the forms that SQL Server accepts
// and SQLite does not (TOP n, SELECT ... INTO #t, #t, several statements in one batch, the set form
// SET::Column.IndexOf(x), NEWID(), CONVERT(type, x), parameter names in any case) and hands uniqueidentifier, bit and
// datetime columns back as Guid, bool and DateTime, as SqlClient does. It is not SQL Server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqlServerFactory : DbProviderFactory
    {
        /// <summary>The name a host registers the stand-in under, as it would Microsoft.Data.SqlClient.</summary>
        public const string ProviderName = "Microsoft.Data.SqlClient";

        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public static void Register()
        {
            DbProviderFactories.RegisterFactory(ProviderName, Instance);
        }

        public override DbConnection CreateConnection()
        {
            return new SqlServerConnection();
        }
    }

    public class SqlServerConnection : SqliteConnection
    {
        public override void Open()
        {
            base.Open();
            // NEWID() here returns the Guid as text, where SQL Server returns a uniqueidentifier;
            // the reader turns it back into a Guid only in a text or uniqueidentifier column.
            CreateFunction("NEWID", () => Guid.NewGuid().ToString(), false);
            CreateFunction("SETINDEXOF", (string set, string item) => SetIndexOf(set, item));
        }

        /// <summary>Position of an id in a column holding a set of ids (separated by commas), or -1.</summary>
        private static int SetIndexOf(string set, string item)
        {
            if (set == null || item == null)
                return -1;
            List<string> ids = set.Split(',').Select(id => id.Trim()).ToList();
            return ids.FindIndex(id => string.Equals(id, item.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand(base.CreateCommand());
        }
    }

    public class SqlServerCommand : DbCommand
    {
        private static readonly Regex Literal = new Regex(@"'(?:[^']|'')*'");
        private static readonly Regex GuidText = new Regex(@"^'[0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}'$");
        private static readonly Regex Word = new Regex(@"@?@?[#\w]+|[()]|;");
        private readonly SqliteCommand inner;

        public SqlServerCommand(SqliteCommand inner)
        {
            this.inner = inner;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
        protected override DbConnection DbConnection { get => inner.Connection; set => inner.Connection = (SqliteConnection)value; }
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        protected override DbTransaction DbTransaction { get => inner.Transaction; set => inner.Transaction = (SqliteTransaction)value; }

        public override void Cancel() => inner.Cancel();
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();

        /// <summary>
        /// Prepare only translates the text into SQLite form, unlike SqlClient, where it prepares
        /// the statement on the server; each Execute call translates it again.
        /// </summary>
        public override void Prepare()
        {
            inner.CommandText = Translate(CommandText);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Prepare();
            return new SqlServerDataReader(inner.ExecuteReader(behavior));
        }

        public override int ExecuteNonQuery()
        {
            Prepare();
            return inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
                return reader.Read() ? reader.GetValue(0) : null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>Turns T-SQL into the SQLite form and binds the parameters as SQL Server would.</summary>
        private string Translate(string sql)
        {
            // Text in quotes is set aside, Guids in one case; the rest is rewritten.
            List<string> literals = new List<string>();
            string code = Literal.Replace(sql, m =>
            {
                literals.Add(GuidText.IsMatch(m.Value) ? m.Value.ToLowerInvariant() : m.Value);
                return "\u0001" + (literals.Count - 1) + "\u0001";
            });

            foreach (SqliteParameter parameter in inner.Parameters)
            {
                // Guid parameter values are bound as text here, where SqlClient sends them as
                // uniqueidentifier.
                parameter.ParameterName = "@" + parameter.ParameterName.TrimStart('@', ':', '$').ToLowerInvariant();
                if (parameter.Value is Guid id)
                    parameter.Value = id.ToString();
            }
            code = Regex.Replace(code, @"(?<!@)@(\w+)", m =>
            {
                string name = "@" + m.Groups[1].Value.ToLowerInvariant();
                // An undeclared parameter is caught here, before anything runs, and throws
                // SqliteException with SQL Server's error number 137, unlike SqlClient, which
                // throws SqlException from the server.
                if (!inner.Parameters.Contains(name))
                    throw new SqliteException($"Must declare the scalar variable \"{m.Value}\".", 137);
                return name;
            });

            code = Regex.Replace(code, @"SET::(\w+)\.IndexOf\(", "SETINDEXOF($1, ", RegexOptions.IgnoreCase);
            code = Regex.Replace(code, @"SET::", "", RegexOptions.IgnoreCase);
            code = Casts(code);

            string text = string.Join(";\n", Statements(code).Select(Rewrite));
            return Regex.Replace(text, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>CONVERT(type, x) becomes CAST(x AS type).</summary>
        private static string Casts(string code)
        {
            Match convert;
            while ((convert = Regex.Match(code, @"\bCONVERT\s*\(\s*(\w+(?:\s*\(\s*\d+\s*\))?)\s*,", RegexOptions.IgnoreCase)).Success)
            {
                int end = ScopeEnd(code, convert.Index + convert.Length);
                string value = code.Substring(convert.Index + convert.Length, end - convert.Index - convert.Length);
                code = code.Substring(0, convert.Index) + "CAST(" + value.Trim() + " AS " + convert.Groups[1].Value + ")"
                       + code.Substring(Math.Min(end + 1, code.Length));
            }
            return code;
        }

        /// <summary>Where the parenthesis around a position closes, or the end of the text.</summary>
        private static int ScopeEnd(string text, int from)
        {
            int end = from, depth = 0;
            for (; end < text.Length; end++)
            {
                if (text[end] == '(') depth++;
                else if (text[end] == ')' && --depth < 0) break;
            }
            return end;
        }

        /// <summary>Splits a batch where a new statement begins, with or without ';'.</summary>
        private static IEnumerable<string> Statements(string code)
        {
            int depth = 0, start = 0;
            bool selected = false;
            string previous = "";
            foreach (Match m in Word.Matches(code))
            {
                string word = m.Value.ToUpperInvariant();
                if (word == "(") depth++;
                else if (word == ")") depth--;
                else if (depth == 0)
                {
                    bool begins = word == "DROP" || word == "UPDATE" || word == "DELETE" || word == "INSERT"
                                  || (word == "SELECT" && selected && previous != "UNION" && previous != "ALL"
                                      && previous != "INTERSECT" && previous != "EXCEPT");
                    if (word == ";" || (begins && code.Substring(start, m.Index - start).Trim().Length > 0))
                    {
                        yield return code.Substring(start, m.Index - start);
                        start = word == ";" ? m.Index + 1 : m.Index;
                        selected = false;
                    }
                    if (word == "SELECT")
                        selected = true;
                }
                previous = word;
            }
            if (code.Substring(start).Trim().Length > 0)
                yield return code.Substring(start);
        }

        private static string Rewrite(string statement)
        {
            Match into = Regex.Match(statement, @"^(\s*SELECT\b.*?)\bINTO\s+#(\w+)\s", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (into.Success)
                statement = $"DROP TABLE IF EXISTS temp.tmp_{into.Groups[2].Value};\nCREATE TEMP TABLE tmp_{into.Groups[2].Value} AS "
                            + into.Groups[1].Value + statement.Substring(into.Length);
            statement = Regex.Replace(statement, @"DROP\s+TABLE\s+#", "DROP TABLE IF EXISTS temp.tmp_", RegexOptions.IgnoreCase);
            statement = Regex.Replace(statement, @"#(\w+)", "tmp_$1");

            // SELECT [DISTINCT] TOP n ... becomes SELECT [DISTINCT] ... LIMIT n, at the end of that SELECT.
            Match top;
            while ((top = Regex.Match(statement, @"\bSELECT(\s+DISTINCT)?\s+TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase)).Success)
            {
                int end = ScopeEnd(statement, top.Index + top.Length);
                statement = statement.Substring(0, top.Index) + "SELECT" + top.Groups[1].Value + " "
                            + statement.Substring(top.Index + top.Length, end - top.Index - top.Length).TrimEnd()
                            + " LIMIT " + top.Groups[2].Value + " " + statement.Substring(end);
            }
            return statement;
        }
    }

    public class SqlServerDataReader : DbDataReader
    {
        private static readonly Regex GuidText = new Regex(@"^[0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}$");
        private readonly SqliteDataReader inner;

        public SqlServerDataReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        /// <summary>The value as SqlClient gives it: by the column's declared type, or a Guid where the text is one.</summary>
        public override object GetValue(int ordinal)
        {
            object value = inner.GetValue(ordinal);
            if (value is DBNull)
                return value;
            string type = inner.GetDataTypeName(ordinal).ToLowerInvariant();
            // A text column whose value has Guid form comes back as a Guid, unlike SqlClient,
            // which gives a string for a character column.
            if (type == "uniqueidentifier" || (value is string text && GuidText.IsMatch(text) && type == "text"))
                return Guid.Parse(value.ToString());
            if (type == "bit")
                return Convert.ToInt64(value) != 0;
            if (type.StartsWith("date"))
                return DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }

        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override int Depth => inner.Depth;
        public override int FieldCount => inner.FieldCount;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int RecordsAffected => inner.RecordsAffected;
        public override bool GetBoolean(int ordinal) => (bool)GetValue(ordinal);
        public override byte GetByte(int ordinal) => inner.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => inner.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => (DateTime)GetValue(ordinal);
        public override decimal GetDecimal(int ordinal) => inner.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => inner.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        /// <summary>
        /// The field type follows the value in the current row, so one column can report string on
        /// one row and Guid on another, unlike SqlClient, which takes the type from the column's
        /// metadata.
        /// </summary>
        public override Type GetFieldType(int ordinal) => IsDBNull(ordinal) ? inner.GetFieldType(ordinal) : GetValue(ordinal).GetType();
        public override float GetFloat(int ordinal) => inner.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);
        public override short GetInt16(int ordinal) => inner.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => inner.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => inner.GetInt64(ordinal);
        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override string GetString(int ordinal) => inner.GetString(ordinal);
        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);
        public override bool NextResult() => inner.NextResult();
        public override bool Read() => inner.Read();

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}

// Stands in for SQL Server's execution of a batch inside the data provider stand-in
// (Devart.Data.SqlServer): statements run one after another on the catalog, each SELECT giving
// a result set, and the system procedures the program calls answer from the server's rows.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// The rows of one result set with the SQL Server type of each column.
    /// </summary>
    internal sealed class ResultSet
    {
        public string[] Names;
        public string[] Types;
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>
    /// Runs a T-SQL batch: DECLARE, IF, EXEC of xp_msver, xp_instance_regread and
    /// sp_fulltext_service, and queries (rewritten for SQLite), with @variables bound by name.
    /// </summary>
    internal sealed class TSqlBatch
    {
        private readonly SqlConnection connection;
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal TSqlBatch(SqlConnection connection, IEnumerable<SqlParameter> parameters)
        {
            this.connection = connection;
            foreach (SqlParameter parameter in parameters)
            {
                variables[parameter.VariableName] = parameter.Value;
            }
            Results = new List<ResultSet>();
            RecordsAffected = -1;
        }

        internal List<ResultSet> Results { get; private set; }

        internal int RecordsAffected { get; private set; }

        internal void Run(string text)
        {
            List<List<Token>> statements = TSqlText.Statements(TSqlText.Tokenize(text));
            for (int i = 0; i < statements.Count; i++)
            {
                List<Token> statement = statements[i];
                List<Token> words = TSqlText.Significant(statement);
                Token first = words[0];
                if (first.IsWord("IF"))
                {
                    List<Token> condition = statement.Skip(statement.IndexOf(first) + 1).ToList();
                    if (Convert.ToInt64(Evaluate(condition) ?? 0L) != 1)
                    {
                        i++;
                    }
                }
                else if (first.IsWord("DECLARE"))
                {
                    // DECLARE @a type [, @b type]: the variables start as NULL.
                    foreach (Token word in words.Where(w => w.Kind == TokenKind.Variable))
                    {
                        variables[word.Value] = null;
                    }
                }
                else if (first.IsWord("EXEC") || first.IsWord("EXECUTE"))
                {
                    Execute(words);
                }
                else
                {
                    Query(statement);
                }
            }
        }

        private object Evaluate(List<Token> condition)
        {
            List<Token> query = TSqlText.Tokenize("SELECT CASE WHEN ");
            query.AddRange(condition);
            query.AddRange(TSqlText.Tokenize(" THEN 1 ELSE 0 END"));
            ResultSet result = Select(TSqlDialect.Rewrite(query, connection.Catalog, null), null, variables);
            return result.Rows.Count == 0 ? null : result.Rows[0][0];
        }

        /// <summary>
        /// EXEC [db.schema.]procedure arguments: positional or @name = value, OUTPUT ones set the
        /// variable given.
        /// </summary>
        private void Execute(List<Token> words)
        {
            string procedure = (words[1].Parts != null ? words[1].Parts[words[1].Parts.Length - 1] : words[1].Value).ToLowerInvariant();
            List<KeyValuePair<string, Token>> arguments = new List<KeyValuePair<string, Token>>();
            List<Token> outputs = new List<Token>();
            for (int i = 2; i < words.Count; i++)
            {
                string name = null;
                if (words[i].Kind == TokenKind.Variable && i + 2 < words.Count && words[i + 1].IsSymbol("="))
                {
                    name = words[i].Value.ToLowerInvariant();
                    i += 2;
                }
                arguments.Add(new KeyValuePair<string, Token>(name, words[i]));
                if (i + 1 < words.Count && (words[i + 1].IsWord("OUTPUT") || words[i + 1].IsWord("OUT")))
                {
                    outputs.Add(words[i]);
                    i++;
                }
                i++;
            }

            switch (procedure)
            {
                case "xp_msver":
                    Results.Add(Lookup(@"SELECT ""index"" AS [Index], name AS [Name], internal_value AS [Internal_Value], character_value AS [Character_Value]
FROM server.msver ORDER BY ""index"""));
                    break;
                case "xp_instance_regread":
                    ResultSet value = Lookup("SELECT value_name AS Value, data AS Data FROM server.registry WHERE rootkey = @p0 AND key = @p1 AND value_name = @p2",
                        Argument(arguments, 0, "@rootkey"), Argument(arguments, 1, "@key"), Argument(arguments, 2, "@value_name"));
                    Token output = arguments.Count > 3 ? arguments[3].Value : null;
                    if (output != null && outputs.Contains(output))
                    {
                        variables[output.Value] = value.Rows.Count == 0 ? null : value.Rows[0][1];
                    }
                    else
                    {
                        Results.Add(value);
                    }
                    break;
                case "sp_fulltext_service":
                    Results.Add(Lookup("SELECT property, value FROM server.fulltext_service WHERE property = @p0", Argument(arguments, 0, "@action")));
                    break;
                default:
                    throw new SqlException(2812, string.Format("Could not find stored procedure '{0}'.", procedure));
            }
        }

        private static object Argument(List<KeyValuePair<string, Token>> arguments, int position, string name)
        {
            int index = arguments.FindIndex(a => a.Key == name);
            Token token = index >= 0 ? arguments[index].Value : position < arguments.Count && arguments[position].Key == null ? arguments[position].Value : null;
            return token == null ? null : token.Value;
        }

        private void Query(List<Token> statement)
        {
            Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string sql = TSqlDialect.Rewrite(statement, connection.Catalog, types);
            ResultSet result = Select(sql, types, variables);
            if (result.Names.Length > 0)
            {
                Results.Add(result);
            }
        }

        private ResultSet Lookup(string sql, params object[] args)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            for (int i = 0; i < args.Length; i++)
            {
                values["@p" + i] = args[i];
            }
            return Select(sql, null, values);
        }

        /// <summary>
        /// Runs one SQLite statement and reads its rows, typing each column as SQL Server would:
        /// by the catalog column it comes from, else by the CAST the query gives, else by the
        /// catalog's columns of the same name.
        /// </summary>
        private ResultSet Select(string sql, Dictionary<string, string> types, Dictionary<string, object> values)
        {
            ServerCatalog catalog = connection.Catalog;
            ResultSet result = new ResultSet();
            using (SqliteCommand command = catalog.Command(sql, new object[0]))
            {
                foreach (KeyValuePair<string, object> value in values)
                {
                    if (sql.IndexOf(value.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        command.Parameters.Add(new SqliteParameter(value.Key, value.Value ?? DBNull.Value));
                    }
                }
                try
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        result.Names = new string[reader.FieldCount];
                        result.Types = new string[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = reader.GetName(i);
                            string type = reader.GetDataTypeName(i);
                            if (string.IsNullOrEmpty(type) && (types == null || !types.TryGetValue(name, out type)))
                            {
                                type = catalog.NamedType(name);
                            }
                            result.Names[i] = name;
                            result.Types[i] = string.IsNullOrEmpty(type) ? null : type.ToLowerInvariant();
                        }
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            for (int i = 0; i < row.Length; i++)
                            {
                                row[i] = SqlValue.Convert(reader.GetValue(i), result.Types[i]);
                            }
                            result.Rows.Add(row);
                        }
                        if (reader.FieldCount == 0 && reader.RecordsAffected >= 0)
                        {
                            RecordsAffected = Math.Max(RecordsAffected, 0) + reader.RecordsAffected;
                        }
                    }
                }
                catch (SqliteException e)
                {
                    throw new SqlException(102, e.Message.Replace("SQLite error", string.Empty).Trim() + Environment.NewLine + sql);
                }
            }
            return result;
        }
    }
}

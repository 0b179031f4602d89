// Stands in for SQL Server's query language inside the data provider stand-in
// (Devart.Data.SqlServer): it rewrites a T-SQL query into the SQLite form that runs on the
// catalog tables, and notes the SQL Server type of the columns SQLite can't tell.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// Rewrites what SQLite lacks: table hints, N'..' strings, three-part and dbo.sys* names,
    /// @@ variables, TOP n, ISNULL and LEFT calls, + between strings, (max) lengths, and output
    /// columns named a.b without an alias (SQLite can't then order by b).
    /// </summary>
    internal static class TSqlDialect
    {
        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "INTO",
            "JOIN", "LEFT", "RIGHT", "INNER", "OUTER", "FULL", "CROSS", "ON", "AS", "AND", "OR", "NOT",
            "CASE", "WHEN", "THEN", "ELSE", "END", "NULL", "IS", "IN", "LIKE", "BETWEEN", "EXISTS",
            "DISTINCT", "ALL", "TOP", "BY", "WITH", "ASC", "DESC", "LIMIT", "SET", "VALUES"
        };

        private static readonly HashSet<string> ListEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "INTO"
        };

        private static readonly Dictionary<string, string> Functions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ISNULL", "ifnull" }, { "LEFT", "TSQL_LEFT" }
        };

        /// <summary>
        /// The SQLite text of one query. Types gets the SQL Server type of output columns whose
        /// type the query gives by CAST, or by ISNULL/COALESCE of a catalog column.
        /// </summary>
        internal static string Rewrite(List<Token> statement, ServerCatalog catalog, Dictionary<string, string> types)
        {
            List<Token> tokens = new List<Token>(statement);
            Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                int next = Next(tokens, i);
                if (token.IsWord("WITH") && next >= 0 && tokens[next].IsSymbol("("))
                {
                    int close = Close(tokens, next);
                    if (close > next + 1 && Enumerable.Range(next + 1, close - next - 1).All(k => tokens[k].IsBlank || tokens[k].IsWord("NOLOCK")))
                    {
                        tokens.RemoveRange(i, close - i + 1);
                        i--;
                    }
                }
                else if (token.Kind == TokenKind.Name && token.Parts != null)
                {
                    RewriteName(token, catalog);
                    int alias = next >= 0 && tokens[next].IsWord("AS") ? Next(tokens, next) : next;
                    if (token.Parts.Length == 2 && alias >= 0 && IsAlias(tokens[alias]) && Array.Exists(ServerCatalog.Schemas, s => string.Equals(s, token.Parts[0], StringComparison.OrdinalIgnoreCase)))
                    {
                        aliases[tokens[alias].Value] = token.Value;
                    }
                }
                else if (token.Kind == TokenKind.Variable && token.Value.StartsWith("@@"))
                {
                    tokens[i] = new Token(TokenKind.Word, "GLOBAL_VARIABLE('" + token.Value.Substring(2) + "')", null);
                }
                else if (token.Kind == TokenKind.Word && next >= 0 && tokens[next].IsSymbol("(") && Functions.ContainsKey(token.Value))
                {
                    tokens[i] = new Token(TokenKind.Word, Functions[token.Value], Functions[token.Value]);
                }
                else if (token.IsSymbol("+") && (tokens[Math.Max(0, Previous(tokens, i))].Kind == TokenKind.String || (next >= 0 && tokens[next].Kind == TokenKind.String)))
                {
                    tokens[i] = new Token(TokenKind.Symbol, "||", "||");
                }
                else if (token.IsWord("max") && Previous(tokens, i) > 0 && tokens[Previous(tokens, i)].IsSymbol("(") && next >= 0 && tokens[next].IsSymbol(")"))
                {
                    tokens.RemoveRange(Previous(tokens, i), next - Previous(tokens, i) + 1);
                    i = Previous(tokens, i);
                }
            }

            for (int i = tokens.Count - 1; i >= 0; i--)
            {
                if (tokens[i].IsWord("SELECT"))
                {
                    SelectList(tokens, i, catalog, aliases, types);
                }
            }
            return TSqlText.Text(tokens);
        }

        /// <summary>
        /// db.schema.name and db..name become the schema SQLite holds them in: sys.* (the
        /// current database's or the server's catalog), msdb.*, INFORMATION_SCHEMA.*; dbo.sys*
        /// (the SQL Server 2000 tables) are sys.sys*.
        /// </summary>
        private static void RewriteName(Token token, ServerCatalog catalog)
        {
            string[] parts = token.Parts;
            if (parts.Length == 3)
            {
                string database = parts[0];
                string schema = parts[1].Length == 0 ? "dbo" : parts[1];
                if (string.Equals(database, "msdb", StringComparison.OrdinalIgnoreCase))
                {
                    Replace(token, "msdb", parts[2]);
                }
                else if (!string.Equals(database, "master", StringComparison.OrdinalIgnoreCase) && !string.Equals(database, catalog.Database, StringComparison.OrdinalIgnoreCase))
                {
                    throw new SqlException(208, string.Format("Invalid object name '{0}': the stand-in server reads other databases only through master and msdb.", token.Value));
                }
                else
                {
                    Replace(token, string.Equals(schema, "dbo", StringComparison.OrdinalIgnoreCase) ? "sys" : schema, parts[2]);
                }
            }
            else if (parts.Length == 2 && string.Equals(parts[0], "dbo", StringComparison.OrdinalIgnoreCase) && parts[1].StartsWith("sys", StringComparison.OrdinalIgnoreCase))
            {
                Replace(token, "sys", parts[1]);
            }
        }

        private static void Replace(Token token, string schema, string name)
        {
            token.Parts = new[] { schema, name };
            token.Value = schema + "." + name;
            token.Text = "[" + schema + "].[" + name + "]";
        }

        /// <summary>
        /// Handles the select list that follows a SELECT: TOP n, aliases for a.b columns, types.
        /// </summary>
        private static void SelectList(List<Token> tokens, int select, ServerCatalog catalog, Dictionary<string, string> aliases, Dictionary<string, string> types)
        {
            int i = Next(tokens, select);
            if (i >= 0 && (tokens[i].IsWord("DISTINCT") || tokens[i].IsWord("ALL")))
            {
                i = Next(tokens, i);
            }
            if (i >= 0 && tokens[i].IsWord("TOP"))
            {
                int before = Previous(tokens, i);
                Top(tokens, select, i);
                i = Next(tokens, before);
            }

            List<List<int>> items = new List<List<int>>();
            List<int> item = new List<int>();
            int depth = 0;
            for (; i >= 0 && i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (token.IsBlank) continue;
                if (depth == 0 && (token.IsSymbol(")") || token.IsSymbol(";") || (token.Kind == TokenKind.Word && ListEnd.Contains(token.Value)))) break;
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")")) depth--;
                if (depth == 0 && token.IsSymbol(","))
                {
                    items.Add(item);
                    item = new List<int>();
                    continue;
                }
                item.Add(i);
            }
            items.Add(item);

            for (int n = items.Count - 1; n >= 0; n--)
            {
                List<int> at = items[n];
                if (at.Count == 0) continue;
                Token last = tokens[at[at.Count - 1]];
                int expressionEnd = at.Count;
                string alias = null;
                if (at.Count >= 3 && tokens[at[at.Count - 2]].IsWord("AS") && IsAlias(last))
                {
                    alias = last.Value;
                    expressionEnd = at.Count - 2;
                }
                else if (at.Count >= 2 && IsAlias(last) && FollowsExpression(tokens[at[at.Count - 2]]))
                {
                    alias = last.Value;
                    expressionEnd = at.Count - 1;
                }
                Token first = tokens[at[0]];
                if (alias == null && at.Count == 1 && first.Parts != null && first.Parts.Length == 2 && first.Parts[1] != "*")
                {
                    alias = first.Parts[1];
                    tokens.Insert(at[0] + 1, new Token(TokenKind.Word, " AS [" + alias + "]", null));
                }
                if (alias == null || types == null) continue;

                string type = null;
                if (first.IsWord("CAST") && expressionEnd > 1 && tokens[at[expressionEnd - 1]].IsSymbol(")"))
                {
                    int asAt = -1;
                    int level = 0;
                    for (int k = 1; k < expressionEnd - 1; k++)
                    {
                        Token t = tokens[at[k]];
                        if (t.IsSymbol("(")) level++;
                        if (t.IsSymbol(")")) level--;
                        if (level == 1 && t.IsWord("AS")) asAt = k;
                    }
                    if (asAt > 0)
                    {
                        type = string.Concat(at.Skip(asAt + 1).Take(expressionEnd - asAt - 2).Select(k => tokens[k].Text));
                    }
                }
                else if ((first.IsWord("ifnull") || first.IsWord("COALESCE")) && expressionEnd > 2 && tokens[at[2]].Parts != null && tokens[at[2]].Parts.Length == 2)
                {
                    string table;
                    if (aliases.TryGetValue(tokens[at[2]].Parts[0], out table))
                    {
                        type = catalog.ColumnType(table, tokens[at[2]].Parts[1]);
                    }
                }
                else if (first.Kind == TokenKind.Word && expressionEnd > 1 && tokens[at[1]].IsSymbol("(") && !Keywords.Contains(first.Value))
                {
                    // A function's value keeps the type it has (sql_variant: as SQLite holds it).
                    type = "sql_variant";
                }
                if (type != null && !types.ContainsKey(alias))
                {
                    types[alias] = type;
                }
            }
        }

        /// <summary>
        /// SELECT TOP n becomes a LIMIT n at the end of that SELECT; a TOP on a SELECT without
        /// FROM (one row) is dropped.
        /// </summary>
        private static void Top(List<Token> tokens, int select, int top)
        {
            int count = Next(tokens, top);
            string limit = tokens[count].Text;
            tokens.RemoveRange(top, count - top + 1);

            int depth = 0;
            bool from = false;
            int i = select + 1;
            for (; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")") && --depth < 0) break;
                if (depth == 0 && (token.IsSymbol(";") || token.IsWord("UNION") || token.IsWord("EXCEPT") || token.IsWord("INTERSECT"))) break;
                if (depth == 0 && token.IsWord("FROM")) from = true;
            }
            if (from)
            {
                tokens.Insert(i, new Token(TokenKind.Word, " LIMIT " + limit + " ", null));
            }
        }

        /// <summary>
        /// True when a token can end an expression, so that a name after it is an alias.
        /// </summary>
        private static bool FollowsExpression(Token token)
        {
            return token.IsSymbol(")") || token.Kind == TokenKind.Number || token.Kind == TokenKind.String || token.Kind == TokenKind.Name || (token.Kind == TokenKind.Word && (!Keywords.Contains(token.Value) || token.IsWord("END") || token.IsWord("NULL")));
        }

        private static bool IsAlias(Token token)
        {
            return (token.Kind == TokenKind.Word && !Keywords.Contains(token.Value)) || (token.Kind == TokenKind.Name && token.Parts == null) || token.Kind == TokenKind.String;
        }

        private static int Next(List<Token> tokens, int i)
        {
            for (i++; i < tokens.Count; i++)
            {
                if (!tokens[i].IsBlank) return i;
            }
            return -1;
        }

        private static int Previous(List<Token> tokens, int i)
        {
            for (i--; i >= 0; i--)
            {
                if (!tokens[i].IsBlank) return i;
            }
            return -1;
        }

        private static int Close(List<Token> tokens, int open)
        {
            int depth = 0;
            for (int i = open; i < tokens.Count; i++)
            {
                if (tokens[i].IsSymbol("(")) depth++;
                if (tokens[i].IsSymbol(")") && --depth == 0) return i;
            }
            return tokens.Count - 1;
        }
    }
}

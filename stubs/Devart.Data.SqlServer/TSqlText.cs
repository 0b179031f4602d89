// Stands in for the SQL Server query processor's parser, as far as the data provider stand-in
// (Devart.Data.SqlServer) needs one: it splits T-SQL text into tokens and statements.
using System;
using System.Collections.Generic;
using System.Text;

namespace Devart.Data.SqlServer
{
    internal enum TokenKind
    {
        Space,
        Comment,
        Word,
        Name,
        String,
        Number,
        Variable,
        Symbol
    }

    /// <summary>
    /// One token of T-SQL text. Value is the text without quoting: the identifier inside
    /// brackets, the string without quotes (N'..' loses its N), the parts of a dotted name
    /// joined by dots.
    /// </summary>
    internal sealed class Token
    {
        public Token(TokenKind kind, string text, string value)
        {
            Kind = kind;
            Text = text;
            Value = value;
        }

        public TokenKind Kind;
        public string Text;
        public string Value;
        public string[] Parts;

        public bool IsWord(string word)
        {
            return Kind == TokenKind.Word && string.Equals(Value, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSymbol(string symbol)
        {
            return Kind == TokenKind.Symbol && Text == symbol;
        }

        public bool IsBlank
        {
            get { return Kind == TokenKind.Space || Kind == TokenKind.Comment; }
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// Splits T-SQL text into tokens, joins dotted names into one token and a batch into its
    /// statements.
    /// </summary>
    internal static class TSqlText
    {
        private static readonly string[] StatementWords = { "DECLARE", "EXEC", "EXECUTE", "IF" };

        internal static List<Token> Tokenize(string text)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                    tokens.Add(new Token(TokenKind.Space, text.Substring(start, i - start), null));
                }
                else if (c == '-' && At(text, i + 1) == '-')
                {
                    while (i < text.Length && text[i] != '\n') i++;
                    tokens.Add(new Token(TokenKind.Comment, text.Substring(start, i - start), null));
                }
                else if (c == '/' && At(text, i + 1) == '*')
                {
                    int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? text.Length : end + 2;
                    tokens.Add(new Token(TokenKind.Comment, text.Substring(start, i - start), null));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && At(text, i + 1) == '\''))
                {
                    i = c == '\'' ? i : i + 1;
                    string value = Quoted(text, ref i, '\'', '\'');
                    tokens.Add(new Token(TokenKind.String, "'" + value.Replace("'", "''") + "'", value));
                }
                else if (c == '[' || c == '"')
                {
                    string value = Quoted(text, ref i, c, c == '[' ? ']' : '"');
                    tokens.Add(new Token(TokenKind.Name, "[" + value.Replace("]", "]]") + "]", value));
                }
                else if (c == '@')
                {
                    i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '@' || text[i] == '#' || text[i] == '$')) i++;
                    string name = text.Substring(start, i - start);
                    tokens.Add(new Token(TokenKind.Variable, name, name));
                }
                else if (c == '0' && (At(text, i + 1) == 'x' || At(text, i + 1) == 'X'))
                {
                    i += 2;
                    while (i < text.Length && Uri.IsHexDigit(text[i])) i++;
                    string hex = text.Substring(start + 2, i - start - 2);
                    tokens.Add(new Token(TokenKind.Number, "X'" + (hex.Length % 2 == 1 ? "0" : string.Empty) + hex + "'", hex));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(text, i + 1))))
                {
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
                    {
                        i++;
                        if (i < text.Length && (text[i] == '+' || text[i] == '-')) i++;
                        while (i < text.Length && char.IsDigit(text[i])) i++;
                    }
                    string number = text.Substring(start, i - start);
                    tokens.Add(new Token(TokenKind.Number, number, number));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '#' || text[i] == '$')) i++;
                    string word = text.Substring(start, i - start);
                    tokens.Add(new Token(TokenKind.Word, word, word));
                }
                else
                {
                    string pair = i + 1 < text.Length ? text.Substring(i, 2) : null;
                    string symbol = pair == "<>" || pair == "!=" || pair == "<=" || pair == ">=" || pair == "||" || pair == "!<" || pair == "!>" ? pair : c.ToString();
                    i += symbol.Length;
                    tokens.Add(new Token(TokenKind.Symbol, symbol, symbol));
                }
            }
            return JoinNames(tokens);
        }

        /// <summary>
        /// Splits a batch into statements: at semicolons and before the words that begin a
        /// statement of their own (DECLARE, EXEC, IF), which T-SQL lets stand without one (an IF's
        /// body is then the next statement).
        /// </summary>
        internal static List<List<Token>> Statements(List<Token> tokens)
        {
            List<List<Token>> statements = new List<List<Token>>();
            List<Token> statement = new List<Token>();
            int depth = 0;
            foreach (Token token in tokens)
            {
                if (token.IsSymbol("(")) depth++;
                if (token.IsSymbol(")")) depth--;
                bool starts = depth == 0 && Array.Exists(StatementWords, w => token.IsWord(w));
                if (depth == 0 && (token.IsSymbol(";") || starts))
                {
                    if (Significant(statement).Count > 0)
                    {
                        statements.Add(statement);
                    }
                    statement = new List<Token>();
                    if (token.IsSymbol(";"))
                    {
                        continue;
                    }
                }
                statement.Add(token);
            }
            if (Significant(statement).Count > 0)
            {
                statements.Add(statement);
            }
            return statements;
        }

        internal static List<Token> Significant(IEnumerable<Token> tokens)
        {
            List<Token> list = new List<Token>();
            foreach (Token token in tokens)
            {
                if (!token.IsBlank)
                {
                    list.Add(token);
                }
            }
            return list;
        }

        internal static string Text(IEnumerable<Token> tokens)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Token token in tokens)
            {
                builder.Append(token.Text);
            }
            return builder.ToString();
        }

        private static char At(string text, int index)
        {
            return index < text.Length ? text[index] : '\0';
        }

        private static string Quoted(string text, ref int i, char open, char close)
        {
            StringBuilder value = new StringBuilder();
            i++;
            while (i < text.Length)
            {
                if (text[i] == close)
                {
                    if (At(text, i + 1) == close)
                    {
                        value.Append(close);
                        i += 2;
                        continue;
                    }
                    i++;
                    break;
                }
                value.Append(text[i]);
                i++;
            }
            return value.ToString();
        }

        /// <summary>
        /// Joins a.b, a.b.c and a..c (dbo left out) into one Name token whose Parts are the parts.
        /// </summary>
        private static List<Token> JoinNames(List<Token> tokens)
        {
            List<Token> joined = new List<Token>();
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if ((token.Kind == TokenKind.Word || token.Kind == TokenKind.Name) && i + 1 < tokens.Count && tokens[i + 1].IsSymbol("."))
                {
                    List<string> parts = new List<string> { token.Value };
                    StringBuilder text = new StringBuilder(token.Text);
                    int j = i + 1;
                    while (j < tokens.Count && tokens[j].IsSymbol("."))
                    {
                        Token next = j + 1 < tokens.Count ? tokens[j + 1] : null;
                        if (next != null && next.IsSymbol("."))
                        {
                            parts.Add(string.Empty);
                            text.Append(".");
                            j++;
                        }
                        else if (next != null && (next.Kind == TokenKind.Word || next.Kind == TokenKind.Name || next.IsSymbol("*")))
                        {
                            parts.Add(next.Value);
                            text.Append(".").Append(next.Text);
                            j += 2;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (parts.Count > 1)
                    {
                        joined.Add(new Token(TokenKind.Name, text.ToString(), string.Join(".", parts)) { Parts = parts.ToArray() });
                        i = j - 1;
                        continue;
                    }
                }
                joined.Add(token);
            }
            return joined;
        }
    }
}

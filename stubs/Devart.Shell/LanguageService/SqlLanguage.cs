// Stand-in for the product family's SQL language service: the T-SQL syntax schema (keywords with
// their categories, operators, delimiters), a tokenizer, the colours of the token kinds, and the
// registration of these services in a container.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Devart.Shell;
using Devart.Shell.LanguageService;

namespace Devart.SytaTor.LanguageService
{
	[Flags]
	public enum TokenCategory
	{
		None = 0,
		Datatype = 1,
		StringFunction = 2,
		StringComparisonFunction = 4,
		ScalarFunction = 8,
		NullValue = 16,
		SystemFunction = 32
	}

	public interface ISyntaxSchema
	{
		bool IsKeyword(int type);
		bool IsBinaryOperator(int type);
		bool IsUnaryOperator(int type);
		bool IsDelimiter(int type);
	}

	public interface ITokenSourceProvider
	{
		ITokenSource GetTokens(string text, bool skipWhitespace);
	}

	/// <summary>
	/// The colour of each token type, by index.
	/// </summary>
	public interface ISqlLexerStyleColorer
	{
		Color GetColorByToken(int type);
	}

	/// <summary>
	/// T-SQL words and symbols. A keyword's token type is FirstKeyword plus its place in the word
	/// list, an operator's FirstOperator plus its place in the symbol list.
	/// </summary>
	public class SqlSyntaxSchema : ISyntaxSchema
	{
		public const int FirstKeyword = 100;
		public const int FirstOperator = 1000;

		private static readonly string[] binaryOperators = { "<=", ">=", "<>", "!=", "!<", "!>", "+=", "-=", "*=", "/=", "+", "-", "*", "/", "%", "=", "<", ">", "&", "|", "^" };
		private static readonly string[] unaryOperators = { "~" };
		private static readonly string[] delimiters = { "::", "(", ")", ",", ".", ";" };
		private readonly List<string> words = new List<string>();
		private readonly List<TokenCategory> categories = new List<TokenCategory>();
		private readonly string[] symbols = binaryOperators.Concat(unaryOperators).Concat(delimiters).ToArray();

		public SqlSyntaxSchema()
		{
			AddWords(TokenCategory.None, "ADD ALL ALTER AND ANY AS ASC AUTHORIZATION BEGIN BETWEEN BY CASCADE CASE CHECK CLUSTERED COLLATE COLUMN COMMIT CONSTRAINT CREATE CROSS CURSOR DATABASE DECLARE DEFAULT DELETE DENY DESC DISTINCT DROP ELSE END EXEC EXECUTE EXISTS FOR FOREIGN FROM FULL FUNCTION GO GRANT GROUP HAVING IDENTITY IF IN INDEX INNER INSERT INTO IS JOIN KEY LIKE NOCOUNT NONCLUSTERED NOT OF ON OR ORDER OUTER OUTPUT PRIMARY PROC PROCEDURE REFERENCES RETURN RETURNS REVOKE ROLLBACK SCHEMA SELECT SET TABLE THEN TO TOP TRAN TRANSACTION TRIGGER UNION UNIQUE UPDATE USE VALUES VIEW WHEN WHERE WHILE WITH");
			AddWords(TokenCategory.Datatype, "BIGINT BINARY BIT CHAR DATE DATETIME DATETIME2 DATETIMEOFFSET DECIMAL FLOAT IMAGE INT MONEY NCHAR NTEXT NUMERIC NVARCHAR REAL SMALLDATETIME SMALLINT SMALLMONEY SQL_VARIANT TEXT TIME TIMESTAMP TINYINT UNIQUEIDENTIFIER VARBINARY VARCHAR XML");
			AddWords(TokenCategory.StringFunction, "CHARINDEX LEN LOWER LTRIM REPLACE RTRIM SUBSTRING UPPER");
			AddWords(TokenCategory.StringComparisonFunction, "DIFFERENCE PATINDEX SOUNDEX");
			AddWords(TokenCategory.ScalarFunction, "ABS AVG CAST COALESCE CONVERT COUNT ISNULL MAX MIN ROUND SUM");
			AddWords(TokenCategory.SystemFunction, "@@ERROR @@IDENTITY @@ROWCOUNT @@VERSION DB_NAME GETDATE NEWID OBJECT_ID SCOPE_IDENTITY SUSER_SNAME USER_NAME");
			AddWords(TokenCategory.NullValue, "NULL");
		}

		private void AddWords(TokenCategory category, string list)
		{
			foreach (string word in list.Split(' '))
			{
				words.Add(word);
				categories.Add(category);
			}
		}

		/// <summary>
		/// The token type of a word (any letter case), or -1 when it is no keyword.
		/// </summary>
		public int GetKeywordType(string word)
		{
			int index = words.IndexOf(word.ToUpperInvariant());
			return index < 0 ? -1 : FirstKeyword + index;
		}

		/// <summary>
		/// The longest symbol at index in text with its token type; null when none starts there.
		/// </summary>
		public string GetSymbol(string text, int index, out int type)
		{
			for (int i = 0; i < symbols.Length; i++)
			{
				if (string.CompareOrdinal(text, index, symbols[i], 0, symbols[i].Length) == 0)
				{
					type = FirstOperator + i;
					return symbols[i];
				}
			}
			type = -1;
			return null;
		}

		public bool IsKeyword(int type)
		{
			return type >= FirstKeyword && type < FirstKeyword + words.Count;
		}

		public bool IsBinaryOperator(int type)
		{
			return type >= FirstOperator && type < FirstOperator + binaryOperators.Length;
		}

		public bool IsUnaryOperator(int type)
		{
			return type >= FirstOperator + binaryOperators.Length && type < FirstOperator + binaryOperators.Length + unaryOperators.Length;
		}

		public bool IsDelimiter(int type)
		{
			return type >= FirstOperator + binaryOperators.Length + unaryOperators.Length && type < FirstOperator + symbols.Length;
		}

		public TokenCategory GetTokenCategories(int type)
		{
			return IsKeyword(type) ? categories[type - FirstKeyword] : TokenCategory.None;
		}

		/// <summary>
		/// Whether the keyword is a system function (system set) or any function.
		/// </summary>
		public bool IsFunction(int type, bool system)
		{
			TokenCategory functions = system ? TokenCategory.SystemFunction
				: TokenCategory.SystemFunction | TokenCategory.StringFunction | TokenCategory.StringComparisonFunction | TokenCategory.ScalarFunction;
			return (GetTokenCategories(type) & functions) != 0;
		}
	}

	public class SqlTokenSourceProvider : ITokenSourceProvider
	{
		private readonly ISyntaxSchema schema;

		public SqlTokenSourceProvider(ISyntaxSchema schema)
		{
			this.schema = schema;
		}

		public ITokenSource GetTokens(string text, bool skipWhitespace)
		{
			return new SqlTokenSource((SqlSyntaxSchema)schema, text ?? string.Empty, skipWhitespace);
		}
	}

	/// <summary>
	/// Splits T-SQL into tokens: runs of spaces, single line breaks, comments (-- and /* */),
	/// strings ('..' and N'..'), quoted names ([..] and ".."), numbers, words and symbols.
	/// </summary>
	internal sealed class SqlTokenSource : ITokenSource
	{
		private readonly SqlSyntaxSchema schema;
		private readonly string text;
		private readonly bool skipWhitespace;
		private int position;
		private int line;
		private int column;
		private bool ended;

		public SqlTokenSource(SqlSyntaxSchema schema, string text, bool skipWhitespace)
		{
			this.schema = schema;
			this.text = text;
			this.skipWhitespace = skipWhitespace;
		}

		public LexerToken CurrentToken { get; private set; }

		public bool NextToken()
		{
			if (ended)
				return false;
			if (position >= text.Length)
			{
				ended = true;
				CurrentToken = new LexerToken(-1, string.Empty, new Point(column, line));
				return true;
			}
			int type;
			int length = Scan(out type);
			string tokenText = text.Substring(position, length);
			for (int i = 0; i < length - 1; i++)
				Advance();
			Point end = new Point(column, line);
			Advance();
			CurrentToken = new LexerToken(type, tokenText, end);
			if (skipWhitespace && type == (int)LexerTokenType.Text && tokenText.Trim().Length == 0)
				return NextToken();
			return true;
		}

		private void Advance()
		{
			char c = text[position++];
			if (c == '\n' || (c == '\r' && (position >= text.Length || text[position] != '\n')))
			{
				line++;
				column = 0;
			}
			else
				column++;
		}

		private char At(int index)
		{
			return index < text.Length ? text[index] : '\0';
		}

		private int Scan(out int type)
		{
			char c = text[position];
			int end = position + 1;
			type = (int)LexerTokenType.Text;
			if (c == '\r' || c == '\n')
				return c == '\r' && At(end) == '\n' ? 2 : 1;
			if (c == ' ' || c == '\t')
			{
				while (At(end) == ' ' || At(end) == '\t')
					end++;
				return end - position;
			}
			if (c == '-' && At(end) == '-')
			{
				type = (int)LexerTokenType.Comment;
				while (end < text.Length && At(end) != '\r' && At(end) != '\n')
					end++;
				return end - position;
			}
			if (c == '/' && At(end) == '*')
			{
				type = (int)LexerTokenType.Comment;
				int close = text.IndexOf("*/", end + 1, StringComparison.Ordinal);
				return (close < 0 ? text.Length : close + 2) - position;
			}
			if (c == '\'' || ((c == 'N' || c == 'n') && At(end) == '\''))
			{
				type = (int)LexerTokenType.String;
				return Quoted(c == '\'' ? end : end + 1, '\'') - position;
			}
			if (c == '[' || c == '"')
			{
				type = (int)LexerTokenType.Identifier;
				return Quoted(end, c == '[' ? ']' : '"') - position;
			}
			if (char.IsDigit(c))
			{
				type = (int)LexerTokenType.Number;
				while (char.IsLetterOrDigit(At(end)) || At(end) == '.')
					end++;
				return end - position;
			}
			if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
			{
				while (char.IsLetterOrDigit(At(end)) || At(end) == '_' || At(end) == '@' || At(end) == '#' || At(end) == '$')
					end++;
				int keyword = schema.GetKeywordType(text.Substring(position, end - position));
				type = keyword >= 0 ? keyword : (int)LexerTokenType.Identifier;
				return end - position;
			}
			string symbol = schema.GetSymbol(text, position, out type);
			if (symbol != null)
				return symbol.Length;
			type = (int)LexerTokenType.Text;
			return 1;
		}

		/// <summary>
		/// The index after the closing quote (a doubled quote stays inside), or the text's end.
		/// </summary>
		private int Quoted(int index, char quote)
		{
			while (index < text.Length)
			{
				if (text[index] == quote)
				{
					if (At(index + 1) != quote)
						return index + 1;
					index++;
				}
				index++;
			}
			return text.Length;
		}
	}

	/// <summary>
	/// The colours of the kinds of tokens, indexed by LexerTokenType.
	/// </summary>
	public class SqlLexerStyleColorer : List<Color>, ISqlLexerStyleColorer
	{
		public SqlLexerStyleColorer()
			: base(new[] { Color.Black, Color.Blue, Color.Black, Color.Red, Color.Black, Color.Green, Color.Gray, Color.Blue, Color.Magenta, Color.Magenta })
		{
		}

		public Color GetColorByToken(int type)
		{
			return this[type];
		}
	}

	public static class LanguageServiceExtensions
	{
		/// <summary>
		/// Makes the container's language SQL: the SQL schema, tokenizer and colours serve it
		/// unless it already has a language.
		/// </summary>
		public static void ResolveDbLanguage(this IIocContainer container)
		{
			if (container.IsRegistered<ITokenSourceProvider>())
				return;
			container.RegisterSingletone<SqlSyntaxSchema, ISyntaxSchema>();
			container.RegisterSingletone<SqlTokenSourceProvider, ITokenSourceProvider>();
			container.RegisterSingletone<SqlLexerStyleColorer, ISqlLexerStyleColorer>();
		}
	}
}

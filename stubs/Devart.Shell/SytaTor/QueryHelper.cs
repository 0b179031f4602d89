// Stand-ins for the product family's query helpers: the command a connection makes, the query
// template preprocessor (#if(..)# / #else# / #endif# lines kept or dropped by the server's
// version, SQL Azure and backup flags) and the reducer of repeated outer brackets.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Devart.SytaTor.Data
{
	/// <summary>
	/// A command of a connection; the provider's own command.
	/// </summary>
	public interface IDbCommandExtension : IDbCommand
	{
	}
}

namespace Devart.SytaTor.Utils
{
	public static class QueryHelper
	{
		private static readonly Regex Directive = new Regex(@"^\s*#(?:if\((?<expr>.*)\)|(?<else>else)|(?<endif>endif))#\s*$");

		/// <summary>
		/// Runs the query template on the command's connection with the server's variables.
		/// </summary>
		public static IDataReader ExecuteReader(Devart.SytaTor.Data.IDbCommandExtension command, string sql, IServerInformation serverInformation)
		{
			command.CommandText = Preprocess(sql, GetVariables(serverInformation));
			return command.ExecuteReader();
		}

		/// <summary>
		/// The template variables of a server: is_2005, is_2008, is_2008R2, is_2012, is_2014 (the
		/// version is at least that one), is_azure and is_backup.
		/// </summary>
		public static KeyValuePair<string, object>[] GetVariables(IServerInformation serverInformation)
		{
			int version = serverInformation.ServerVersionNumber;
			return new[]
			{
				new KeyValuePair<string, object>("is_2005", version >= 9000000),
				new KeyValuePair<string, object>("is_2008", version >= 10000000),
				new KeyValuePair<string, object>("is_2008R2", version >= 10500000),
				new KeyValuePair<string, object>("is_2012", version >= 11000000),
				new KeyValuePair<string, object>("is_2014", version >= 12000000),
				new KeyValuePair<string, object>("is_azure", serverInformation.GetProperty("IsSqlAzure")),
				new KeyValuePair<string, object>("is_backup", serverInformation.GetProperty("IsBackup")),
			};
		}

		/// <summary>
		/// Keeps the lines whose enclosing #if(..)# conditions hold (or whose #else# branch does)
		/// and drops the directive lines; the rest of the text, {0} included, is left as it is.
		/// Conditions combine variables with !, &amp;&amp;, || and brackets; a variable not given is
		/// false.
		/// </summary>
		public static string Preprocess(string sql, IEnumerable<KeyValuePair<string, object>> variables)
		{
			Dictionary<string, bool> values = new Dictionary<string, bool>();
			foreach (KeyValuePair<string, object> variable in variables)
				values[variable.Key] = Convert.ToBoolean(variable.Value);
			// Each open #if holds whether its current branch is kept and whether its condition held.
			Stack<bool[]> open = new Stack<bool[]>();
			StringBuilder result = new StringBuilder();
			string[] lines = sql.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				bool outer = open.Count == 0 || open.Peek()[0];
				Match match = Directive.Match(lines[i].TrimEnd('\r'));
				if (!match.Success)
				{
					if (outer)
						result.Append(lines[i]).Append(i < lines.Length - 1 ? "\n" : string.Empty);
				}
				else if (match.Groups["expr"].Success)
				{
					bool condition = new Condition(match.Groups["expr"].Value, values).Evaluate();
					open.Push(new[] { outer && condition, condition });
				}
				else if (open.Count == 0)
					throw new FormatException("#" + (match.Groups["else"].Success ? "else" : "endif") + "# without #if# at line " + (i + 1) + ".");
				else if (match.Groups["else"].Success)
				{
					bool[] branch = open.Pop();
					bool enclosing = open.Count == 0 || open.Peek()[0];
					open.Push(new[] { enclosing && !branch[1], branch[1] });
				}
				else
					open.Pop();
			}
			if (open.Count > 0)
				throw new FormatException("#if# without #endif#.");
			return result.ToString();
		}

		/// <summary>
		/// or := and ('||' and)*; and := not ('&amp;&amp;' not)*; not := '!' not | '(' or ')' | name.
		/// </summary>
		private sealed class Condition
		{
			private readonly string text;
			private readonly Dictionary<string, bool> values;
			private int position;

			public Condition(string text, Dictionary<string, bool> values)
			{
				this.text = text;
				this.values = values;
			}

			public bool Evaluate()
			{
				bool value = Or();
				Skip();
				if (position < text.Length)
					throw Error();
				return value;
			}

			private bool Or()
			{
				bool value = And();
				while (Take("||"))
					value = And() | value;
				return value;
			}

			private bool And()
			{
				bool value = Not();
				while (Take("&&"))
					value = Not() & value;
				return value;
			}

			private bool Not()
			{
				if (Take("!"))
					return !Not();
				if (Take("("))
				{
					bool value = Or();
					if (!Take(")"))
						throw Error();
					return value;
				}
				Skip();
				int start = position;
				while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_'))
					position++;
				if (start == position)
					throw Error();
				bool known;
				return values.TryGetValue(text.Substring(start, position - start), out known) && known;
			}

			private bool Take(string token)
			{
				Skip();
				if (string.CompareOrdinal(text, position, token, 0, token.Length) != 0)
					return false;
				position += token.Length;
				return true;
			}

			private void Skip()
			{
				while (position < text.Length && char.IsWhiteSpace(text[position]))
					position++;
			}

			private FormatException Error()
			{
				return new FormatException("Bad template condition '" + text + "' at " + position + ".");
			}
		}
	}
}

namespace Devart.SytaTor
{
	public static class RepeatsReducer
	{
		/// <summary>
		/// Drops a pair of brackets that encloses the whole text directly around another such pair:
		/// "((a))" gives "(a)", while "((a)+(b))" stays.
		/// </summary>
		public static string ReduceRepeats(string text, char open, char close)
		{
			while (text.Length >= 4 && Closing(text, 0, open, close) == text.Length - 1 && Closing(text, 1, open, close) == text.Length - 2)
				text = text.Substring(1, text.Length - 2);
			return text;
		}

		private static int Closing(string text, int start, char open, char close)
		{
			if (text[start] != open)
				return -1;
			int depth = 0;
			for (int i = start; i < text.Length; i++)
			{
				if (text[i] == open)
					depth++;
				else if (text[i] == close && --depth == 0)
					return i;
			}
			return -1;
		}
	}
}

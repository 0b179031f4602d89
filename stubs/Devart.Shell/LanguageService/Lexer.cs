// Stand-in for the shell framework's lexer contracts: the kinds of tokens the colouring knows,
// a token with its text and place, and a source that hands tokens out one by one.
using System.Drawing;

namespace Devart.Shell.LanguageService
{
	/// <summary>
	/// Kinds of tokens; a language's own token types (its keywords and operators) come after them.
	/// </summary>
	public enum LexerTokenType
	{
		Text,
		Keyword,
		Identifier,
		String,
		Number,
		Comment,
		Operator,
		TypeWord,
		Func,
		SystemFunc
	}

	/// <summary>
	/// A token: its type (-1 at the end of the text), its text, and the place (X column, Y line)
	/// of its last character.
	/// </summary>
	public sealed class LexerToken
	{
		public LexerToken(int type, string text, Point end)
		{
			Type = type;
			Text = text;
			End = end;
		}

		public int Type { get; private set; }
		public string Text { get; private set; }
		public Point End { get; private set; }
	}

	public interface ITokenSource
	{
		/// <summary>
		/// Moves to the next token; false after the end token.
		/// </summary>
		bool NextToken();

		LexerToken CurrentToken { get; }
	}
}

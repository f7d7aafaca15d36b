/*
 * Splits a character stream into WKT tokens on demand. Each NextToken call skips white space,
 * classifies the next token by its first character and keeps its text and type. GetStringValue and
 * GetNumericValue return that token until the next call.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace SharpMap.Converters.WellKnownText
{
	/// <summary>
	/// Reads Well-Known Text one token at a time: words (POINT, EMPTY, ...), signed decimal
	/// numbers, and the symbols '(' ')' ',' each as a token of its own. White space is skipped.
	/// </summary>
	internal class WktStreamTokenizer
	{
		private readonly TextReader reader;
		private string currentToken = "";
		private TokenType currentTokenType = TokenType.Eof;

		public WktStreamTokenizer(TextReader reader)
		{
			this.reader = reader;
		}

		public TokenType NextToken()
		{
			int c;
			while ((c = reader.Read()) != -1 && char.IsWhiteSpace((char)c)) { }

			if (c == -1)
			{
				currentToken = "";
				return currentTokenType = TokenType.Eof;
			}

			char ch = (char)c;
			var token = new StringBuilder().Append(ch);
			if (char.IsLetter(ch))
			{
				while (reader.Peek() != -1 && char.IsLetterOrDigit((char)reader.Peek()))
					token.Append((char)reader.Read());
				currentTokenType = TokenType.Word;
			}
			else if (char.IsDigit(ch) || ch == '-' || ch == '+' || ch == '.')
			{
				// Signs and exponent letters are taken greedily after the first character, so 1e-5
				// is one token; a lone '-' is also a number token.
				while (reader.Peek() != -1 && IsNumberPart((char)reader.Peek()))
					token.Append((char)reader.Read());
				currentTokenType = TokenType.Number;
			}
			else
			{
				currentTokenType = TokenType.Symbol;
			}

			currentToken = token.ToString();
			return currentTokenType;
		}

		private static bool IsNumberPart(char ch)
		{
			return char.IsDigit(ch) || ch == '.' || ch == 'e' || ch == 'E' || ch == '-' || ch == '+';
		}

		public string GetStringValue()
		{
			return currentToken;
		}

		public double GetNumericValue()
		{
			// Invariant culture keeps '.' as the decimal point on any device.
			return double.Parse(currentToken, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}

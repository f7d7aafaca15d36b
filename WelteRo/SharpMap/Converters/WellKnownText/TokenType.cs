/*
 * Tokenizer categories with explicit values 0 to 5, internal to the assembly.
 */
namespace SharpMap.Converters.WellKnownText
{
	enum TokenType
	{
		Word = 0,
		Number = 1,
		Eol = 2,
		Eof = 3,
		Whitespace = 4,
		Symbol = 5
	};
}

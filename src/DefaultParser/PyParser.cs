/*
 * Turns editor text and a caret index into a ParseResult, passing the same dictionary to every
 * result it creates.
 */
namespace Editor.DefaultParser
{
    class PyParser:IPythonParser
    {
        readonly IIntelisenceDictionary _dictionary;

        internal PyParser(IIntelisenceDictionary dictionary)
        {
            _dictionary = dictionary;
        }

        public IParseResult Parse(string text,int index)
        {
            return new ParseResult(_dictionary, Sentence.Parse(text, index));
        }

    }
}

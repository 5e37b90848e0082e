/*
 * An immutable piece of text, used both for string literal segments and for the text before and
 * after the expression in a Sentence.
 */
namespace Editor.DefaultParser
{
    public class TextToken : ILexical
    {
        readonly string _text;

        internal TextToken(string text)
        {
            _text = text;
        }

        internal static TextToken Parse(string text)
        {
            return new TextToken(text);
        }

        public int Length
        {
            get
            {
                return _text.Length;
            }
        }

        public string Text
        {
            get { return _text; }
        }
    }
}

/*
 * Divides editor text at the caret into three parts: the text before the expression, the
 * expression ending at the caret, and the text after the caret. Text joins them back in that
 * order, so after a replacement it returns the edited line.
 */
namespace Editor.DefaultParser
{
    public class Sentence : ILexical
    {
        TextToken _before;
        Expression _expression;
        TextToken _after;

        internal static Sentence Parse(string text,int index)
        {
            // Only text left of the caret is parsed, so the expression always ends exactly at
            // index.
            Expression expression = DefaultParser.Expression.Parse(text.Substring(0, index));
            return new Sentence()
            {
                _expression = expression,
                _before = new TextToken(text.Substring(0, index - expression.Length)),
                _after =new TextToken(text.Substring(index))
            };
        }

        internal TextToken Before
        {
            get { return _before; }
        }
        internal Expression Expression
        {
            get { return _expression; }
        }
        public int Length
        {
            get {
                return _before.Length + _expression.Length + _after.Length;
            }
        }
        public string Text
        {
            get
            {
                return _before.Text + _expression.Text + _after.Text;
            }
        }

    }
}

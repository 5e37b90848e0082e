/*
 * A run of symbol characters kept as literal text; its TextCount is the text length, and Contains
 * matches only this same object.
 */
namespace Editor.SimpleParser
{
    class PyOperator : IPyLexical
    {
        private string _text;
        /// <summary>
        /// The parameterless form makes an empty operator of length zero.
        /// </summary>
        internal PyOperator() : this("")
        {
        }

        internal PyOperator(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }

        internal static PyOperator Parse(string str)
        {
            return new PyOperator(str);
        }

        public int TextCount
        {
            get
            {
                return _text.Length;
            }
        }

        public bool Contains(IPyLexical lex)
        {
            return this == lex;
        }

    }
}

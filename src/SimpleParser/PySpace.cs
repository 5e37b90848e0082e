/*
 * Holds one run of separator characters exactly as PySentence.Parse cut it. Its length comes from
 * that text and its containment from object identity.
 */
namespace Editor.SimpleParser
{
    class PySpace : IPyLexical
    {
        private string _text;

        internal PySpace()
        {
        }

        internal PySpace(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }

        internal static PySpace Parse(string subString)
        {
            return new PySpace(subString);
        }

        #region IPyLexical メンバ


        public int TextCount
        {
            get 
            {
                return _text.Length;
            }
        }

        #endregion

        #region IPyLexical メンバ

        /// <summary>
        /// Reference equality: a space block contains only itself, never a word.
        /// </summary>
        public bool Contains(IPyLexical lex)
        {
            return this == lex;
        }

        #endregion
    }
}

/*
 * A word leaf whose text can be swapped in place. Its length and containment follow from its
 * current text and its identity.
 */
namespace Editor.SimpleParser
{
    /// <summary>
    /// A.B.Cの各文字をいうクラスです。
    /// ピリオドをもちません。
    /// </summary>
    class PyWord :IPyLexical
    {
        /// <summary>
        /// Defaults to empty, so a word made without text has length 0.
        /// </summary>
        private string _text = "";
        internal PyWord():this("")
        {
        }

        internal PyWord(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }

        internal static PyWord Parse(string str)
        {
            return new PyWord(str);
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

        /// <summary>
        /// Mutates this shared instance, which lets PySentence's Replace change a word without
        /// parsing again.
        /// </summary>
        internal void Update(string intelisenceText)
        {
            _text = intelisenceText;
        }

        #region IPyLexical メンバ

        public bool Contains(IPyLexical lex)
        {
            return this == lex;
        }

        #endregion
    }
}

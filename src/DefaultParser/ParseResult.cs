/*
 * Answers completion queries for one parsed Sentence. It decides whether to show the list, gives
 * the candidates for the segments before the word being typed and the help for the whole
 * expression, and applies a chosen item. Candidates and help come from the dictionary passed to
 * the constructor, and the expression is changed in place by Replace.
 */
using System;

namespace Editor.DefaultParser
{
    class ParseResult : IParseResult
    {
        readonly IIntelisenceDictionary _dictionary;
        /// <summary>
        /// The constructor replaces this initial value with its sentence argument.
        /// </summary>
        readonly Sentence _sentence = new Sentence();

        internal ParseResult(IIntelisenceDictionary dictionary, Sentence sentence)
        {
            _dictionary = dictionary;
            _sentence = sentence;
        }

        /// <summary>
        /// No popup for an empty expression (spaces alone count as empty), or while the caret is
        /// inside a string literal.
        /// </summary>
        public bool IsShowIntelisence()
        {
            if (_sentence.Expression.Text.Trim().Length==0)
            {
                return false;
            }
            if (_sentence.Expression[_sentence.Expression.Count - 1] is TextToken)
            {
                return false;
            }
            return true;
        }
        public string GetHelp()
        {
            return _dictionary.GetHelp(_sentence.Expression.ToStringArray(0, _sentence.Expression.Count));
        }

        /// <summary>
        /// Looks up every segment except the last. For "os.pa" it asks for the children of ["os"],
        /// and with a single segment the path is empty.
        /// </summary>
        public string[] GetPickupList()
        {
            return _dictionary.GetChild(
                _sentence.Expression.ToStringArray(0,_sentence.Expression.Count-1));
        }

        public string GetWord()
        {
            // Trimming drops the leading spaces that the expression keeps after an operator.
            return _sentence.Expression[_sentence.Expression.Count - 1].Text.Trim();
        }

        public string Text
        {
            get { return _sentence.Text; }
        }

        public int Replace(string selectedItem)
        {
            _sentence.Expression.ReplaceLastToken(selectedItem);
            // Returns the caret position at the end of the new expression. For example, in "x =
            // os.pa" Before is "x =" (3), and replacing pa with path makes the expression "
            // os.path" (8), so the result is 11.
            return _sentence.Before.Length + _sentence.Expression.Length;
        }
    }
}

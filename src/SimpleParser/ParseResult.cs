/*
 * Adapts an older sentence parser to the parse-result interface for one caret position. The
 * constructor caches the class expression and the word at the caret. The other members pass
 * single-token arrays to the dictionary or edit the sentence at that index.
 */
using System;
using System.Windows.Forms;

#pragma warning disable 1591

namespace Editor.SimpleParser
{
    class ParseResult : IParseResult
    {
        private IParseResult_old _sentence;
        private string _editWord;
        private string _currentClass;
        private int _currentIndex;
        private IIntelisenceDictionary _dictionary;

        internal ParseResult(IIntelisenceDictionary dictionary, IParseResult_old sentence, int currentIndex)
        {
            _dictionary = dictionary;
            _sentence = sentence;
            _currentIndex = currentIndex;

            _currentClass = sentence.GetClassNameWithMethod(currentIndex);
            _editWord = sentence.GetWord(currentIndex);
        }

        public bool IsShowIntelisence()
        {
            // && binds tighter than ||: the list shows when there is text and a word being typed,
            // or when there is a class context and no word yet.
            return this.Text != "" && _editWord != "" || _currentClass != "" && _editWord == "";
        }

        public string GetHelp()
        {
            if (_currentClass != "")
            {
                return _dictionary.GetHelp(new string[] { _currentClass });
            }

            return "";
        }

        public string[] GetPickupList()
        {
            string tokenClass = _sentence.GetClassBeforeAt(_currentIndex);
            return _dictionary.GetChild(new string[] { tokenClass });
        }

        public string GetWord()
        {
            return _sentence.GetWord(_currentIndex);
        }

        public string Text
        {
            get
            {
                return _sentence.Text;
            }
        }

        public int Replace(string selectedItem)
        {
            _sentence.Replace(_currentIndex, selectedItem);

            // Returns the end offset of the word now at the caret index.
            return _sentence.GetWordRange(_currentIndex).End;
        }

    }
}
#pragma warning restore 1591

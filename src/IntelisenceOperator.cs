/*
 * Holds the completion state for one editor and reports changes through events. ChangeText parses
 * the text at the caret, shows or hides the list, and fetches the pick list when the list is
 * shown. EntrySelectItem writes a chosen item into the parsed text and moves the caret, while
 * StartHelp and EndHelp drive the help popup. EditWord, Text, EntrySelectItem and StartHelp use
 * the last parse result, so ChangeText must run before them. The visibility events fire only when
 * a flag actually changes.
 */
using System;
using IronPython.Hosting;
using System.Windows.Forms;
using Editor.DefaultParser;

namespace Editor
{
    public class IntelisenceOperator
    {
        /// <summary>
        /// Starts empty, so PickUpList is not null before the first list is shown.
        /// </summary>
        string[] _pickList= new string[0];

        readonly IIntelisenceDictionary _dictionary;
        readonly IPythonParser _parser;

        int _currentIndex = 0;
        bool _nonIntelisenceMode = false;
        bool _isFormVisible = false;
        bool _isHelpVisible = false;

        public event EventHandler UpdatePickUpList;
        public event EventHandler UpdateText;
        public event EventHandler ChangeFormVisible;
        public event EventHandler ChangeHelpVisible;

        IParseResult _result;

        /// <summary>
        /// Wraps the engine in the default dictionary.
        /// </summary>
        public IntelisenceOperator(PythonEngine engine)
            :this(new IronPythonSimpleDictionary(engine))
        {
        }

        public IntelisenceOperator(IIntelisenceDictionary dictionary)
        {
            _dictionary = dictionary;
            _parser = new PyParser(_dictionary);
        }

        public string EditWord
        {
            get { return _result.GetWord(); }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
        }

        public string[] PickUpList
        {
            get { return _pickList; }
        }

        private string _help = "";
        public bool IsFormVisible
        {
            get { return _isFormVisible; }
            set { ChangeFormVisibleFromBoolean(value);
            }
        }

        /// <summary>
        /// Tracks which popup appeared most recently: showing the list clears it and showing help
        /// sets it.
        /// </summary>
        bool _isHelpTop = true;

        public bool IsHelpVisible
        {
            get { return _isHelpVisible; }
            set { ChangeHelpVisibleFromBoolean(value);
            }
        }
        public void ChangeCursorPos(int index)
        {
            _currentIndex = index;
            // Moving the caret alone hides the list but keeps the last parse result.
            ChangeFormVisibleFromBoolean(false);
        }

        public void ChangeText(string text, Keys key, int index)
        {
            _result = _parser.Parse(text, index);
            _currentIndex = index;

            if (_result.IsShowIntelisence())
            {
                ChangeFormVisibleFromBoolean(true);
            }
            else
            {
                ChangeFormVisibleFromBoolean(false);
            }

            // The pick list is fetched only while the list is visible, so a hidden list keeps its
            // previous names.
            if (_isFormVisible)
            {
                _pickList = _result.GetPickupList();
                OnUpdatePickUpList();
            }

        }

        public void EntrySelectItem(string selectedItem)
        {
            // Replace returns the new caret position. UpdateText fires before the list hides, so
            // its handlers read the updated Text and CurrentIndex.
            _currentIndex = _result.Replace(selectedItem);
            OnUpdateText();
            ChangeFormVisibleFromBoolean(false);
        }


        private void OnUpdatePickUpList()
        {
            if (UpdatePickUpList!=null)
            {
                UpdatePickUpList(this,new EventArgs());
            }
        }

        private void OnChangeFormVisible()
        {
            if (ChangeFormVisible != null)
            {
                ChangeFormVisible(this, new EventArgs());
            }
        }

        private void OnChangeHelpVisible()
        {
            if (ChangeHelpVisible != null)
            {
                ChangeHelpVisible(this, new EventArgs());
            }
        }

        private void OnUpdateText()
        {
            if (UpdateText != null)
            {
                UpdateText(this, new EventArgs());
            }
        }

        private void ChangeFormVisibleFromBoolean(bool isVisible)
        {
            // In this mode the list's visibility stays as it was; help visibility is not affected.
            if (_nonIntelisenceMode)
            {
                return;
            }
            if (_isFormVisible != isVisible)
            {
                if (isVisible)
                {
                    _isHelpTop = false;
                }
                _isFormVisible = isVisible;
                OnChangeFormVisible();
            }
        }

        private void ChangeHelpVisibleFromBoolean(bool isVisible)
        {
            if (_isHelpVisible != isVisible)
            {
                if (isVisible)
                {
                    _isHelpTop = true;
                }
                _isHelpVisible = isVisible;
                OnChangeHelpVisible();
            }
        }

        internal bool IsHelpTop
        {
            get { return _isHelpTop; }
        }

        public string Text
        {
            get
            {
                return _result.Text;
            }
        }

        public string HelpText
        {
            get
            {
                return _help;
            }
        }

        internal void StartHelp()
        {
            // Asks for help on the whole expression, including the word being typed.
            _help = _result.GetHelp();
            ChangeHelpVisibleFromBoolean(true);
        }

        internal void EndHelp()
        {
            _help = "";
            ChangeHelpVisibleFromBoolean(false);
        }

        internal void BeginNonIntelisenceMode()
        {
            _nonIntelisenceMode = true;
        }

        internal void EndNonIntelisenceMode()
        {
            _nonIntelisenceMode = false;
        }
    }
}

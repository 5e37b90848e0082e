/*
 * A TextBox that serves as an interactive Python console with completion. Each Enter appends the
 * line to a command buffer and asks the engine whether the input is complete; incomplete input
 * gets a "... " prompt, complete input is executed, and the echo, any error message and a ">>> "
 * prompt are written to the EventMemoryStream that also receives the engine's output. Every text
 * change is passed with the last key and caret to an IntelisenceOperator, whose events drive a
 * completion list window and two help windows shown and hidden through Opacity. Up and Down recall
 * earlier commands while the list is hidden.
 */
using System;
using System.Text;
using System.Windows.Forms;
using IronPython.Hosting;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;

namespace Editor
{
    /// <summary>
    /// インタプリタを表示するエディタコントロールです
    /// </summary>
    public class PythonTextBox : TextBox
    {
        /// <summary>
        /// Each control owns its own engine, so console commands and completion lookups share one
        /// scope.
        /// </summary>
        private IronPython.Hosting.PythonEngine _engine = new PythonEngine();

        private Intelisence _intelisence;
        private Help _helpBack;
        /// <summary>
        /// IsHelpTop decides which of the two help windows is shown; the other is hidden.
        /// </summary>
        private Help _helpFront;
        private IntelisenceOperator _ope;
        private CommandListHistory _history = new CommandListHistory();
        private CommandListHistoryIterator _iterator;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// True while the operator's text is copied in, so the TextChanged it fires is not fed back
        /// into the operator.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Set in KeyDown and read in TextChanged, which carries no key information.
        /// </summary>
        private Keys _lastKey;

        /// <summary>
        /// Characters that commit the selected completion; '(' also starts and ')' ends help
        /// display.
        /// </summary>
        private int[] _operatorList = new int[]{
            '(',
            ')',
            '[',
            ']',
            '{',
            '}',
            '@',
            ',',
            ':',
            '.',
            '`',
            '=',
            ';',
            '+',
            '-',
            '*',
            '/',
            '%',
            '&',
            '|',
            '^',
            '>',
            '<',
            '\'',
            '"',
            '#',
            '\\',
            '$',
            '?',
            ' ',
            '\t'
        };


        /// <summary>
        /// 新しいPythonTextBoxクラスのインスタンスを初期化します
        /// </summary>
        public PythonTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Receives echoed commands, prompts and error messages, and is also the engine's standard
        /// output while a command runs.
        /// </summary>
        private EventMemoryStream ms = new EventMemoryStream();

        /// <summary>
        /// PythonEngineの出力ストリーム
        /// </summary>
        public EventMemoryStream Stream
        {
            get
            {
                return ms;
            }
        }

        StringBuilder _commandLine = new StringBuilder();

        private bool isFirst = true;

        /// <summary>
        /// Runs on first focus rather than in the constructor, since SearchOwner needs the parent
        /// chain, which a newly constructed control does not have yet. Creates the operator over a
        /// reflection-backed dictionary, adds the assembly folder and its Lib subfolder to the
        /// engine path, and opens the three popup windows.
        /// </summary>
        private void Setup()
        {
            IronPythonDefaultDictionary dic = new IronPythonDefaultDictionary(_engine);
            _ope = new IntelisenceOperator(dic);
            _ope.ChangeFormVisible += new EventHandler(_ope_ChangeFormVisible);
            _ope.UpdatePickUpList += new EventHandler(_ope_UpdatePickUpList);
            _ope.UpdateText += new EventHandler(_ope_UpdateText);
            _ope.ChangeHelpVisible += new EventHandler(_ope_ChangeHelpVisible);

            _iterator = _history.GetEndIterator();

            // PythonEngineセットアップ
            string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
            _engine.AddToPath(System.IO.Path.GetDirectoryName(location));
            _engine.AddToPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(location), "Lib"));
            _engine.Sys.executable = location;
            _engine.Sys.prefix = System.IO.Path.GetDirectoryName(location);
          
            // ヘルプフォームセットアップ
            _helpBack = new Help();
            _helpBack.Owner = SearchOwner(this);
            // Each popup is shown once and then made transparent; later visibility changes only
            // set Opacity, which WinForms clamps to the 0 to 1 range, so 100 acts as fully opaque.
            _helpBack.Show();
            _helpBack.Opacity = 0;
 
            // 候補一覧フォームセットアップ
            _intelisence = new Intelisence();
            _intelisence.SetEngine(_engine);
            _intelisence.Owner = SearchOwner(this);
            _intelisence.Show();
            _intelisence.Opacity = 0;
            
            _helpFront = new Help();
            _helpFront.Owner = SearchOwner(this);
            _helpFront.Show();
            _helpFront.Opacity = 0;
        }

        /// <summary>
        /// Walks up Parent links to the nearest Form; returns null when the control is not inside a
        /// Form.
        /// </summary>
        private Form SearchOwner(Control cont)
        {
            if (cont is Form)
            {
                return cont as Form;
            }
            if(cont.Parent == null)
            {
                return null;
            }

            return SearchOwner(cont.Parent);
        }

        private void _ope_ChangeHelpVisible(object sender, EventArgs e)
        {
            if(_ope.IsHelpVisible)
            {
                HelpShow();
            }
            else
            {
                _helpBack.Opacity = 0;
                _helpFront.Opacity = 0;
            }
        }

        /// <summary>
        /// Shows the chosen help window at the text box's screen origin with the operator's current
        /// help text.
        /// </summary>
        private void HelpShow()
        {
            if(_ope.IsHelpTop)
            {
                _helpFront.Opacity = 100;
                _helpFront.SetText(_ope.HelpText);
                _helpFront.SetWindowPos(this.PointToScreen(new Point(0,0)));
                _helpBack.Opacity = 0;
        
            }
            else
            {
                _helpFront.Opacity = 0;
                _helpBack.Opacity = 100;
                _helpBack.SetText(_ope.HelpText);
                _helpBack.SetWindowPos(this.PointToScreen(new Point(0,0)));
                
            }
        }

        private void _ope_UpdateText(object sender, EventArgs e)
        {
            _isUpdating = true;
            this.Text = _ope.Text;
            // Places the caret at the operator's index with an empty selection.
            this.Select(_ope.CurrentIndex, 0);
            _isUpdating = false;
        }

        private void _ope_UpdatePickUpList(object sender, EventArgs e)
        {
            _intelisence.SetList(_ope.PickUpList);
        }

        private void _ope_ChangeFormVisible(object sender, EventArgs e)
        {
            // The list window is repositioned before every show or hide, so it follows the text
            // box if it moved.
            _intelisence.UpdatePosition(this.PointToScreen(new Point(0,0)));
            if (_ope.IsFormVisible)
            {
                _intelisence.Opacity = 100;
                // A visible help window is placed again together with the list.
                if (_ope.IsHelpVisible)
                {
                    HelpShow();
                }
            }
            else
            {
                _intelisence.Opacity = 0;
            }
        }

        private void UserInput()
        {
            if (_isUpdating)
            {
                return;
            }

            // Passes the full text, the last key and the caret, then tells the list window which
            // word is being edited.
            _ope.ChangeText(this.Text, _lastKey, this.SelectionStart);
            _intelisence.SetEditClass(_ope.EditWord);
        }

        /// <summary>
        /// 文字列をストリームに送ります
        /// </summary>
        /// <param name="text"></param>
        private void AppendResult(string text)
        {
            // The writer is flushed but not disposed, since disposing a StreamWriter also closes
            // the underlying stream.
            StreamWriter sw = new StreamWriter(ms, System.Text.Encoding.Default);
            sw.Write(text);
            sw.Flush();
        }

        private void PythonTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '\r':
                    string commandText = this.Text;
                    // Every Enter is recorded, including empty lines and continuation lines.
                    _history.Add(commandText);
                    _iterator = _history.GetEndIterator();
                
                    // Lines build up in _commandLine so a multi-line block runs as one unit once it
                    // is complete.
                    _commandLine.Append(commandText + "\n");

                    bool isValid;

                    try
                    {
                        // The second argument is false only for an empty line.
                        isValid = _engine.ParseInteractiveInput(_commandLine.ToString(), commandText.Length != 0);
                    }
                    catch
                    {
                        // A parse exception counts as complete input, so it goes on to execution,
                        // which reports the error.
                        isValid = true;
                    }

                    // Incomplete input keeps the buffer, echoes the line with a "... "
                    // continuation prompt and clears the box for the next line.
                    if (!isValid)
                    {
                        AppendResult(commandText + "\r\n... ");
                        this.Text = "";
                        break;
                    }
                    else
                    {
                        string errorMessage = "";
                        AppendResult(commandText + "\r\n");

                        try
                        {
                            ms.Position = 0;
                            // The engine's output goes into ms while the buffered command runs.
                            _engine.SetStandardOutput(ms);

                            _engine.ExecuteToConsole(_commandLine.ToString());
                        }
                        catch (Exception ex)
                        {
                            if (errorMessage == "")
                            {
                                errorMessage = ex.Message;
                            }
                        }
                        // errorMessage holds the exception message, or stays "" when the run
                        // succeeded.
                        AppendResult(errorMessage + "\r\n");

                        
                        // The buffer is cleared whether the run succeeded or failed.
                        _commandLine.Length = 0;
                        this.Text = "";

                        AppendResult(">>> ");

                        // Marks Enter as handled so the TextBox does not process the carriage
                        // return itself.
                        e.Handled = true;
                    }

                    break;
                case '\x001b': //esc
                    // Each Escape closes one thing: the help window first, then the list on a
                    // later press.
                    if (_ope.IsHelpVisible)
                    {
                        _ope.IsHelpVisible = false;
                    }
                    else if (_ope.IsFormVisible)
                    {
                        _ope.IsFormVisible = false;
                    }
                    break;

                default:
                    if(Array.IndexOf(_operatorList,e.KeyChar)>=0)
                    {
                        if(e.KeyChar=='(')
                        {
                            _ope.StartHelp();
                        }
                        if(e.KeyChar == ')')
                        {
                            _ope.EndHelp();
                        }
                        // Opacity 0 means the list is hidden, and the operator character is then
                        // typed without committing anything.
                        if (_intelisence.Opacity == 0)
                        {
                            break;
                        }
                        string str = _intelisence.GetSelectedString();
                        // An empty selection commits nothing.
                        if (str != "")
                        {
                            _ope.EntrySelectItem(str);
                        }
                       
                    }
                    break;

            }
        }

        private void PythonTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            _lastKey = e.KeyCode;
            // While the list is visible, PageUp and PageDown move its selection by 10 and Up and
            // Down by 1; only Up and Down are marked handled, so the caret stays put for them.
            if(_ope.IsFormVisible)
            {
                if(_lastKey == Keys.PageDown)
                {
                    _intelisence.ScrollTo(10);
                }
                else if(_lastKey == Keys.PageUp)
                {
                    _intelisence.ScrollTo(-10);
                }
                else if (_lastKey == Keys.Down)
                {
                    _intelisence.ScrollTo(1);
                    e.Handled = true;
                }
                else if (_lastKey == Keys.Up)
                {
                    _intelisence.ScrollTo(-1);
                    e.Handled = true;
                }
                else if (_lastKey == Keys.Left || _lastKey == Keys.Right)
                {
                    // Left and Right report the caret position to the operator.
                    _ope.ChangeCursorPos(this.SelectionStart);
                }
            }
            else
            {
                // With the list hidden, Up and Down show the iterator's current command, then move
                // the iterator; the text assignment fires TextChanged and so reaches the operator
                // between the Begin and End calls.
                if (_lastKey == Keys.Up)
                {
                    _ope.BeginNonIntelisenceMode();
                    this.Text = _iterator.GetValue();
                    this.SelectionStart = 0;
                    this.SelectionLength = this.Text.Length;
                    _ope.EndNonIntelisenceMode();

                    _iterator.Decrement();
                    e.Handled = true;
                }
                else if (_lastKey == Keys.Down)
                {
                    _ope.BeginNonIntelisenceMode();
                    this.Text = _iterator.GetValue();
                    this.SelectAll();
                    _ope.EndNonIntelisenceMode();

                    _iterator.Increment();
                    e.Handled = true;
                }
            }
        }

        private void PythonTextBox_TextChanged(object sender, EventArgs e)
        {
            UserInput();
        }

        private void PythonTextBox_ParentChanged(object sender, EventArgs e)
        {
        }

        private void PythonTextBox_Enter(object sender, EventArgs e)
        {
            // isFirst makes Setup run exactly once, on the first Enter event.
            if (isFirst)
            {
                Setup();
                isFirst = false;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
// 
// PythonTextBox
// 
this.TabStop = false;
this.TextChanged += new System.EventHandler(this.PythonTextBox_TextChanged);
this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PythonTextBox_KeyDown);
this.ParentChanged += new System.EventHandler(this.PythonTextBox_ParentChanged);
this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PythonTextBox_KeyPress);
this.Enter += new System.EventHandler(this.PythonTextBox_Enter);
this.ResumeLayout(false);

        }
    }
}

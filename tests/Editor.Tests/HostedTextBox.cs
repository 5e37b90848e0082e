using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Editor.Tests
{
    /// <summary>
    /// A PythonTextBox on the start's form, focused as the start focuses it, that takes keys
    /// through its own key events.
    /// </summary>
    class HostedTextBox : PythonTextBox
    {
        readonly TextBox _output = new TextBox();
        readonly Form _form;

        internal HostedTextBox()
        {
            _form = Program.Open(this, _output);
            _form.Show();
            OnEnter(EventArgs.Empty);
        }

        /// <summary>
        /// What the output box shows.
        /// </summary>
        internal string Output
        {
            get { return _output.Text; }
        }

        /// <summary>
        /// The operator that the box drives the popups through.
        /// </summary>
        internal IntelisenceOperator Operator
        {
            get { return (IntelisenceOperator)typeof(PythonTextBox).GetField("_ope", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
        }

        /// <summary>
        /// The completion list and the help popups, which the box owns through the form.
        /// </summary>
        internal ListBox List
        {
            get { return _form.OwnedForms.OfType<Intelisence>().Single().Controls.OfType<ListBox>().Single(); }
        }

        internal Help[] Helps
        {
            get { return _form.OwnedForms.OfType<Help>().ToArray(); }
        }

        /// <summary>
        /// Types each character as a key: KeyDown, KeyPress, then the character goes into the
        /// text unless it was handled or is a control key ('\r' is Enter, '\x1b' Esc).
        /// </summary>
        internal void Type(string keys)
        {
            foreach (char key in keys)
            {
                OnKeyDown(new KeyEventArgs(key == '\r' ? Keys.Return : Keys.None));
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                OnKeyPress(e);
                if (!e.Handled && !char.IsControl(key))
                {
                    SelectedText = key.ToString();
                }
            }
        }

        internal void Press(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _form.Dispose();
            }
        }
    }
}

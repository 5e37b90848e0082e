/*
 * A borderless popup list of completion names. Names come from a Python engine, by evaluating
 * dir() and pulling the quoted identifiers out of the printed result, or directly from SetList.
 * SetEditText and SetEditClass select the first listed name that sorts at or after the typed word.
 * They mark a complete match when that name starts with the word, and GetSelectedString returns a
 * name only then. SetEngine must be called before SetEditText, because UpdateList uses the engine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IronPython.Hosting;
using System.Text.RegularExpressions;

namespace Editor
{
    public partial class Intelisence : Form
    {
		PythonEngine _engine;

        /// <summary>
        /// Captures each quoted identifier in a printed dir() list, such as 'path'.
        /// </summary>
        Regex _regex = new Regex("'([a-zA-Z0-9_]+)'");
        Regex _regexParentClass = new Regex("([a-zA-Z0-9_\\.]*[a-zA-Z0-9_])");

        /// <summary>
        /// Set only while the selected item starts with the typed word; GetSelectedString depends
        /// on it.
        /// </summary>
        bool _isCompleteMatch = false;
        bool _isAutoSelect = true;

        public Intelisence()
        {
            InitializeComponent();
        }

        public void SetEditText(string edit)
        {
            UpdateList(edit);
            _isCompleteMatch = false;
            // Only the part after the last dot is matched against the list; for example, "os.pa"
            // matches "pa".
            string[] s = edit.Split(new char[] { '.' });

            string editClass = "";
            if (s.Length >= 1)
            {
                editClass = s[s.Length - 1];
            }
            else
            {
                editClass = edit;
            }

            // listBox1 is sorted, so the first item that is not less than the word marks where the
            // word would sit.
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                if (editClass.CompareTo((string)listBox1.Items[i]) <= 0)
                {
                    i = SkipOtherCase(editClass, i);
                    listBox1.SelectedIndex = i;
                    // If the nearest name doesn't start with the word, it stays selected but no
                    // complete match is recorded.
                    if (!((string)listBox1.Items[i]).StartsWith(editClass))
                        break;
                    _isCompleteMatch = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Always lists the global names first, then those of dir(edit), or of dir() on the text
        /// before the last dot of a dotted edit. If that cannot be evaluated, only the globals
        /// remain.
        /// </summary>
        private void UpdateList(string edit)
        {
            listBox1.Items.Clear();
            object result = _engine.Evaluate("dir()");

            string s = result.ToString();
            MatchCollection m = _regex.Matches(s);
            AddList(m);

            try
            {
            int dot = edit.LastIndexOf('.');
            // For example, "os.pa" evaluates dir(os), while "os" evaluates dir(os) as well.
            result = _engine.Evaluate(string.Format("dir({0})", dot < 0 ? edit : edit.Substring(0, dot)));
            }
            catch
            {
                return;
            }
            s = result.ToString();
            m = _regex.Matches(s);
            AddList(m);
        }

        private void AddList(MatchCollection matches)
        {

            foreach (Match m in matches)
            {
                listBox1.Items.Add(m.Groups[1].Value);
            }

        }

        public void SetList(string[] list)
        {
            // BeginUpdate and EndUpdate stop the list from redrawing while its items are replaced.
            listBox1.BeginUpdate();
            listBox1.Items.Clear();
            foreach (string s in list)
            {
                listBox1.Items.Add(s);
            }
            listBox1.EndUpdate();
        }

		private void Intelisence_Load(object o,EventArgs e)
		{
		}

		internal void SetEngine(PythonEngine engine)
		{
			_engine=engine;
		}

        private void Intelisence_VisibleChanged(object sender, EventArgs e)
        {
            
        }

        internal void UpdatePosition(Point point)
        {
            Point p=Win32.GetCaretPosition();
            // Places the list 20 pixels below the given point, with X shifted by the caret
            // position.
            Location = new Point(point.X+p.X, point.Y+ 20);
        }

        internal string GetSelectedString()
        {
            if (_isCompleteMatch)
            {
                if (listBox1.SelectedItem != null)
                    return listBox1.SelectedItem.ToString();
            }

            return "";
        }

        internal void SetEditClass(string editClass)
        {
            _isCompleteMatch = false;
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                if (editClass.CompareTo((string)listBox1.Items[i]) <= 0)
                {
                    i = SkipOtherCase(editClass, i);
                    listBox1.SelectedIndex = i;
                    // Scrolls so the selection shows with up to five items above it.
                    listBox1.TopIndex = 
                        i >= 5
                        ? i - 5
                        : 0;
                    _isAutoSelect = true;
                    if (!((string)listBox1.Items[i]).StartsWith(editClass))
                        break;
                    _isCompleteMatch = true;
                    return;
                }
            }
        }

        /// <summary>
        /// The sorted list puts a name that starts with the typed text in another case (sys for Sy)
        /// before the names that start with the text itself (System). Returns the first of those
        /// that follows such names, or index when there is none.
        /// </summary>
        private int SkipOtherCase(string editClass, int index)
        {
            // The loop ends at the first name that doesn't start with the word when case is
            // ignored.
            for (int i = index; i < listBox1.Items.Count && ((string)listBox1.Items[i]).StartsWith(editClass, StringComparison.OrdinalIgnoreCase); i++)
            {
                if (((string)listBox1.Items[i]).StartsWith(editClass))
                {
                    return i;
                }
            }
            return index;
        }

        public void ScrollTo(int n)
        {
            // Any scroll request clears automatic selection, even one that ends up moving nothing.
            _isAutoSelect = false;
            if (!Visible)
            {
                return;
            }
            if (listBox1.SelectedIndex < 0)
            {
                return;
            }
            // Keeps the selection at or above 0; for example, index 2 with n = -5 becomes n = -2.
            if (listBox1.SelectedIndex + n < 0)
            {
                n = -listBox1.SelectedIndex;
            }

            // Keeps the selection within the list; for example, with 10 items, index 8 and n = 5,
            // n becomes 1 and the selection lands on 9.
            if (listBox1.SelectedIndex + n + 1 > listBox1.Items.Count)
            {
                n = listBox1.Items.Count - listBox1.SelectedIndex - 1;
            }

            listBox1.SelectedIndex += n;

        }
    }
}

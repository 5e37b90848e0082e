/*
 * Drives completion and help two ways: through a HostedTextBox that types keys into the prompt and
 * reads the list and help popups off its form, and through Intelisence and IntelisenceOperator
 * built directly on a PythonEngine. Names are defined by running statements in the engine's one
 * scope, and completion then reads them back from that scope. The tests check when the list opens
 * and closes, how it moves, what committing does, and that the list and help close in that order
 * on Esc.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IronPython.Hosting;
using Xunit;

namespace Editor.Tests
{
    public class CompletionTests
    {
        /// <summary>
        /// Each '\r' is Enter, so the three statements run one at a time and leave a string s, the
        /// System namespace and the sys module in the scope that completion reads.
        /// </summary>
        static HostedTextBox Prompt()
        {
            HostedTextBox box = new HostedTextBox();
            box.Type("s = 'abc'\rimport System\rimport sys\r");
            return box;
        }

        [Fact]
        public void ListShowsTheMembersMovesAndCommitsOnAnOperator()
        {
            using (HostedTextBox box = Prompt())
            {
                // Typing a dot after a known name opens the list, and the partial word "Sub"
                // selects its first match among the string's members.
                box.Type("s.Sub");
                Assert.True(box.Operator.IsFormVisible);
                Assert.Equal("Substring", box.List.SelectedItem);
                Assert.Contains("ToUpper", box.List.Items.Cast<string>());

                int at = box.List.SelectedIndex;
                box.Press(Keys.Down);
                Assert.Equal(at + 1, box.List.SelectedIndex);
                box.Press(Keys.Up);
                Assert.Equal(at, box.List.SelectedIndex);
                box.Press(Keys.PageDown);
                // PageDown moves ten rows but stops at the last item; for example, from index 3 in
                // a 40-item list it lands on 13.
                Assert.Equal(Math.Min(at + 10, box.List.Items.Count - 1), box.List.SelectedIndex);
                box.Press(Keys.PageUp);
                // Four PageUps from anywhere within 40 rows must reach index 0, so PageUp stops at
                // the top rather than wrapping.
                box.Press(Keys.PageUp);
                box.Press(Keys.PageUp);
                box.Press(Keys.PageUp);
                Assert.Equal(0, box.List.SelectedIndex);

                box.Text = "";
                // The dot commits the selected "System" in place of "Sy", so the caret ends after
                // the dot at 7, which is "System.".Length.
                box.Type("Sy.");
                Assert.Equal("System.", box.Text);
                Assert.Equal(7, box.SelectionStart);
                Assert.Contains("String", box.List.Items.Cast<string>());

                box.Type("\x1b");
                Assert.False(box.Operator.IsFormVisible);

                box.Text = "";
                // No list opens after an operator and a space, or after a dot inside an open
                // string literal.
                box.Type("t = ");
                Assert.False(box.Operator.IsFormVisible);
                box.Type("'a.");
                Assert.False(box.Operator.IsFormVisible);
            }
        }

        [Fact]
        public void HelpShowsOnAnOpeningParenthesisAndEscHidesItBeforeTheList()
        {
            using (HostedTextBox box = Prompt())
            {
                // An opening parenthesis after a method shows one help line per overload.
                box.Type("s.Substring(");
                Assert.True(box.Operator.IsHelpVisible);
                Assert.Contains("String Substring(Int32 startIndex)", box.Operator.HelpText);
                Assert.Contains("String Substring(Int32 startIndex, Int32 length)", box.Operator.HelpText);
                Assert.Contains(box.Helps, help => help.Opacity > 0);

                // Closing the call hides the help by fading every Help form to opacity 0, and the
                // forms remain owned by the form.
                box.Type("1)");
                Assert.False(box.Operator.IsHelpVisible);
                Assert.All(box.Helps, help => Assert.Equal(0, help.Opacity));

                box.Text = "";
                // With "len(" help open, typing "s." also opens the list. The first Esc hides only
                // the help and the second hides the list.
                box.Type("len(s.");
                Assert.Contains("len(", box.Operator.HelpText);
                Assert.True(box.Operator.IsHelpVisible && box.Operator.IsFormVisible);
                box.Type("\x1b");
                Assert.False(box.Operator.IsHelpVisible);
                Assert.True(box.Operator.IsFormVisible);
                box.Type("\x1b");
                Assert.False(box.Operator.IsFormVisible);
            }
        }

        [Fact]
        public void SetEditTextListsTheGlobalsAndTheMembersOfTheText()
        {
            PythonEngine engine = new PythonEngine();
            engine.Execute("s = 'abc'\nimport sys");
            // Intelisence takes the engine directly and lists, for the text "sys", both the
            // globals (s) and the module's members (path), with "sys" itself selected.
            using (Intelisence list = new Intelisence())
            {
                list.SetEngine(engine);
                list.SetEditText("sys");

                string[] items = list.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
                Assert.Contains("s", items);
                Assert.Contains("path", items);
                Assert.Equal("sys", list.GetSelectedString());

                list.SetEditText("sys.pa");
                Assert.Contains("path", list.Controls.OfType<ListBox>().Single().Items.Cast<string>());
            }
        }

        [Fact]
        public void OperatorMadeWithAnEngineListsDirAndGivesHelp()
        {
            PythonEngine engine = new PythonEngine();
            engine.Execute("s = 'abc'");
            IntelisenceOperator ope = new IntelisenceOperator(engine);

            // Built on an engine rather than a dictionary, and without import clr, the operator
            // lists Python's dir names such as upper and __len__.
            ope.ChangeText("s.", Keys.None, 2);
            Assert.Contains("upper", ope.PickUpList);
            Assert.Contains("__len__", ope.PickUpList);

            // Help on a known name and on an unknown one both run before the print, which must
            // still reach the stream set before help ran.
            MemoryStream output = new MemoryStream();
            engine.SetStandardOutput(output);
            ope.ChangeText("s.upper", Keys.None, 7);
            ope.StartHelp();
            Assert.Contains("upper(self: str) -> str", ope.HelpText);
            ope.ChangeText("nothing", Keys.None, 7);
            ope.StartHelp();
            engine.Execute("print('after help')");
            Assert.Contains("after help", System.Text.Encoding.Default.GetString(output.ToArray()));
        }
    }
}

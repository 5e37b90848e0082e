/*
 * Tests IntelisenceOperator with no controls attached. ChangeText(text, key, caret) feeds it the
 * current line, and ChangeFormVisible and UpdateText report its decisions. xUnit makes a fresh
 * operator, over a new dictionary and engine, for each test.
 */
using System.Windows.Forms;
using IronPython.Hosting;
using Xunit;

namespace Editor.Tests
{
    public class OperatorTests
    {
        readonly IntelisenceOperator _ope = new IntelisenceOperator(new IronPythonDefaultDictionary(new PythonEngine()));

        [Fact]
        public void ListFollowsTheTextExceptInNonCompletionMode()
        {
            // ChangeFormVisible fires only when visibility changes, so two texts that both open
            // the list count once.
            int changes = 0;
            _ope.ChangeFormVisible += delegate { changes++; };
            _ope.ChangeText("x", Keys.None, 1);
            _ope.ChangeText("xy", Keys.None, 2);
            Assert.True(_ope.IsFormVisible);
            Assert.Equal(1, changes);

            // Non-completion mode freezes visibility: empty text leaves the list open. After the
            // mode ends, the same text closes the list and fires the second change.
            _ope.BeginNonIntelisenceMode();
            _ope.ChangeText("", Keys.None, 0);
            Assert.True(_ope.IsFormVisible);
            _ope.EndNonIntelisenceMode();
            _ope.ChangeText("", Keys.None, 0);
            Assert.False(_ope.IsFormVisible);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void HelpShowsOnTopInAnyModeUntilTheListOpens()
        {
            // Help started in non-completion mode shows on top; once "len(x" opens the list, the
            // help stays visible but is no longer on top.
            _ope.ChangeText("len", Keys.None, 3);
            _ope.BeginNonIntelisenceMode();
            _ope.StartHelp();
            Assert.True(_ope.IsHelpVisible);
            Assert.True(_ope.IsHelpTop);
            _ope.EndNonIntelisenceMode();

            _ope.ChangeText("", Keys.None, 0);
            _ope.ChangeText("len(x", Keys.None, 5);
            Assert.True(_ope.IsHelpVisible);
            Assert.False(_ope.IsHelpTop);

            _ope.EndHelp();
            Assert.False(_ope.IsHelpVisible);
            Assert.Equal("", _ope.HelpText);
        }

        [Fact]
        public void CommittingUpdatesTheTextBeforeTheListCloses()
        {
            _ope.ChangeText("pri", Keys.None, 3);
            bool visibleOnUpdate = false;
            _ope.UpdateText += delegate { visibleOnUpdate = _ope.IsFormVisible; };

            // Committing "print" over "pri" raises UpdateText while the list is still visible,
            // then closes the list, leaving the caret at 5, which is "print".Length.
            _ope.EntrySelectItem("print");

            Assert.True(visibleOnUpdate);
            Assert.False(_ope.IsFormVisible);
            Assert.Equal("print", _ope.Text);
            Assert.Equal(5, _ope.CurrentIndex);
        }
    }
}

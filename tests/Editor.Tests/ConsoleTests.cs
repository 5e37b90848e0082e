/*
 * Exercises the console end to end: HostedTextBox types keys into the prompt, and the output box
 * collects what the engine writes, read back as Output. The tests cover printed expression values,
 * blocks continued under "... " until an empty line, a lone empty line, the first import clr,
 * error messages and Up-arrow recall. The last test drives CommandListHistory directly.
 */
using System.Windows.Forms;
using Xunit;

namespace Editor.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void RunsEachLineAndPrintsTheValueOfAnExpression()
        {
            using (HostedTextBox box = new HostedTextBox())
            {
                // "x + 2" is a bare expression, so interactive mode prints 42, and the output ends
                // with the next ">>> " prompt.
                box.Type("x = 40\rx + 2\r");

                Assert.Contains("42", box.Output);
                Assert.EndsWith(">>> ", box.Output);
            }
        }

        [Fact]
        public void RunsABlockOnceAnEmptyLineClosesIt()
        {
            using (HostedTextBox box = new HostedTextBox())
            {
                // An unfinished block does not run yet; it gets the "... " continuation prompt.
                box.Type("for k in range(3):\r");
                Assert.EndsWith("... ", box.Output);

                // The second '\r' is the empty line that closes and runs the block. The '\r'
                // characters are stripped so the check holds whether lines end in "\n" or "\r\n".
                box.Type("    print(k)\r\r");

                Assert.Contains("0\n1\n2\n", box.Output.Replace("\r", ""));
                Assert.EndsWith(">>> ", box.Output);
            }
        }

        [Fact]
        public void AnEmptyLineGivesOnlyANewPrompt()
        {
            using (HostedTextBox box = new HostedTextBox())
            {
                // ExecuteToConsole skips empty code, so a blank line adds only a new prompt.
                box.Type("\r");

                Assert.Equal(">>> ", box.Output.TrimStart());
            }
        }

        [Fact]
        public void ImportClrShowsDotNetMembersOfAStringTheFirstTime()
        {
            using (HostedTextBox box = new HostedTextBox())
            {
                // Before import clr, str has no .NET Substring. The first import clr at the prompt
                // must take effect, which the PythonEngine constructor makes possible by using up
                // the engine's first import in a throwaway scope.
                box.Type("'abc'.Substring(1)\r");
                Assert.Contains("'str' object has no attribute 'Substring'", box.Output);

                box.Type("import clr\r'abc'.Substring(1)\r");
                Assert.Contains("'bc'", box.Output);
            }
        }

        [Fact]
        public void ReportsAnErrorByItsMessage()
        {
            using (HostedTextBox box = new HostedTextBox())
            {
                // An undefined name reports Python's message and then returns to the prompt.
                box.Type("foo\r");

                Assert.Contains("name 'foo' is not defined", box.Output);
                Assert.EndsWith(">>> ", box.Output);
            }
        }

        [Fact]
        public void UpRecallsTheCommandsNewestFirst()
        {
            using (HostedTextBox box = new HostedTextBox())
            {
                box.Type("j = 1\rk = 2\r");

                box.Press(Keys.Up);
                Assert.Equal("k = 2", box.Text);
                box.Press(Keys.Up);
                Assert.Equal("j = 1", box.Text);
            }
        }

        [Fact]
        public void HistoryIteratorStopsAtBothEnds()
        {
            CommandListHistory history = new CommandListHistory();
            // On an empty history, moving either way from the end yields "" rather than throwing.
            CommandListHistoryIterator empty = history.GetEndIterator();
            empty.Increment();
            Assert.Equal("", empty.GetValue());
            empty.Decrement();
            Assert.Equal("", empty.GetValue());

            history.Add("old");
            history.Add("new");
            CommandListHistoryIterator iterator = history.GetEndIterator();
            // Increment from the end reaches the newest entry. The second Decrement stays on
            // "old", so the iterator stops at the oldest end.
            iterator.Increment();
            Assert.Equal("new", iterator.GetValue());
            iterator.Decrement();
            iterator.Decrement();
            Assert.Equal("old", iterator.GetValue());
        }
    }
}

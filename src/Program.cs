using System;
using System.IO;
using System.Windows.Forms;

namespace Editor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(Open(new PythonTextBox(), new TextBox()));
        }

        /// <summary>
        /// Lays out the console: the output box with the input under it. The output box reads and
        /// empties the input's stream after each write.
        /// </summary>
        internal static Form Open(PythonTextBox input, TextBox output)
        {
            Form form = new Form() { Text = "Editor" };
            output.Multiline = true;
            output.ReadOnly = true;
            output.ScrollBars = ScrollBars.Vertical;
            output.Dock = DockStyle.Fill;
            input.Dock = DockStyle.Bottom;
            input.Stream.Wrote += delegate
            {
                input.Stream.Position = 0;
                output.AppendText(new StreamReader(input.Stream).ReadToEnd());
                input.Stream.SetLength(0);
            };
            form.Controls.Add(output);
            form.Controls.Add(input);
            form.ActiveControl = input;
            return form;
        }
    }
}

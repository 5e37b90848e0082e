/*
 * Holds an indexed segment such as a[0] as raw text. Length follows Text, and Parse never sets
 * Name.
 */
using IronPython.Hosting;

namespace Editor.DefaultParser
{
    class ClassArray : ILexical
    {
        internal static ClassArray Parse(string text)
        {
            return new ClassArray() { Text=text};
        }

        public int Length
        {
            get { return Text.Length; }
        }

        public string Name
        {
            get;
            set;
        }
        public string Text
        {
            get;
            set;
        }
    }
}

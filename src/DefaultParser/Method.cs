/*
 * Holds a call segment such as f(x) as raw text. Length follows Text, and Parse leaves Name unset.
 */
using IronPython.Hosting;

namespace Editor.DefaultParser
{
    public  class Method:ILexical
    {
        internal static Method Parse(string text)
        {
            return new Method() { Text=text};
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

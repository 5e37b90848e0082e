/*
 * Wraps a plain name segment of a dotted expression, such as os in os.path; its text and its
 * length both come from the name it was parsed from.
 */
using IronPython.Hosting;

namespace Editor.DefaultParser
{
    public class Class:ILexical
    {
        internal static Class Parse(string text)
        {
            return new Class() { Name = text };
        }

        public int Length
        {
            get { return Name.Length; }
        }

        public string Name
        {
            get;
            set;
        }
        public string Text
        {
            get {return Name; }
        }
    }
}

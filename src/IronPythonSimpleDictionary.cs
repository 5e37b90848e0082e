/*
 * Answers completion and help requests purely through the hosted Python engine, with no
 * reflection. Both public methods join the tokens with dots; GetChild evaluates dir() on that text
 * and extracts quoted identifiers, and GetHelp runs help() with standard output sent to a
 * MemoryStream and tidies the captured text. An empty token list means the current scope, and only
 * then are keywords added to the completions. Engine errors turn into an empty array or empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using IronPython.Hosting;
using System.Diagnostics;
using System.IO;

namespace Editor
{
    class IronPythonSimpleDictionary : IIntelisenceDictionary
    {
        private readonly PythonEngine _engine;
        /// <summary>
        /// One compiled pattern reused by every GetChild call; it keeps only ASCII identifier names
        /// inside single quotes.
        /// </summary>
        private readonly Regex _regex = new Regex("'([a-zA-Z0-9_]+)'");
        public IronPythonSimpleDictionary(PythonEngine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Example: {"os", "path"} evaluates "dir(os.path)"; {} evaluates "dir()" and returns the
        /// scope's names merged with the keywords, sorted.
        /// </summary>
        public string[] GetChild(string[] clslist)
        {
            StringBuilder sb = new StringBuilder();
            if (clslist.Length != 0)
            {
                sb.Append(clslist[0]);
            }
            for (int i = 1; i < clslist.Length; i++)
            {
                sb.Append(".");
                sb.Append(clslist[i]);
            }
            string cls = sb.ToString();
            Trace.WriteLine("GetChild:" + cls);

            object dir;

            try
            {
                // The joined text is evaluated as Python code, so a token holding a call runs that
                // call.
                dir = _engine.Evaluate(String.Format("dir({0})", cls));
            }
            catch
            {
                return new string[0];
            }
            

            string text = dir.ToString();

            MatchCollection m = _regex.Matches(text);
            return CreateArray(m, cls == "");
        }

        /// <summary>
        /// Python keywords plus "help", added only to top-level completions.
        /// </summary>
        private readonly string[] _reserveWords = new string[]{
                                                         "and",
                                                         "del"   ,
                                                        "for"     ,
                                                        "is"      ,
                                                        "raise"   ,
                                                        "assert"  ,
                                                        "elif"    ,
                                                        "from"    ,
                                                        "lambda"  ,
                                                        "return"  ,
                                                        "break"   ,
                                                        "else"    ,
                                                        "global"  ,
                                                        "not"     ,
                                                        "try"     ,
                                                        "class"   ,
                                                        "except"  ,
                                                        "if"      ,
                                                        "or"      ,
                                                        "while"   ,
                                                        "continue",
                                                        "exec"    ,
                                                        "import"  ,
                                                        "pass"    ,
                                                        "yield"   ,
                                                        "def"     ,
                                                        "finally" ,
                                                        "in"      ,
                                                        "print",
                                                        "help"   };

        /// <summary>
        /// Keeps dir() order unless keywords are added, in which case the merged list is sorted; a
        /// name in both lists appears twice.
        /// </summary>
        private string[] CreateArray(MatchCollection matches, bool isAddReservedWords)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < matches.Count; i++)
            {

                list.Add(matches[i].Groups[1].Value);
            }
            if (!isAddReservedWords)
            {
                return list.ToArray();
            }

            for (int i = 0; i < _reserveWords.Length; i++)
            {
                list.Add(_reserveWords[i]);
            }

            list.Sort();
            return list.ToArray();
        }

        /// <summary>
        /// Example: {"str", "split"} runs "help(str.split)".
        /// </summary>
        public string GetHelp(string[] clslist)
        {
            StringBuilder sb = new StringBuilder();
            if (clslist.Length != 0)
            {
                sb.Append(clslist[0]);
            }
            for (int i = 1; i < clslist.Length; i++)
            {
                sb.Append(".");
                sb.Append(clslist[i]);
            }
            string cls = sb.ToString();
            Trace.WriteLine("GetChild:" + cls);
            
            MemoryStream stream = new MemoryStream();

            // Set so the StreamReader below can decode with the same Encoding.Default.
            _engine.Sys.DefaultEncoding = System.Text.Encoding.Default;
            // The previous stdout is saved so the finally block can restore it whether help()
            // succeeds or throws.
            object stdout = _engine.Sys.stdout;
            _engine.SetStandardOutput(stream);

            try
            {
                _engine.Execute(String.Format("help({0})", cls));
            }
            catch
            {
                return "";
            }
            finally
            {
                _engine.Sys.stdout = stdout;
            }
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream, Encoding.Default,false);
            string str = sr.ReadToEnd();
            
            // Removes the " | " gutter help() draws and turns four-space indents into one space.
            str = str.Replace(" | ", "");
            str = str.Replace("    ", " ");

            // Without Multiline only the first "Help on ..." line is removed, and only if it ends
            // in "\r\n".
            Regex reg = new Regex(@"^Help on.+\r\n");
            str = reg.Replace(str, "");

            // Removes every empty or space-only line.
            reg = new Regex(@"^ *\r?\r\n", RegexOptions.Multiline);
            str = reg.Replace(str, "");

            return str;
        }
    }
}

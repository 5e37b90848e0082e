/*
 * Supplies completion names and help text for a dotted Python expression by combining the hosted
 * IronPython engine with .NET reflection. Callers pass the expression already split at dots.
 * GetReturnType evaluates longer and longer prefixes in the engine until one yields a .NET type or
 * instance, then follows the remaining tokens through method return types and property types. When
 * a .NET type is reached, GetChild and GetHelp list its public members by reflection. When none is
 * reached, they run Python's dir() or help() on the joined text, and a failed engine evaluation
 * gives an empty result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO;
using IronPython.Hosting;
using IronPython.Compiler;

namespace Editor
{
    class IronPythonDefaultDictionary : IIntelisenceDictionary
    {
        /// <summary>
        /// The engine passed in by the owner; every Evaluate and Execute here runs in its scope, so
        /// names the user has defined there can be completed.
        /// </summary>
        private PythonEngine _engine;

        internal IronPythonDefaultDictionary(PythonEngine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Python keywords plus "help", merged in only for a top-level lookup, where the expression
        /// text is empty.
        /// </summary>
        private readonly string[] _reserveWords = new string[]{
            "and",
            "del",
            "for",
            "is",
            "raise",
            "assert",
            "elif",
            "from",
            "lambda",
            "return",
            "break",
            "else",
            "global",
            "not",
            "try",
            "class",
            "except",
            "if",
            "or",
            "while",
            "continue",
            "exec",
            "import",
            "pass",
            "yield",
            "def",
            "finally",
            "in",
            "print",
            "help" };

        /// <summary>
        /// Example: if "s" evaluates to a .NET string, {"s"} resolves to String as an instance, and
        /// the result holds its public instance method, property and event names, each name once,
        /// so overloads collapse into one entry. Accessor methods such as get_Length are public
        /// methods too and appear beside the property names. The order is methods, then properties,
        /// then events, unsorted.
        /// </summary>
        public string[] GetChild(string[] tokenList)
        {
            Type dotNetType;
            bool isInstance;

            // An empty token array skips the loop in GetReturnType and comes back true with no
            // type, which leads to a dir() of the current scope below.
            bool r = GetReturnType(tokenList, out dotNetType, out isInstance);
            if(!r)
            {
                return new string[0];
            }

            // No .NET type was reached, because every prefix was a Python module or there were no
            // tokens, so the whole dotted text goes to dir().
            if (dotNetType == null)
            {
                return GetPythonDir(CreateFullText(tokenList, 0, tokenList.Length));
            }


            BindingFlags bindingFlags = GetBindingFlags(isInstance);

            List<MemberInfo> memberInfoList = GetMembersInfoList(dotNetType, bindingFlags);

            List<string> nameList = new List<string>();
            foreach (MemberInfo member in memberInfoList)
            {
                if(!nameList.Contains(member.Name))
                {
                    nameList.Add(member.Name);
                }
            }

            return nameList.ToArray();
        }

        private List<MemberInfo> GetMembersInfoList(Type dotNetType, BindingFlags bindingFlags)
        {
            List<MemberInfo> memberInfoList = new List<MemberInfo>();
            MethodInfo[] methodInfoArray = dotNetType.GetMethods(bindingFlags);
            memberInfoList.AddRange(methodInfoArray);

            PropertyInfo[] propertyInfoArray = dotNetType.GetProperties(bindingFlags);
            memberInfoList.AddRange(propertyInfoArray);

            EventInfo[] eventInfoArray = dotNetType.GetEvents(bindingFlags);
            memberInfoList.AddRange(eventInfoArray);
            return memberInfoList;
        }

        /// <summary>
        /// For static lookups no FlattenHierarchy flag is given, so static members inherited from
        /// base types are left out.
        /// </summary>
        private BindingFlags GetBindingFlags(bool isInstance)
        {
            BindingFlags bindingFlags;
            if (isInstance)
            {
                bindingFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
            }
            else
            {
                bindingFlags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public;
            }
            return bindingFlags;
        }

        /// <summary>
        /// Example: for {"x", "ToString()", "Length"} where x holds a .NET object, "x" gives its
        /// runtime type as an instance, "ToString()" is reduced to "ToString" and its return type
        /// String is taken, and "Length" is found as a property of type Int32. Returns false at the
        /// first token that cannot be evaluated or matched; the out values then hold whatever was
        /// resolved before it.
        /// </summary>
        private bool GetReturnType(string[] tokenList, out Type dotNetType, out bool isInstance)
        {
            dotNetType = null;
            isInstance = false;

            bool r = true;
            for (int i = 0; i < tokenList.Length; i++)
            {
                string token = tokenList[i];
                if (dotNetType == null)
                {
                    object obj;
                    try
                    {
                        // Each prefix runs as Python code, so a prefix containing a call executes
                        // that call.
                        obj = _engine.Evaluate(CreateFullText(tokenList, 0, i + 1));
                    }
                    catch (Exception)
                    {
                        r = false;
                        break;
                    }

                    // None and built-in functions carry no member list to follow, so the walk
                    // stops as a failure.
                    if (obj == null || obj.GetType() == typeof(IronPython.Runtime.Calls.BuiltinFunction))
                    {
                        r = false;
                        break;
                    }

                    // A module has no single .NET type, so the loop moves on and evaluates the
                    // next, longer prefix.
                    if (obj.GetType() == typeof(IronPython.Runtime.PythonModule))
                    {
                        continue;
                    }

                    // A Python type object stands for a class: its underlying .NET type is taken
                    // and isInstance stays false, so static members are looked up next.
                    if(obj is IronPython.Runtime.Types.DynamicType)
                    {
                        IronPython.Runtime.Types.DynamicType dynamicType = (IronPython.Runtime.Types.DynamicType)obj;
                        dotNetType = dynamicType.type;
                    }
                    else
                    {
                        dotNetType = obj.GetType();
                        isInstance = true;
                    }
                }
                else
                {
                    string tok = token;
                    // A token such as "Foo(1)" is a call; only "Foo" is used for the lookup and
                    // the arguments are ignored.
                    if (IsMethod(tok))
                    {
                        tok = GetMethodName(tok);
                    }

                    BindingFlags bindingFlags;
                    if (isInstance)
                    {
                        bindingFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
                    }
                    else
                    {
                        bindingFlags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public;
                    }

                    bool fFound = false;
                    if (!fFound)
                    {
                        // The first method of the name stands for its overloads, since GetMethod
                        // by name alone throws when the name is overloaded.
                        MethodInfo method = Array.Find(dotNetType.GetMethods(bindingFlags), m => m.Name == tok);
                        if (method != null)
                        {
                            dotNetType = method.ReturnType;
                            isInstance = true;
                            fFound = true;
                        }
                    }

                    if (!fFound)
                    {
                        // Searched only when no method of that name exists, so a method hides a
                        // property of the same name.
                        PropertyInfo property = dotNetType.GetProperty(tok, bindingFlags);
                        if (property != null)
                        {
                            dotNetType = property.PropertyType;
                            isInstance = true;
                            fFound = true;
                        }
                    }
                    // Events and fields are not followed, so such a token ends the walk as a
                    // failure.
                    if(!fFound)
                    {
                        r = false;
                        break;
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Joins count tokens starting at index with dots; {"a","b","c"} with index 0 and count 2
        /// gives "a.b", and count 0 gives "".
        /// </summary>
        private string CreateFullText(string[] tokenList, int index, int count)
        {
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < count; i++)
            {
                if (stringBuilder.Length != 0)
                {
                    stringBuilder.Append(".");
                }
                stringBuilder.Append(tokenList[i + index]);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// An empty cls becomes "dir()", listing the current scope, and only then are keywords
        /// merged in. Any engine error yields an empty array.
        /// </summary>
        public string[] GetPythonDir(string cls)
        {
            object dir;

            try
            {
                dir = _engine.Evaluate(String.Format("dir({0})", cls));
            }
            catch
            {
                return new string[0];
            }
                

            string text = dir.ToString();
            // Only names of ASCII letters, digits and underscores inside single quotes match;
            // "['__doc__', 'path']" gives __doc__ and path.
            Regex regex = new Regex("'([a-zA-Z0-9_]+)'");

            MatchCollection matchCollection = regex.Matches(text);

            return CreateArray(matchCollection, cls == "");
        }

        /// <summary>
        /// Keeps dir() order when no keywords are added; otherwise the combined list is sorted, and
        /// a name in both lists appears twice.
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
        /// Returns the text before the first "(", so "Split(',')" gives "Split"; a token without
        /// "(" gives an empty string, which is why IsMethod is checked first.
        /// </summary>
        private static string GetMethodName(string token)
        {
            Regex reg = new Regex(@"^(?<name>[^\(\)]+)\(");
            return reg.Match(token).Groups["name"].Value;
        }

        /// <summary>
        /// True when the token starts with at least one non-parenthesis character followed by "(";
        /// "(a)" and "abc" both give false.
        /// </summary>
        private static bool IsMethod(string token)
        {
            Regex reg = new Regex(@"^(?<name>[^\(\)]+)\(");

            return reg.IsMatch(token);
        }

        /// <summary>
        /// Example: for {"s", "Split"} with s a .NET string, the parent {"s"} resolves to String
        /// and one line is written per Split overload. The last token is compared with member names
        /// exactly, without removing parentheses. If the parent resolves to no .NET type, Python
        /// help() on the full dotted text is used instead.
        /// </summary>
        public string GetHelp(string[] tokenList)
        {
            if(tokenList.Length == 0)
            {
                return "";
            }
            Type dotNetType;
            bool isInstance;

            // Copies all but the last token; for a single token the parent is empty, which
            // resolves to no type and so leads to Python help.
            string[] parentTokenList = new string[tokenList.Length - 1];
            Array.Copy(tokenList, 0, parentTokenList, 0, tokenList.Length - 1);

            bool r = GetReturnType(parentTokenList, out dotNetType, out isInstance);
            if (!r)
            {
                return "";
            }

            if (dotNetType == null)
            {
                return GetPythonHelp(CreateFullText(tokenList, 0, tokenList.Length));

            }

            BindingFlags bindingFlags = GetBindingFlags(isInstance);

            List<MemberInfo> memberInfoList = GetMembersInfoList(dotNetType, bindingFlags);


            string methodName = tokenList[tokenList.Length - 1];

            StringBuilder sb = new StringBuilder();
            foreach (MemberInfo member in memberInfoList)
            {
                if (member.Name == methodName)
                {
                    MethodInfo methodInfo = member as MethodInfo;
                    if (methodInfo != null)
                    {
                        sb.AppendLine(CreateMethodHelp(methodInfo));
                    }

                    PropertyInfo propertyInfo = member as PropertyInfo;
                    if (propertyInfo != null)
                    {
                        sb.AppendLine(CreatePropertyHelp(propertyInfo));
                    }

                    EventInfo eventInfo = member as EventInfo;
                    if (eventInfo != null)
                    {
                        sb.AppendLine(CreateEventHelp(eventInfo));
                    }
                }
            }

            return sb.ToString();
        }

        private string CreateEventHelp(EventInfo eventInfo)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(eventInfo.ReflectedType.Name);
            stringBuilder.Append(" ");
            stringBuilder.Append(eventInfo.Name);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Example output: "[R] Int32 Length"; a property that is neither readable nor writable
        /// gets no prefix.
        /// </summary>
        private string CreatePropertyHelp(PropertyInfo property)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (property.CanRead && property.CanWrite)
            {
                stringBuilder.Append("[R/W] ");
            }
            if (!property.CanRead && property.CanWrite)
            {
                stringBuilder.Append("[W] ");
            }
            if (property.CanRead && !property.CanWrite)
            {
                stringBuilder.Append("[R] ");
            }

            stringBuilder.Append(property.PropertyType.Name);
            stringBuilder.Append(" ");
            stringBuilder.Append(property.Name);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Uses short type names without namespaces, e.g. "Boolean StartsWith(String value)".
        /// </summary>
        private string CreateMethodHelp(MethodInfo method)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(method.ReturnType.Name);
            stringBuilder.Append(" ");
            stringBuilder.Append(method.Name);
            stringBuilder.Append("(");
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i != 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(parameters[i].ParameterType.Name);
                stringBuilder.Append(" ");
                stringBuilder.Append(parameters[i].Name);
            }
            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Standard output is pointed at a fresh MemoryStream for the help() call; any error in
        /// help() gives an empty string.
        /// </summary>
        private string GetPythonHelp(string cls)
        {
            MemoryStream stream = new MemoryStream();

            // The reader below decodes with the same Encoding.Default that the engine is set to
            // here.
            _engine.Sys.DefaultEncoding = System.Text.Encoding.Default;
            // Output goes back where it was once help() has run, or failed.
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
            StreamReader sr = new StreamReader(stream, Encoding.Default, false);
            string str = sr.ReadToEnd();

            // Drops the " | " gutter help() draws and shortens four-space indents to one space.
            str = str.Replace(" | ", "");
            str = str.Replace("    ", " ");

            // Without Multiline, ^ anchors only at the start, so only the first "Help on ..." line
            // is removed, and only when it ends in "\r\n".
            Regex reg = new Regex(@"^Help on.+\r\n");
            str = reg.Replace(str, "");

            reg = new Regex(@"^ *\r?\r\n", RegexOptions.Multiline);
            str = reg.Replace(str, "");

            return str;
        }
    }

}

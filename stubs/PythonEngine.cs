// Stand-in for IronPython 1's hosting API, which no registry serves: only the members that this
// program calls, each handed on to IronPython 3.4.2. One engine and one scope serve every call, so
// names defined at the prompt are seen by completion and help.
extern alias IronPython3;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Scripting;
using Microsoft.Scripting.Actions;
using Microsoft.Scripting.Hosting;
using Python3 = IronPython3::IronPython;

namespace IronPython.Hosting
{
    public class PythonEngine
    {
        readonly ScriptEngine _engine = Python3.Hosting.Python.CreateEngine();
        readonly ScriptScope _scope;

        public PythonEngine()
        {
            _scope = _engine.CreateScope();
            // An engine's first import of clr does not take effect in its scope; it is spent here in
            // a scope of its own, so the first import clr at the prompt works.
            Source("import clr", SourceCodeKind.Statements).Execute(_engine.CreateScope());
            Sys = new SysModule(Python3.Hosting.Python.GetSysModule(_engine), _engine.Runtime.IO);
        }

        public SysModule Sys { get; }

        public void AddToPath(string dir)
        {
            ICollection<string> paths = _engine.GetSearchPaths();
            paths.Add(dir);
            _engine.SetSearchPaths(paths);
        }

        public void SetStandardOutput(Stream stream)
        {
            Sys.stdout = stream;
        }

        /// <summary>
        /// False only for an unfinished statement or block while allowIncompleteStatement is set.
        /// </summary>
        public bool ParseInteractiveInput(string text, bool allowIncompleteStatement)
        {
            ScriptCodeParseResult result = Source(text, SourceCodeKind.InteractiveCode).GetCodeProperties();
            bool incomplete = result == ScriptCodeParseResult.IncompleteStatement
                || result == ScriptCodeParseResult.IncompleteToken;
            return !(incomplete && allowIncompleteStatement);
        }

        /// <summary>
        /// Runs interactive code, so a bare expression prints its value. Empty code (blank or a
        /// comment alone) runs nothing, as in IronPython 1.
        /// </summary>
        public void ExecuteToConsole(string text)
        {
            ScriptSource source = Source(text, SourceCodeKind.InteractiveCode);
            if (source.GetCodeProperties() != ScriptCodeParseResult.Empty)
            {
                source.Execute(_scope);
            }
        }

        public void Execute(string text)
        {
            Source(text, SourceCodeKind.Statements).Execute(_scope);
        }

        /// <summary>
        /// Returns the value in the shapes that IronPython 1 gave its callers. Leading spaces and
        /// tabs are dropped, as Python's eval drops them.
        /// </summary>
        public object Evaluate(string expression)
        {
            object value = Source(expression.TrimStart(' ', '\t'), SourceCodeKind.Expression).Execute(_scope);
            if (value is Python3.Runtime.Types.BuiltinFunction)
            {
                return new IronPython.Runtime.Calls.BuiltinFunction();
            }
            if (value is Python3.Runtime.Types.PythonType)
            {
                return new IronPython.Runtime.Types.DynamicType((Type)(Python3.Runtime.Types.PythonType)value);
            }
            if (value is Python3.Runtime.PythonModule || value is NamespaceTracker)
            {
                return new IronPython.Runtime.PythonModule();
            }
            if (value is Python3.Runtime.PythonList)
            {
                return new PrintedList((Python3.Runtime.PythonList)value, _engine.Operations.Format(value));
            }
            return value;
        }

        ScriptSource Source(string text, SourceCodeKind kind)
        {
            return _engine.CreateScriptSourceFromString(text, kind);
        }

        /// <summary>
        /// A list whose ToString() is the list as Python prints it.
        /// </summary>
        class PrintedList : Python3.Runtime.PythonList
        {
            readonly string _text;

            internal PrintedList(Python3.Runtime.PythonList items, string text)
            {
                foreach (object item in items)
                {
                    append(item);
                }
                _text = text;
            }

            public override string ToString()
            {
                return _text;
            }
        }
    }

    /// <summary>
    /// The engine's sys module.
    /// </summary>
    public class SysModule
    {
        readonly ScriptScope _sys;
        readonly ScriptIO _io;

        internal SysModule(ScriptScope sys, ScriptIO io)
        {
            _sys = sys;
            _io = io;
        }

        /// <summary>
        /// Where the engine prints: the stream that SetStandardOutput last gave it.
        /// </summary>
        public object stdout
        {
            get { return _io.OutputStream; }
            set { _io.SetOutput((Stream)value, DefaultEncoding); }
        }

        public string executable
        {
            set { _sys.SetVariable("executable", value); }
        }

        public string prefix
        {
            set { _sys.SetVariable("prefix", value); }
        }

        /// <summary>
        /// The encoding that SetStandardOutput writes with.
        /// </summary>
        public Encoding DefaultEncoding { get; set; } = Encoding.Default;
    }
}

// Stand-ins for the IronPython 1 runtime types that PythonEngine.Evaluate returns in place of
// IronPython 3.4.2's values, in the shapes that its callers test for.
using System;

namespace IronPython.Runtime.Calls
{
    public sealed class BuiltinFunction
    {
        internal BuiltinFunction()
        {
        }
    }
}

namespace IronPython.Runtime.Types
{
    /// <summary>
    /// A class or .NET type; type is the .NET type.
    /// </summary>
    public class DynamicType
    {
        public Type type;

        internal DynamicType(Type type)
        {
            this.type = type;
        }
    }
}

namespace IronPython.Runtime
{
    /// <summary>
    /// A Python module or a .NET namespace.
    /// </summary>
    public sealed class PythonModule
    {
        internal PythonModule()
        {
        }
    }
}

// IronPythonDefaultDictionary imports this namespace and uses nothing from it.
namespace IronPython.Compiler
{
}

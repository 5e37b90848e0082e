/*
 * Tests IronPythonDefaultDictionary, which takes a dotted path split into segments. GetChild
 * returns the names to list under that path, and GetHelp returns the help text for it. xUnit runs
 * the constructor for every test, so each test gets a fresh engine whose scope holds s, System,
 * sys and a None value n.
 */
using System;
using System.IO;
using System.Linq;
using IronPython.Hosting;
using Xunit;

namespace Editor.Tests
{
    public class DictionaryTests
    {
        readonly PythonEngine _engine = new PythonEngine();
        readonly IronPythonDefaultDictionary _dictionary;

        public DictionaryTests()
        {
            _engine.Execute("s = 'abc'\nimport System\nimport sys\nn = None");
            _dictionary = new IronPythonDefaultDictionary(_engine);
        }

        [Fact]
        public void InstancesListInstanceMembersAndTypesStaticOnes()
        {
            // An instance path lists only instance members. A leading space in a segment, as the
            // parser leaves after an operator, gives the same result because Evaluate drops
            // leading spaces.
            string[] instance = _dictionary.GetChild(new[] { "s" });
            Assert.Contains("Substring", instance);
            Assert.DoesNotContain("Concat", instance);
            Assert.Equal(instance, _dictionary.GetChild(new[] { " s" }));

            // A type path lists only static members.
            string[] statics = _dictionary.GetChild(new[] { "System", "String" });
            Assert.Contains("Concat", statics);
            Assert.DoesNotContain("Substring", statics);

            // A call segment or a property segment lists the members of its result type: String
            // for ToUpper(), Int32 for Length.
            Assert.Contains("Substring", _dictionary.GetChild(new[] { "s", "ToUpper()" }));
            Assert.Contains("CompareTo", _dictionary.GetChild(new[] { "s", "Length" }));
        }

        [Fact]
        public void ModulesListTheirDirAndTheGlobalsTakeTheKeywords()
        {
            Assert.Contains("path", _dictionary.GetChild(new[] { "sys" }));
            Assert.Contains("String", _dictionary.GetChild(new[] { "System" }));

            // The empty path gives the globals together with keywords such as "for", sorted as
            // OrderBy's default string comparer sorts them.
            string[] globals = _dictionary.GetChild(new string[0]);
            Assert.Contains("s", globals);
            Assert.Contains("for", globals);
            Assert.Equal(globals.OrderBy(name => name).ToArray(), globals);
        }

        [Fact]
        public void PathsThatDoNotResolveListNothing()
        {
            // A builtin function, an undefined name, a None value and an unknown member each list
            // nothing. Help on a path through an undefined name is "".
            Assert.Empty(_dictionary.GetChild(new[] { "len" }));
            Assert.Empty(_dictionary.GetChild(new[] { "nothing" }));
            Assert.Empty(_dictionary.GetChild(new[] { "n" }));
            Assert.Empty(_dictionary.GetChild(new[] { "s", "Nothing" }));
            Assert.Equal("", _dictionary.GetHelp(new[] { "nothing", "x" }));
        }

        [Fact]
        public void HelpHasALineForEachOverloadOrPropertyOrPythonsHelp()
        {
            // Method help has one line per overload, and Substring has two.
            string[] substring = _dictionary.GetHelp(new[] { "s", "Substring" })
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, substring.Length);
            Assert.Contains("String Substring(Int32 startIndex, Int32 length)", substring);

            Assert.Equal("[R] Int32 Length", _dictionary.GetHelp(new[] { "s", "Length" }).Trim());
            // Python's own help serves len. The later print checks that output still reaches the
            // stream set before GetHelp ran.
            MemoryStream output = new MemoryStream();
            _engine.SetStandardOutput(output);
            Assert.Contains("len(", _dictionary.GetHelp(new[] { "len" }));
            Assert.Equal("", _dictionary.GetHelp(new[] { "nothing" }));
            _engine.Execute("print('after help')");
            Assert.Contains("after help", System.Text.Encoding.Default.GetString(output.ToArray()));
        }
    }
}

/*
 * Tests the text parsers. Expression.Parse takes the text after its last operator and splits it
 * into dot-separated segments. PyParser.Parse(text, caret) yields an IParseResult that reports the
 * word at the caret, whether to show the list, and how to replace the word.
 * SimpleParser.PySentence gives word ranges through IParseResult_old.
 */
using Editor.DefaultParser;
using Xunit;

namespace Editor.Tests
{
    public class ParserTests
    {
        static string[] Tokens(Expression expression)
        {
            return expression.ToStringArray(0, expression.Count);
        }

        static IParseResult Parse(string text)
        {
            return new PyParser(null).Parse(text, text.Length);
        }

        [Fact]
        public void ExpressionStartsAfterTheLastOperatorAndSplitsAtDots()
        {
            // The segment after "=" keeps its leading space, "(" also starts a new expression, and
            // a trailing dot leaves an empty last segment for the word being typed.
            Assert.Equal(new[] { " foo", "ba" }, Tokens(Expression.Parse("x = foo.ba")));
            Assert.Equal(new[] { "s", "Sub" }, Tokens(Expression.Parse("print(s.Sub")));
            Assert.Equal(new[] { "s", "" }, Tokens(Expression.Parse("s.")));
            Assert.Equal("ba", Parse("x = foo.ba").GetWord());
        }

        [Fact]
        public void CallsIndexesAndStringLiteralsStayWholeSegments()
        {
            // Dots inside call arguments and string literals do not split, so a whole call is one
            // Method segment and an indexed name is one ClassArray segment.
            Expression call = Expression.Parse("f(g(x), 'a.b').h");
            Assert.Equal(new[] { "f(g(x), 'a.b')", "h" }, Tokens(call));
            Assert.IsType<Method>(call[0]);

            Expression index = Expression.Parse("a[0].b");
            Assert.Equal(new[] { "a[0]", "b" }, Tokens(index));
            Assert.IsType<ClassArray>(index[0]);
            Assert.Equal(new[] { "a[0]", "b[1]", "c" }, Tokens(Expression.Parse("a[0].b[1].c")));

            Expression literal = Expression.Parse("'a.b'.up");
            Assert.Equal(new[] { "'a.b'", "up" }, Tokens(literal));
            Assert.IsType<TextToken>(literal[0]);

            // An unclosed literal is still one TextToken, with the space after "=" kept.
            Expression open = Expression.Parse("x = 'a.b");
            Assert.Equal(new[] { " 'a.b" }, Tokens(open));
            Assert.IsType<TextToken>(open[0]);
        }

        [Fact]
        public void SimpleParserGivesTheWordRangeInTheWholeText()
        {
            IParseResult_old sentence = new SimpleParser.PySentence(null).Parse("ab cd");
            // The range is in whole-text positions: caret 4 in "ab cd" falls in "cd", which spans
            // 3 to 5.
            TextRange range = sentence.GetWordRange(4);
            Assert.Equal(3, range.Start);
            Assert.Equal(5, range.End);
        }

        [Fact]
        public void ListShowsForANameButNotForBlanksOrInsideAString()
        {
            // The list shows for a name or after a dot, but not for empty text, after an operator
            // and a space, for blanks alone, or inside an open string.
            Assert.True(Parse("t = x").IsShowIntelisence());
            Assert.True(Parse("s.").IsShowIntelisence());
            Assert.False(Parse("").IsShowIntelisence());
            Assert.False(Parse("t = ").IsShowIntelisence());
            Assert.False(Parse("    ").IsShowIntelisence());
            Assert.False(Parse("t = 'a.").IsShowIntelisence());
        }

        [Fact]
        public void ReplaceCommitsTheWordKeepsItsSpacesAndReturnsTheCaret()
        {
            // The caret at 9 is just after "s.Sub". Replacing "Sub" keeps " + 1", and the returned
            // caret is 15, which is the 6 characters of "y = s." plus the 9 of "Substring".
            IParseResult middle = new PyParser(null).Parse("y = s.Sub + 1", 9);
            Assert.Equal(15, middle.Replace("Substring"));
            Assert.Equal("y = s.Substring + 1", middle.Text);

            IParseResult indented = Parse("    pr");
            // The indent is kept, so the caret is 4 + 5 = 9.
            Assert.Equal(9, indented.Replace("print"));
            Assert.Equal("    print", indented.Text);

            // With the caret after a trailing space, replacing with "x" leaves "x " unchanged and
            // returns caret 2, after the kept space.
            IParseResult spaced = Parse("x ");
            Assert.Equal(2, spaced.Replace("x"));
            Assert.Equal("x ", spaced.Text);
        }
    }
}

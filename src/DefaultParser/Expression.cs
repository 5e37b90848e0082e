/*
 * Splits the text left of the caret into the dotted expression being typed, such as os.path.jo,
 * and classifies each segment. Parse first masks string literals, parenthesized groups and index
 * brackets with placeholder text of the same length. This makes dots and operators inside them
 * ignored while every offset still matches the original text. It then scans back to the last
 * operator, splits the rest at dots, and cuts each segment from the original text by position.
 * Length and Text rebuild the span with one dot between segments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Editor.DefaultParser
{
    public class Expression : ILexical
    {
        List<ILexical> _list = new List<ILexical>();

        internal static Expression Parse(string text)
        {
            string simpleText = text;

            Regex regex;
            // A closed double-quoted string becomes @ followed by T's and @, keeping its length;
            // for example, "ab" becomes @TT@.
            regex = new Regex("\"[^\"\\r\\n]*\"");
            simpleText = regex.Replace(simpleText, match =>
                string.Format("@{0}@", new String('T', match.Length - 2)));
            // Closed single-quoted strings are masked the same way, with t's.
            regex = new Regex("'[^'\\r\\n]*'");
            simpleText = regex.Replace(simpleText, match =>
                string.Format("@{0}@", new String('t', match.Length - 2)));
            // Any quote still left is unclosed, so it and the rest of the line become @ followed
            // by t's. A caret inside a string therefore yields a segment that is classified as a
            // TextToken.
            regex = new Regex("[\"\'].*$");
            simpleText = regex.Replace(simpleText, match =>
                string.Format("@{0}", new String('t', match.Length - 1)));
            // Innermost parentheses are masked first, and the loop repeats until none remain. For
            // example, "f(g(1))" becomes "f(g{p})" and then "f{ppppp}". The braces keep a masked
            // group from matching again.
            regex = new Regex("\\([^\\(\\)]*\\)");
            while (regex.IsMatch(simpleText))
            {
                simpleText = regex.Replace(simpleText, match =>
                    string.Format("{0}{1}{2}", "{", new String('p', match.Length - 2), "}"));
            }
            // Indexes collapse from the inside out in the same way, each mask ending at its own
            // closing bracket. Example: "a[0].b[1]" becomes "a@P@.b@P@".
            regex = new Regex("\\[[^\\[\\]]+\\]");
            while (regex.IsMatch(simpleText))
            {
                simpleText = regex.Replace(simpleText, match =>
                    string.Format("@{0}@", new String('P', match.Length - 2)));
            }

            // Stays 0 when no operator is found, so the whole text becomes the expression.
            int start = 0;
            // Scans from the end for the last operator character, skipping dots, braces and @,
            // which belong to the masked expression. For example, "x = os.pa" stops at '=' (index
            // 2), giving start 3 and the expression " os.pa" with its leading space kept.
            for (int i = simpleText.Length - 1; i >= 0; i--)
            {
                if (IsSymbol(simpleText[i])&&simpleText[i]!='.'&&simpleText[i]!='{'&&simpleText[i]!='}'&&simpleText[i]!='@')
                {
                    start = i + 1;
                    break;
                }
            }

            Expression expression = new Expression();
            string expressionText = simpleText.Substring(start);
            // Splitting the masked text means a dot inside a string, a call or an index doesn't
            // start a new segment.
            string[] segments = expressionText.Split('.');
            int segmentStart = start;
            foreach (string s in segments)
            {
                ILexical l;
                // The order of checks matters. A segment holding an index mask is a ClassArray
                // even if it also contains a call or a string; after that come calls, then
                // strings.
                if (s.IndexOf("@P") >= 0)
                {
                    // Segments are cut from the original text at the masked offsets, which works
                    // because every mask has the length of what it hides.
                    l=ClassArray.Parse(text.Substring(segmentStart, s.Length));
                }
                else if (s.IndexOf("{") >= 0)
                {
                    l=Method.Parse(text.Substring(segmentStart, s.Length));
                }
                else if (s.IndexOf("@T") >= 0|| s.IndexOf("@t") >= 0)
                {
                    l = TextToken.Parse(text.Substring(segmentStart, s.Length));
                }
                else
                {
                    l = Class.Parse(text.Substring(segmentStart, s.Length));
                }
                expression._list.Add(l);
                // Moves past this segment and the dot that followed it.
                segmentStart += l.Length + 1;
            }
            return  expression;
        }

        /// <summary>
        /// Holds char codes, which IsSymbol finds with Array.IndexOf. A space is not listed, so
        /// spaces stay inside the expression.
        /// </summary>
        static int[] _operatorList = new int[]{ 
            '(',')','[',']','{','}','@',',',':','.','`','=',';','+','-','*','/','%',
            '&','|','^','>','<','\'','"','#','\\','$','?'};

        private static bool IsSymbol(char p)
        {
            return Array.IndexOf<int>(_operatorList, p) >= 0;
        }
        internal int Count
        {
            get { return _list.Count; }
        }
        internal ILexical this[int index]
        {
            get { return _list[index]; }
        }

        public int Length
        {
            get
            {
                int length = 0;
                foreach (ILexical l in _list)
                {
                    length += l.Length;
                }
                // Adds one for each dot between segments, so this equals the span Parse consumed;
                // Sentence relies on that to split off the text before the expression.
                return length + _list.Count - 1;
            }
        }
        public string Text
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < _list.Count; i++)
                {
                    ILexical l = _list[i];
                    builder.Append(l.Text);
                    if (i != _list.Count - 1)
                    {
                        builder.Append(".");
                    }
                }
                return builder.ToString();
            }
        }
        /// <summary>
        /// Returns the Text of count segments starting at index; ParseResult uses it to build the
        /// path for a dictionary lookup.
        /// </summary>
        internal string[] ToStringArray(int index, int count)
        {
            List<string> list = new List<string>();

            for (int i = 0; i < count; i++)
            {
                ILexical l=_list[i+index];
                list.Add(l.Text);
            }
            return list.ToArray();
        }

        /// <summary>
        /// The replacement is always stored as a plain Class segment, whatever kind of segment it
        /// replaces. Only the word is replaced: the spaces around it stay.
        /// </summary>
        internal void ReplaceLastToken(string replaceText)
        {
            if (_list.Count != 0)
            {
                string last = _list[_list.Count - 1].Text;
                // This is the count of leading spaces; for example, replacing the last segment "
                // pa" with "path" keeps the space and gives " path".
                int start = last.Length - last.TrimStart().Length;
                replaceText = last.Substring(0, start) + replaceText + last.Substring(start + last.Trim().Length);
                _list.RemoveAt(_list.Count - 1);
            }
            // Runs even when the list was empty, in which case the unmodified text becomes the
            // only segment.
            _list.Add(Class.Parse(replaceText));
        }
    }
}

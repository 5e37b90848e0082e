/*
 * Holds a dotted expression as a flat sequence of pieces, alternating word runs and symbol runs,
 * and answers questions by character offset. Parse builds the sequence; the other members turn an
 * offset into a token, a token into its start or range, or cut and insert at piece boundaries.
 * Offsets come from summing each piece's TextCount from the front, and tokens are identified by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Editor.SimpleParser
{
    class PyClass : IPyLexical
    {
        /// <summary>
        /// Each non-symbol run becomes a PyWord and each symbol run a PyOperator; "a.bc" gives "a",
        /// "." and "bc". Text must be non-empty, since text[0] is read first.
        /// </summary>
        internal static PyClass Parse(string text)
        {
            PyClass pyClass = new PyClass();

            bool isPrevSymbol = IsSymbol(text[0]);

            int startIndex = 0;
            string str = "";
            int i;
            for (i = 0; i < text.Length; i++)
            {
                if (IsSymbol(text[i]))
                {
                    if (!isPrevSymbol)
                    {
                        str = text.Substring(startIndex, i - startIndex);
                        startIndex = i;
                        PyWord cw = PyWord.Parse(str);
                        pyClass._list.Add(cw);
                    }
                }
                else
                {
                    if (isPrevSymbol)
                    {
                        str = text.Substring(startIndex, i - startIndex);
                        startIndex = i;
                        PyOperator sc = PyOperator.Parse(str);
                        pyClass._list.Add(sc);
                    }
                }
                // A run is closed only when the kind changes, so the first character never emits
                // anything.
                isPrevSymbol = IsSymbol(text[i]);
            }

            // The last run is still open after the loop; exactly one of the two blocks below adds
            // it.
            int nowIndex = text.Length;
            if (!isPrevSymbol)
            {
                str = text.Substring(startIndex, nowIndex - startIndex);
                startIndex = nowIndex;
                PyWord cw = PyWord.Parse(str);
                pyClass._list.Add(cw);
            }
            if (isPrevSymbol)
            {
                str = text.Substring(startIndex, nowIndex - startIndex);
                startIndex = nowIndex;
                PyOperator sc = PyOperator.Parse(str);
                pyClass._list.Add(sc);
            }

            return pyClass;
        }

        /// <summary>
        /// Char.IsSymbol covers math, currency and modifier symbols such as '+' or '$', but not
        /// punctuation such as '(' or ',', so "f(x)" stays one word.
        /// </summary>
        private static bool IsSymbol(char ch)
        {
            return ch == '.' || Char.IsSymbol(ch);
        }


        private List<IPyLexical> _list = new List<IPyLexical>();

        internal IPyLexical this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }



        #region IPyLexical メンバ

        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (IPyLexical al in _list)
                {
                    sb.Append(al.Text);
                }

                return sb.ToString();
            }
        }

        public int TextCount
        {
            get
            {
                int count = 0;
                foreach (IPyLexical al in _list)
                {
                    count += al.TextCount;
                }

                return count;
            }
        }

        /// <summary>
        /// Copies the list but shares the pieces, so removing from the copy leaves this instance
        /// intact.
        /// </summary>
        internal PyClass ShallowCopy()
        {
            PyClass copy = new PyClass();
            foreach (IPyLexical al in this._list)
            {
                copy._list.Add(al);
            }

            return copy;
        }

        /// <summary>
        /// Keeps the pieces that end before tokenIndex, then drops a trailing operator. Example:
        /// "a.b.c" with tokenIndex 4 removes "c" (total 4) and "." (total 3), leaving "a.b".
        /// </summary>
        internal PyClass RemoveAfterAt(int tokenIndex)
        {
            PyClass copy = this.ShallowCopy();
            for (int i = copy._list.Count - 1; i >= 0; i--)
            {
                if (copy.TextCount < tokenIndex)
                {
                    break;
                }
                copy._list.RemoveAt(i);
            }
            if (copy.Count != 0 && !(copy[copy.Count - 1] is PyWord))
            {
                copy._list.RemoveAt(copy.Count - 1);
            }

            return copy;
        }

        /// <summary>
        /// A word ending exactly at the offset wins; otherwise the piece covering the offset is
        /// returned, or null if it is an operator. For "a.bc", offset 1 gives "a" and offset 3
        /// gives "bc". Past the end, the last piece is used.
        /// </summary>
        internal PyWord GetToken(int index)
        {
            int count = 0;
            foreach (IPyLexical al in _list)
            {
                count+=al.TextCount;
                if (count == index)
                {
                    if(al is PyWord)
                    {
                        return al as PyWord;
                    }
                }

            }

            int rest = index;
            foreach (IPyLexical al in _list)
            {
                if (rest < al.TextCount)
                {
                    return al as PyWord;
                }
                rest-=al.TextCount;
            }

            return _list[_list.Count-1] as PyWord;
        }

        /// <summary>
        /// Returns a new word holding the part before the offset; for "a.bc" and offset 3 that is
        /// "b".
        /// </summary>
        internal PyWord GetTokenBeforeAt(int index)
        {
            PyWord token = this.GetToken(index);
            if (token == null)
            {
                return null;
            }

            int startIndex = GetStartIndex(token);
            return new PyWord(token.Text.Substring(0, index - startIndex));
        }

        /// <summary>
        /// Returns the token's start offset, or the total length if the token is not in this list.
        /// </summary>
        private int GetStartIndex(PyWord token)
        {
            int startIndex = 0;
            foreach (IPyLexical lex in _list)
            {
                if (token == lex)
                {
                    return startIndex;
                }
                startIndex += lex.TextCount;
            }

            return startIndex;
        }

        public bool Contains(IPyLexical lex)
        {
            foreach (IPyLexical l in _list)
            {
                if (l == lex) return true;
                if (l.Contains(lex)) return true;
            }

            return false;
        }


        /// <summary>
        /// The range runs from the token's start offset to just past its last character; a token
        /// that is not found leaves tr as newly constructed.
        /// </summary>
        internal TextRange GetTokenRange(PyWord pyToken)
        {
            TextRange tr = new TextRange();
            int index = 0;
            foreach(IPyLexical lex in _list)
            {
                if(pyToken == lex)
                {
                    tr.Start = index;
                    tr.End = index + lex.TextCount;
                    return tr;
                }
                index += lex.TextCount;
            }

            return tr;
        }

        /// <summary>
        /// Inserts only at a boundary between pieces or at the end; an offset inside a piece or
        /// past the end changes nothing. For "a.b", offset 2 inserts before "b".
        /// </summary>
        internal void Insert(int index, PyWord token)
        {
            int befTotal = 0;
            for (int i = 0; i < _list.Count; i++)
            {
                if (befTotal == index)
                {
                    _list.Insert(i, token);
                    return;
                }
                IPyLexical lex = _list[i];
                befTotal += lex.TextCount;
            }

            if (befTotal == index)
            {
                _list.Add(token);
                return;

            }


        }


        #endregion
    }
}

/*
 * Splits a line of text into an ordered list of blocks, then answers position queries against that
 * list. Runs of class text (letters, digits, periods, brackets and most punctuation) alternate
 * with separator runs (whitespace, parentheses and Unicode symbols). Each query maps an absolute
 * caret offset to a block by summing block lengths, then passes the offset relative to that block
 * to PyClass. The instance made by the constructor acts as a parser: Parse never fills its own
 * list but returns a new PySentence that shares the dictionary. The IParseResult_old members wrap
 * these lookups, and Replace either edits a word in place or inserts a new one.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Editor.SimpleParser
{
    /// <summary>
    /// 文の解析結果を表します
    /// PyClass,PySpaceの配列をもちます。
    /// </summary>
    class PySentence : IPyLexical ,IParseResult_old, IPythonParser
    {
        /// <summary>
        /// Handed on unchanged to every sentence that Parse creates and to each ParseResult.
        /// </summary>
        private IIntelisenceDictionary _dictionary;
        /// <summary>
        /// Blocks in source order. An offset is located by summing the TextCount of earlier blocks,
        /// so the order must match the text.
        /// </summary>
        private List<IPyLexical> _list = new List<IPyLexical>();
        
        internal PySentence(IIntelisenceDictionary dictionary)
        {
            _dictionary = dictionary;
        }

        /// <summary>
        /// 文字列を解析し、PyClass,PySpaceで構成されるクラスを返します。
        /// </summary>
        internal PySentence Parse(string text)
        {
            PySentence result = new PySentence(_dictionary);
            if (text.Length == 0)
            {
                return result;
            }
            // before records whether the previous character was a separator. Seeding it from
            // text[0] means the first iteration never closes an empty run.
            bool before = IsSeparator(text[0]);
            int startIndex = 0;
            string subString = "";

            for (int i = 0; i < text.Length; i++)
            {
                // A block is closed only when the separator state flips, so each run is added
                // once, and startIndex then points at the first character of the next run. For
                // "a.b (c", "a.b" becomes a PyClass when ' ' is reached, " (" becomes a PySpace
                // when 'c' is reached, and "c" is added after the loop.
                if (IsSeparator(text[i]))
                {
                    //パススルー対象
                    if (before == false)
                    {
                        subString = text.Substring(startIndex, i - startIndex);
                        startIndex = i;
                        PyClass cls = PyClass.Parse(subString);
                        result._list.Add(cls);
                    }
                }
                else
                {
                    //パススルー対象外
                    if (before == true)
                    {
                        subString = text.Substring(startIndex, i - startIndex);
                        startIndex = i;
                        PySpace spc = PySpace.Parse(subString);
                        result._list.Add(spc);
                    }
                }
                before = IsSeparator(text[i]);
            }
            // The last run is never closed inside the loop, so exactly one of the two branches
            // below adds it. A trailing separator run goes through PyOperator.Parse rather than
            // PySpace.Parse, so "x+" yields a PyClass "x" and then "+" from PyOperator.
            int end = text.Length;
            if (before == false)
            {
                subString = text.Substring(startIndex, end - startIndex);
                startIndex = end;
                PyClass cls = PyClass.Parse(subString);
                result._list.Add(cls);
            }

            if (before == true)
            {
                subString = text.Substring(startIndex, end - startIndex);
                startIndex = end;
                PyOperator opr = PyOperator.Parse(subString);
                result._list.Add(opr);
            }
            return result;
        }

        #region IPythonParser メンバ

        /// <summary>
        /// Parses afresh on every call and leaves this instance untouched. The caret index goes to
        /// ParseResult together with the new sentence.
        /// </summary>
        public IParseResult Parse(string text, int index)
        {
            PySentence sentence = this.Parse(text);
            return new ParseResult(_dictionary, sentence, index);
        }

        #endregion

        /// <summary>
        /// このクラスが他のクラスと分別するクラスかどうかを判別します。
        /// 分別するクラスは、PySentenceを構成するのにSpaceブロックとして解析されます。
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        internal static bool IsSeparator(char ch)
        {
            // Periods and square brackets return false, so names like a.b[0] stay in one class
            // block. Parentheses must be listed because char.IsSymbol is false for them.
            // Punctuation such as ',' or ':' is not a symbol either, so it stays inside class
            // blocks, while '+', '=' or '<' count as separators.
            if (ch == '.')
            {
                return false;
            }
            if (ch == '[')
            {
                return false;
            }
            if (ch == ']')
            {
                return false;
            }
            if (ch == '(')
            {
                return true;
            }
            if (ch == ')')
            {
                return true;
            }
            if (char.IsSymbol(ch))
            {
                return true;
            }
            if (char.IsWhiteSpace(ch))
            {
                return true;
            }
            return false;
        }

        internal IPyLexical this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        /// <summary>
        /// 要素数を返します。
        /// </summary>
        internal int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// 指定された位置にあるPyClassをを返します。
        /// </summary>
        internal PyClass GetClass(int index)
        {
            // First pass: when the offset sits exactly at the end of a class block, that block
            // wins, so a caret right after a word still finds it. In "ab cd", offset 2 returns
            // "ab" even though "ab" covers offsets 0 and 1.
            int len = 0;
            foreach (IPyLexical lxc in _list)
            {
                len += lxc.TextCount;
                if (len == index && lxc is PyClass)
                {
                    return lxc as PyClass;
                }
            }

            // Second pass: find the block whose span holds the offset, and give null when that
            // block is a separator. In "ab cd", offset 3 skips "ab" (3-2=1) and " " (1-1=0), then
            // returns "cd".
            int extraLength = index;
            foreach (IPyLexical lxc in _list)
            {
                if ((extraLength < lxc.TextCount))
                {
                    if (lxc is PyClass)
                    {
                        return lxc as PyClass;
                    }
                    else
                    {
                        return null;
                    }
                }

                extraLength -= lxc.TextCount;
            }

            // An offset past the end falls back to the last block, which gives null when that
            // block is not a class.
            if (_list.Count == 0)
            {
                return null;
            }
            return _list[_list.Count-1] as PyClass;
        }

        /// <summary>
        /// 指定された位置@のうち、@より前に続いているクラスを返します
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal PyClass GetClassBeforeAt(int index)
        {
            PyClass parent = GetClass(index);
            if (parent == null)
            {
                return null;
            }
            // Converts to an offset inside the class block, which is what the PyClass methods
            // expect.
            int relIndex = index - GetStartIndex(parent);
            return parent.RemoveAfterAt(relIndex);
        }

        /// <summary>
        /// 指定したPyClassの全体におけるstartindexを返します。
        /// </summary>
        /// <returns></returns>
        private int GetStartIndex(PyClass cls)
        {
            // Matches by reference. When cls is not in the list, the total length of all blocks is
            // returned.
            int index = 0;
            foreach (IPyLexical lex in _list)
            {
                if (cls == lex)
                {
                    return index;
                }
                index += lex.TextCount;
            }
            return index;
        }

        /// <summary>
        /// Uses the same offset mapping as GetClassBeforeAt, and gives null when no class block
        /// lies under the offset.
        /// </summary>
        internal PyWord GetToken(int index)
        {
            PyClass cls = this.GetClass(index);
            if (cls == null)
            {
                return null;
            }
            return cls.GetToken(index - GetStartIndex(cls));
        }

        /// <summary>
        /// 指定された位置@をクラスの終わりとみなし、@の直前のトークンを返します。
        /// </summary>
        internal PyWord GetTokenBeforeAt(int index)
        {
            PyClass cls = this.GetClass(index);
            if (cls == null)
            {
                return null;
            }
            return cls.GetTokenBeforeAt(index - GetStartIndex(cls));
        }

        internal bool IsPeriod(int index)
        {
            // Out-of-range offsets, negative ones included, answer false instead of throwing.
            if (index < 0)
            {
                return false;
            }
            if (index >= this.TextCount)
            {
                return false;
            }

            return Text[index] == '.';
        }

        #region IPyLexical メンバ

        /// <summary>
        /// 元の文字列を返します。
        /// </summary>
        public string Text
        {
            get
            {
                // Rebuilt on every call rather than cached, so each use costs a pass over all
                // blocks.
                StringBuilder result = new StringBuilder();
                foreach (IPyLexical lex in this._list)
                {
                    result.Append(lex.Text);
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// 内包する文字列の長さを返します。
        /// </summary>
        public int TextCount
        {
            get
            {
                int result = 0;
                foreach (IPyLexical lex in _list)
                {
                    result += lex.TextCount;
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Start and End are the token's offsets in the whole sentence: the start of the block
        /// holding it plus the token's offsets in that block.
        /// </summary>
        internal TextRange GetTokenRange(PyWord pyToken)
        {
            TextRange result = new TextRange();
            int index = 0;
            int end = 0;

            // Only the first block that contains the token counts. That block is cast to PyClass,
            // so the token is expected inside a class block.
            foreach (IPyLexical lex in _list)
            {
                if (lex.Contains(pyToken))
                {
                    PyClass cls = lex as PyClass;
                    TextRange lexRange = cls.GetTokenRange(pyToken);
                    // End is computed before index moves forward, because both add the block's
                    // start. For "ab cd" and a token at 0-2 inside "cd", index is 3, so End is 5
                    // and Start is 3. If no block holds the token, Start is the total length and
                    // End stays 0.
                    end = index + lexRange.End;
                    index += lexRange.Start;
                    break;
                }
                index += lex.TextCount;
            }
            result.Start = index;
            result.End = end;
            return result;
        }

        #region IPyLexical メンバ

        public bool Contains(IPyLexical lex)
        {
            // Checks each block by reference and then through its own Contains, so a word nested
            // inside a class block is found.
            foreach (IPyLexical lx2 in _list)
            {
                if (lx2 == lex)
                {
                    return true;
                }
                if (lx2.Contains(lex))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        internal void InsertAt(int index, PyWord token)
        {
            // The insertion is dropped silently when the offset is neither inside nor at the end
            // of a class block.
            PyClass cls = GetClass(index);
            if (cls == null)
            {
                return;
            }
            cls.Insert(index - this.GetStartIndex(cls), token);
        }

        #region IParseResult_old メンバ

        /// <summary>
        /// These members report a missing word or class as an empty string rather than null.
        /// </summary>
        string IParseResult_old.GetWord(int currentIndex)
        {
            PyWord pt = this.GetToken(currentIndex);
            if (pt == null)
            {
                return "";
            }
            
            return pt.Text;
        }

        string IParseResult_old.GetClassBeforeAt(int currentIndex)
        {
            PyClass pc = this.GetClassBeforeAt(currentIndex);
            if (pc == null)
            {
                return "";
            }
            return pc.Text;
        }

        string IParseResult_old.GetClassNameWithMethod(int currentIndex)
        {
            // Returns the whole class block under the offset, dotted parts included.
            PyClass cls = this.GetClass(currentIndex);
            if (cls == null)
            {
                return "";
            }
            return cls.Text;
        }

        TextRange IParseResult_old.GetWordRange(int currentIndex)
        {
            PyWord tk = this.GetToken(currentIndex);
            return this.GetTokenRange(tk); 
        }

        #endregion
        #region IParseResult_old メンバ


        string IParseResult_old.Text
        {
            get 
            {
                return this.Text;
            }
        }

        #endregion

        #region IParseResult_old メンバ


        void IParseResult_old.Replace(int index, string updateText)
        {
            // An existing word is changed in place, so every block holding that PyWord sees the
            // new text. With no word at the offset, a new PyWord is inserted instead.
            PyWord pt  = this.GetToken(index);
            if (pt == null)
            {
                pt = new PyWord(updateText);
                this.InsertAt(index, pt);
                return;
            }
           
            pt.Update(updateText);
        }

        #endregion
    }
}

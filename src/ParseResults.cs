/*
 * Contracts that link the editor to its parsers. A parser turns text and a position into a result.
 * The result supplies completion words, help and replacement. A dictionary answers child names and
 * help for a path of names.
 */
namespace Editor
{
    public interface IIntelisenceDictionary
    {
        string[] GetChild(string[] cls);
        string GetHelp(string[] cls);
    }

    interface IParseResult
    {
        bool IsShowIntelisence();
        string GetHelp();
        string[] GetPickupList();
        string GetWord();
        string Text { get;}
        int Replace(string selectedItem);
    }

    interface IParseResult_old
    {
        string GetWord(int currentIndex);
        string GetClassBeforeAt(int currentIndex);
        string GetClassNameWithMethod(int currentIndex);
        /// <summary>
        /// 元テキストにおける、クラスの文字を互い位置と文字列の長さを返す
        /// </summary>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        TextRange GetWordRange(int currentIndex);
        string Text { get; }
        void Replace(int index, string updateText);
    }

    interface IPythonParser
    { 
        IParseResult Parse(string text, int index);
    }
}

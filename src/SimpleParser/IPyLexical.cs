/*
 * Contract shared by sentence blocks and words: their text, their length, and a containment
 * lookup.
 */
namespace Editor.SimpleParser
{
    interface IPyLexical
    {
        string Text { get; }
        int TextCount { get; }

        bool Contains(IPyLexical lex);
    }
}

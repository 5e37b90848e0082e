/*
 * Contract for a lexical item that reports its text and its length.
 */
namespace Editor.DefaultParser
{
    interface ILexical
    {
        int Length { get; }
        string Text { get; }

    }
}

/*
 * Keeps an append-only list of entered commands and a cursor that walks over it.
 * CommandListHistory owns the strings, and each iterator holds a reference to it, so commands
 * added later are visible without creating a new iterator. Each move clamps the iterator's
 * position to the list's bounds. GetValue returns an empty string for a position outside the list,
 * which happens on an empty history, where the end iterator starts at -1.
 */
using System;
using System.Collections.Generic;

namespace Editor
{
    class CommandListHistoryIterator
    {
        readonly CommandListHistory _history;

        int _position;

        internal CommandListHistoryIterator(CommandListHistory history)
        {
            _history = history;
        }

        internal CommandListHistoryIterator(CommandListHistory history,bool isEnd)
        {
            if (isEnd)
            {
                _history = history;
                // Starts on the newest command; on an empty history this is -1, which GetValue
                // treats as out of range.
                _position = _history.Count - 1;
            }
            else
                _history = history;
        }

        internal string GetValue()
        {
            if (_position < 0||_history.Count<=_position)
            {
                return "";
            }
            else
            {
                return _history[_position];
            }
        }

        internal void Increment()
        {
            _position++;
            // Stops on the last entry instead of running past it; with an empty list this sets the
            // position to -1.
            if (_position >= _history.Count)
            {
                _position = _history.Count-1;
            }
        }

        internal void Decrement()
        {
            _position--;
            // Clamps to 0 even on an empty list, where GetValue still returns an empty string.
            if (_position < 0)
            {
                _position = 0;
            }

        }

        internal bool IsEnd()
        {
            // Also true on an empty history, where Count - 1 is -1.
            return _position >= _history.Count - 1;
        }
        internal bool IsBegin()
        {
            return _position <= 0;
        }


    }
    class CommandListHistory
    {
        List<string> _list = new List<string>();

        internal void Add(string command)
        {
            _list.Add(command);
        }

        internal string this[int index]
        {
            get { return _list[index]; }
        }

        internal int Count
        {
            get { return _list.Count ; }
        }

        internal CommandListHistoryIterator GetBeginIterator()
        {
            return new CommandListHistoryIterator(this);
        }

        internal CommandListHistoryIterator GetEndIterator()
        {
            return new CommandListHistoryIterator(this, true);
        }
    }
}

/*
 * A mutable start and end pair, with Length taken as End minus Start, so End is exclusive.
 */
namespace Editor
{
    internal struct TextRange
    {
        private int _start;
        private int _end;

        /// <summary>
        /// Nothing keeps End at or after Start, so Length can be negative.
        /// </summary>
        public int Length
        {
            get { return _end - _start; }
        }

        public int End
        {
            get { return _end; }
            set { _end = value; }
        }


        public int Start
        {
            get { return _start; }
            set { _start = value; }
        }
    }
}

/*
 * A MemoryStream that raises Wrote each time the Write(byte[], int, int) override stores data, so
 * a listener can react to output written into it.
 */
using System;
using System.IO;

namespace Editor
{
    public class EventMemoryStream : MemoryStream
    {
        public event EventHandler Wrote;

        private void OnWrote()
        {
            if (Wrote != null)
            {
                Wrote(this, new EventArgs());
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
            // Raised after the base write, so handlers already see the new bytes in the stream.
            OnWrote();
        }
    }
}

/*
 * Reads the caret position through the Win32 GetCaretPos call and returns it as a
 * System.Drawing.Point.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Editor
{
    internal static class Win32
    {
        [DllImport("user32.dll", EntryPoint = "GetCaretPos")]
        private static extern uint GetCaretPos(ref PointAPI caretPoint);

        internal static System.Drawing.Point GetCaretPosition()
        {
            PointAPI caretPos = new PointAPI();
            // The return value is ignored, so on failure the zeroed struct yields (0, 0).
            GetCaretPos(ref caretPos);
            return new System.Drawing.Point((int)caretPos.x, (int)caretPos.y);
        }

        public struct PointAPI
        {
            public uint x;
            public uint y;
            public PointAPI(uint x, uint y) { this.x = x; this.y = y; }
        }


    }
}

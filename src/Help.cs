/*
 * A borderless tooltip form that draws the help text and resizes itself to fit it. It sits just
 * above a base point, shifted by the caret position. SetText triggers a repaint, and the paint
 * handler measures the text and resizes the form when the size changed. The resize handler then
 * moves the form back above the base point.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Editor {
    public partial class Help : Form {
        string _text = "";
        SizeF _lastSize = new SizeF(0.0f,0.0f);
        Point _basePoint = new Point(0,0);

        public Help() {
            InitializeComponent();
        }

        public void SetText(string text) {
            _text = text;
            Invalidate();
        }

        private void Help_Paint(object sender, PaintEventArgs e) {
            Font font = new System.Drawing.Font("MS UI Gothic", 9f, System.Drawing.FontStyle.Regular);
            SizeF size = e.Graphics.MeasureString(_text, font);
            // Width and Height are set only when the measured size differs from the last one, so
            // repeated paints of the same text leave the form alone. The +1 covers the fraction
            // lost when the float size is truncated.
            if (size != _lastSize) {
                Width = (int)size.Width + 1;
                Height = (int)size.Height + 1;
                _lastSize = size;
            }
            e.Graphics.DrawString(_text
                , font, Brushes.Black, 0, 0);
            font.Dispose();
        }

        internal void SetWindowPos(Point point) {
            Point p=Win32.GetCaretPosition();
            // Only X gets the caret offset; Y is taken from the given point.
            _basePoint = new Point(point.X + p.X, point.Y);
            // Applies the new base point at once instead of waiting for a size change.
            Help_SizeChanged(null, null);
        }

        private void Help_Load(object sender, EventArgs e) {
        }

        private void Help_SizeChanged(object sender, EventArgs e) {
            Left = _basePoint.X;
            // Keeps the bottom edge 3 pixels above the base point, so taller text grows the form
            // upward.
            Top = _basePoint.Y - Height - 3;
        }

    }
}

// Stand-in for the outside MB.Controls.ColorSlider control, which no package registry serves:
// only the members that MediaPlayer.Player sets and reads, written from those calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MB.Controls
{
    /// <summary>
    /// A horizontal slider over a Value from 0 to 100 that shows the elapsed part and a selection.
    /// </summary>
    public class ColorSlider : Control
    {
        private int _value;
        private bool _dragging;

        public event EventHandler ValueChanged;

        public Color BarInnerColor { get; set; }
        public Color ElapsedInnerColor { get; set; }
        public Color ElapsedOuterColor { get; set; }
        public Color SelectionInnerColor { get; set; }
        public Color SelectionOuterColor { get; set; }
        public Color ThumbInnerColor { get; set; }
        public Color ThumbPenColor { get; set; }
        public Size BorderRoundRectSize { get; set; }
        public Size ThumbRoundRectSize { get; set; }
        public int ThumbSize { get; set; }
        /// <summary>
        /// These are only stored: this stub has no keyboard handling, whereas the library's
        /// ColorSlider moves Value by SmallChange and LargeChange on arrow and page keys.
        /// </summary>
        public uint SmallChange { get; set; }
        public uint LargeChange { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionStop { get; set; }

        public int Value
        {
            get { return _value; }
            set
            {
                // A value outside 0 to 100 is clamped here, whereas the library's ColorSlider
                // throws ArgumentOutOfRangeException outside its Minimum and Maximum.
                int v = Math.Max(0, Math.Min(100, value));
                if (v == _value) return;
                _value = v;
                Invalidate();
                if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        public ColorSlider()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            ThumbSize = 8;
        }

        private int xOf(int value)
        {
            return ThumbSize / 2 + (Width - ThumbSize) * value / 100;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int barTop = Height / 2 - 2;
            using (Brush bar = new SolidBrush(BarInnerColor))
            using (Brush elapsed = new SolidBrush(ElapsedOuterColor))
            using (Brush selection = new SolidBrush(SelectionInnerColor))
            using (Pen selectionPen = new Pen(SelectionOuterColor))
            using (Brush thumb = new SolidBrush(ThumbInnerColor))
            using (Pen thumbPen = new Pen(ThumbPenColor))
            {
                g.FillRectangle(bar, xOf(0), barTop, xOf(100) - xOf(0), 4);
                g.FillRectangle(elapsed, xOf(0), barTop, xOf(_value) - xOf(0), 4);
                Rectangle rcSel = new Rectangle(xOf(SelectionStart), barTop - 1, Math.Max(0, xOf(SelectionStop) - xOf(SelectionStart)), 6);
                g.FillRectangle(selection, rcSel);
                g.DrawRectangle(selectionPen, rcSel);
                Rectangle rcThumb = new Rectangle(xOf(_value) - ThumbSize / 2, 0, ThumbSize, Height - 1);
                g.FillRectangle(thumb, rcThumb);
                g.DrawRectangle(thumbPen, rcThumb);
            }
        }

        private void moveTo(int x)
        {
            Value = (int)Math.Round(100.0 * (x - ThumbSize / 2) / Math.Max(1, Width - ThumbSize));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _dragging = e.Button == MouseButtons.Left;
            if (_dragging) moveTo(e.X);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragging) moveTo(e.X);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _dragging = false;
            base.OnMouseUp(e);
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalvavio.Windows.Forms
{
    /// <summary>
    /// The base of the view's two scrollbars.  A scrollbar lies along an edge of the control and is shown
    /// only while the Client elements reach past the view that way; Value is how far they are scrolled.
    /// Pressing or dragging on it scrolls so that the thumb centres on the pointer.
    /// </summary>
    public abstract class ScrollbarElement : UIElement
    {
        public const int Thickness = 16;

        private int value;

        protected abstract bool Vertical { get; }

        public int Value
        {
            get { return value; }
            set
            {
                this.value = Math.Max(0, Math.Min(value, Maximum));
                dayView.Invalidate();
            }
        }

        /// <summary>
        /// How far the Client elements reach past the view.
        /// </summary>
        public int Maximum
        {
            get
            {
                Rectangle view = dayView.InternalClientRectangle;
                return Vertical ? dayView.HeaderHeight + dayView.hourBar.Bounds.Height - view.Height
                    : dayView.apptGridElement.Bounds.Right - view.Width;
            }
        }

        public override void DrawTo(Graphics g, Rectangle clipArea)
        {
            if (bounds.IsEmpty)
                return;
            g.FillRectangle(SystemBrushes.ScrollBar, bounds);
            ControlPaint.DrawButton(g, ThumbBounds(), ButtonState.Normal);
        }

        private Rectangle ThumbBounds()
        {
            Rectangle view = dayView.InternalClientRectangle;
            int track = Vertical ? bounds.Height : bounds.Width;
            int viewLength = Vertical ? view.Height : view.Width;
            int length = Math.Max(Thickness, track * viewLength / (viewLength + Maximum));
            int position = value * (track - length) / Math.Max(1, Maximum);

            return Vertical ? new Rectangle(bounds.X, bounds.Y + position, Thickness, length)
                : new Rectangle(bounds.X + position, bounds.Y, length, Thickness);
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            ScrollTo(e);
            return true;
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                ScrollTo(e);
            return true;
        }

        private void ScrollTo(MouseEventArgs e)
        {
            Rectangle thumb = ThumbBounds();
            int track = Vertical ? bounds.Height - thumb.Height : bounds.Width - thumb.Width;
            int position = Vertical ? e.Y - bounds.Top - (thumb.Height / 2) : e.X - bounds.Left - (thumb.Width / 2);

            Value = position * Maximum / Math.Max(1, track);
        }

        public override void OnElementBoundsChanged(UIElement element, Rectangle oldBounds)
        {
            Size client = dayView.ClientSize;
            Rectangle other = (Vertical ? (UIElement)dayView.hScrollbar : dayView.vScrollbar).Bounds;
            Rectangle newBounds = Rectangle.Empty;

            if (Vertical && dayView.HeaderHeight + dayView.hourBar.Bounds.Height > client.Height - other.Height)
                newBounds = new Rectangle(client.Width - Thickness, 0, Thickness, client.Height - other.Height);
            else if (!Vertical && dayView.apptGridElement.Bounds.Right > client.Width - other.Width)
                newBounds = new Rectangle(0, client.Height - Thickness, client.Width - other.Width, Thickness);

            if (newBounds != bounds)
                Bounds = newBounds;

            // Keep the scroll position within the new range.
            Value = value;
        }

        public override BoundsType BoundsType
        {
            get { return BoundsType.NonClient; }
        }
    }

    /// <summary>
    /// The scrollbar along the right edge, shown while the Client elements are taller than the view.
    /// </summary>
    public class VerticalScrollbarElement : ScrollbarElement
    {
        protected override bool Vertical
        {
            get { return true; }
        }
    }

    /// <summary>
    /// The scrollbar along the bottom edge, shown while the Client elements are wider than the view.
    /// </summary>
    public class HorizontalScrollbarElement : ScrollbarElement
    {
        protected override bool Vertical
        {
            get { return false; }
        }
    }
}

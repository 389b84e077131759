using System.Drawing;
using System.Windows.Forms;

namespace Dalvavio.Windows.Forms
{
    /// <summary>
    /// Where an element's bounds lie: Client elements in the scrolled area below the header,
    /// NonClient elements in the control's own coordinates.
    /// </summary>
    public enum BoundsType
    {
        Client,
        NonClient
    }

    /// <summary>
    /// A part of the DayView that lays itself out, draws itself, and handles the input that the view
    /// hands it.  Each element hears of the view's changes and of the other elements' new bounds.
    /// </summary>
    public abstract class UIElement
    {
        protected Rectangle bounds;
        protected DayView dayView;
        protected IUiManager owner;

        /// <summary>
        /// The element's area.  Setting it tells the other elements.
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
            set
            {
                Rectangle oldBounds = bounds;
                bounds = value;
                dayView.OnElementBoundsChanged(this, oldBounds);
            }
        }

        /// <summary>
        /// The view that owns the element.
        /// </summary>
        public virtual IUiManager Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                dayView = (DayView)value;
            }
        }

        public abstract BoundsType BoundsType { get; }

        public abstract void DrawTo(Graphics g, Rectangle clipArea);

        public virtual bool HitTest(Point testPoint)
        {
            return bounds.Contains(testPoint);
        }

        public virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        public virtual void OnKeyPress(KeyPressEventArgs e)
        {
        }

        public virtual void OnMouseCaptureChanged(bool hasCapture)
        {
        }

        /// <summary>
        /// Returns true to take the mouse until its button is up.
        /// </summary>
        public virtual bool OnMouseDown(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseMove(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseUp(MouseEventArgs e)
        {
            return false;
        }

        public virtual void OnMouseLeave()
        {
        }

        /// <summary>
        /// Called when a property of the view that changes how the element looks is set.
        /// </summary>
        public virtual void OnStyleChanged(string key)
        {
        }

        /// <summary>
        /// Called when another element's bounds change, or with a null element when the view is resized.
        /// </summary>
        public virtual void OnElementBoundsChanged(UIElement element, Rectangle oldBounds)
        {
        }

        /// <summary>
        /// Called when a property of the view is set.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
        }
    }
}

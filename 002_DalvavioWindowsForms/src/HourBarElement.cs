/*
 * Draws the hour labels beside the grid and keeps the element's size in step with the view's hour
 * range and slot settings. SetBounds recomputes the height when one of the listed properties
 * changes or the view is resized, then asks the owner to redraw. DrawTo paints one row per hour,
 * each hourHeight tall.
 */
using System.Drawing;

namespace Dalvavio.Windows.Forms
{
    /// <summary>
    /// This element draws the hour labels left of the grid, a row for each hour from StartHour to
    /// EndHour.  Its height is the grid's.
    /// </summary>
    public class HourBarElement : UIElement
    {
        public override void DrawTo(Graphics g, Rectangle clipArea)
        {
            g.FillRectangle(SystemBrushes.Control, bounds);
            int hourHeight = dayView.SlotsPerHour * dayView.TimeSlotHeight;

            // The loop includes EndHour, so 8 to 17 draws ten rows, matching the height that
            // SetBounds gives.
            for (int hour = dayView.StartHour; hour <= dayView.EndHour; hour++)
            {
                int y = bounds.Top + ((hour - dayView.StartHour) * hourHeight);
                string label = hour.ToString("00") + ":00";

                // Right-align the label against the grid.
                int width = StringTools.MeasureDisplayStringWidth(g, label, dayView.Font);
                // Leaves 6 pixels between the label and the right edge, and 2 below the hour line.
                g.DrawString(label, dayView.Font, SystemBrushes.ControlText, bounds.Right - width - 6, y + 2);
                g.DrawLine(SystemPens.ControlDark, bounds.Left + 4, y, bounds.Right - 4, y);
            }
        }

        public override void OnElementBoundsChanged(UIElement element, Rectangle oldBounds)
        {
            // A null element means the view itself was resized.
            if (element == null)
                SetBounds();
        }

        public override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "TimeSlotHeight":
                case "HourLabelWidth":
                case "SlotsPerHour":
                case "StartHour":
                case "EndHour":
                    SetBounds();
                    break;
            }
        }

        private void SetBounds()
        {
            // For hours 8 to 17 with two 15 pixel slots per hour: 10 × 2 × 15 = 300. Setting
            // Bounds reports the change to the view before the redraw is requested.
            Bounds = new Rectangle(0, 0, dayView.HourLabelWidth, (dayView.EndHour - dayView.StartHour + 1) * dayView.SlotsPerHour * dayView.TimeSlotHeight);

            owner.TriggerVisualUpdateFor(this);
        }

        public override BoundsType BoundsType
        {
            get { return BoundsType.Client; }
        }
    }
}

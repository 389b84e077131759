/*
 * Draws the row of day captions above the grid as button-like cells. Each cell takes the grid's
 * column width so it stands over a grid column. With a DayList, the captions come from each row's
 * HeaderTextField. Otherwise each caption is a date counted from StartDate, one day per column.
 * The header lies in the non-client area and follows the client width and HeaderHeight.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace Dalvavio.Windows.Forms
{
    public class HeaderElement : UIElement
    {
        /// <summary>
        /// Snaps the header's width to a whole number of columns. For example, width 300,
        /// MinDayWidth 100 and 5 days give 60, which is raised to 100, so the width becomes 500.
        /// </summary>
        private void HorizontalLayoutChanged()
        {
            // Make sure the day column width is not smaller than our defined minumum.
            int dayColumnWidth = bounds.Width / dayView.DaysToShow;
            if (dayColumnWidth < dayView.MinDayWidth)
            {
                dayColumnWidth = dayView.MinDayWidth;
            }
            Bounds = new Rectangle(Bounds.Left, Bounds.Top, dayColumnWidth * dayView.DaysToShow, dayView.HeaderHeight);

            // Force a redraw on the entire headerElement.
            Owner.TriggerVisualUpdateFor(this);
        }

        public override void DrawTo(Graphics g, Rectangle clipArea)
        {
            // The columns are the grid's, so that they stand over its columns.
            int dayColumnWidth = dayView.apptGridElement.Bounds.Width / dayView.DaysToShow;

            // Make sure the day column width is not smaller than our defined minumum.
            if (dayColumnWidth < dayView.MinDayWidth)
            {
                dayColumnWidth = dayView.MinDayWidth;
            }

            Rectangle rect = new Rectangle(bounds.Left, bounds.Top, dayColumnWidth, dayView.HeaderHeight);

            DateTime day = dayView.StartDate;

            StringFormat sFmt = new StringFormat();
            sFmt.Alignment = StringAlignment.Center;
            sFmt.FormatFlags = StringFormatFlags.NoWrap;
            sFmt.LineAlignment = StringAlignment.Center;

            // With a DayList, one cell is drawn per row, so the cell count follows the row count,
            // not DaysToShow.
            if (dayView.DayList != null)
            {
                foreach (DataRowView dayRow in dayView.DayList)
                {
                    ControlPaint.DrawButton(g, rect, ButtonState.Inactive);
                    ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Etched);
                    g.DrawString(dayRow[dayView.HeaderTextField].ToString(), dayView.Font, SystemBrushes.WindowText, rect, sFmt);
                    rect.X += dayColumnWidth;
                }
            }
            else
            {
                for (int i = 0; i < dayView.DaysToShow; i++)
                {
                    ControlPaint.DrawButton(g, rect, ButtonState.Inactive);
                    ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Etched);
                    // Shows the weekday name, two-digit day and month name in the current culture.
                    g.DrawString(day.ToString("dddd dd MMMM"), dayView.Font, SystemBrushes.WindowText, rect, sFmt);
                    rect.X += dayColumnWidth;
                    day = day.AddDays(1);
                }
            }
            sFmt.Dispose();
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void OnMouseCaptureChanged(bool hasCapture)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void OnStyleChanged(string key)
        {
            switch (key)
            {
                // These keys change the header's position or height, so it is rebuilt from the
                // client area.
                case "HourLabelWidth":
                case "HeaderHeight":
                    SetBounds();
                    break;

                case "DaysToShow":
                case "MinDayWidth":
                    HorizontalLayoutChanged();
                    break;
            }
        }

        public override void OnElementBoundsChanged(UIElement element, System.Drawing.Rectangle oldBounds)
        {
            // The header follows both scrollbars because they change the client width it spans.
            if ((element == null) || (element is VerticalScrollbarElement) || (element is HorizontalScrollbarElement))
                SetBounds();
        }

        private void SetBounds()
        {
            Bounds = new Rectangle(dayView.HourLabelWidth, 0, dayView.InternalClientRectangle.Width - dayView.HourLabelWidth, dayView.HeaderHeight);

            // Force a redraw on the entire headerElement.
            Owner.TriggerVisualUpdateFor(this);
        }

        public override BoundsType BoundsType
        {
            get { return BoundsType.NonClient; }
        }

        public override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "DaysToShow":
                case "StartDate":
                    // Captions are computed while drawing, so a redraw is enough.
                    owner.TriggerVisualUpdateFor(this);
                    break;
            }
        }
    }
}

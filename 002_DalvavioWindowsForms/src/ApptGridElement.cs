/*
 * Paints the day-by-slot grid behind the appointments and converts between times, slot numbers and
 * pixel coordinates for itself and AppointmentsElement. Minutes are minutes of the day, slots are
 * counted from StartHour, and a coordinate is slot number times TimeSlotHeight, so StartHour sits
 * at y 0. A mouse press and a left-button drag set the view's selection within one day, and a key
 * press passes the typed character to the view's AddNew. SetBounds sizes the grid from the view
 * width and the hour bar's height whenever layout properties change.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Dalvavio.Windows.Forms
{
    /// <summary>
    /// This elements displays the gridlines showing multiple days containing a series of hours and slots.
    /// It also handles the click display for any new appointments being added.
    /// </summary>
    public class ApptGridElement : UIElement
    {
        /// <summary>
        /// The time under the pointer at mouse down. It stays fixed while dragging extends the
        /// selection up or down from it.
        /// </summary>
        private DateTime selectionAnchor;

        public ApptGridElement()
        {
        }

        public override void DrawTo(Graphics g, Rectangle clipArea)
        {
            // Determine the width of the columns
            int dayColumnWidth = bounds.Width / dayView.DaysToShow;

            // Make sure the day column width is not smaller than our defined minumum.
            if (dayColumnWidth < dayView.MinDayWidth)
            {
                dayColumnWidth = dayView.MinDayWidth;
            }

            // Steps through calendar days from StartDate in step with the columns. It is used only
            // to decide which column shows the selection.
            DateTime current = dayView.StartDate;
            for (int i = 0; i < dayView.DaysToShow; i++)
            {
                Rectangle dayBounds = new Rectangle(bounds.Left + (dayColumnWidth * i), bounds.Top, dayColumnWidth, bounds.Height);
                SolidBrush brush = new SolidBrush(dayView.HourColor);
                try
                {
                    g.FillRectangle(brush, dayBounds);
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }
                brush = new SolidBrush(dayView.WorkingHourColor);
                try
                {
                    // Overlays the working hours on the column's base HourColor fill.
                    DrawHourRange(g, clipArea, brush, dayView.WorkingHourStart, dayView.WorkingHourEnd, dayBounds, false);
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }
                // The selection is drawn only in the column whose date equals the selection's
                // start date.
                if (dayView.SelectionType == SelectionTypes.All && current.Date == dayView.SelectionStart.Date)
                {
                    DrawHourRange(g, clipArea, SystemBrushes.Highlight, dayView.SelectionStart, dayView.SelectionEnd, dayBounds, true);
                }
                // Draws one line per slot boundary, from StartHour to the end of EndHour. Lines on
                // whole hours use the hour pen. For example, StartHour 8, EndHour 17 and 2 slots
                // per hour give h from 16 to 36: 21 lines, 11 of them hour lines.
                for (int h = dayView.StartHour * dayView.SlotsPerHour; h <= (dayView.EndHour + 1) * dayView.SlotsPerHour; h++)
                {
                    int y = dayBounds.Top + ((h - dayView.StartHour * dayView.SlotsPerHour) * dayView.TimeSlotHeight);
                    Pen pen = new Pen(h % dayView.SlotsPerHour == 0 ? dayView.HourSeparatorColor : dayView.TimeSlotSeparatorColor,
                        h % dayView.SlotsPerHour == 0 ? dayView.HourSeparatorWidth : dayView.TimeSlotSeparatorWidth);
                    try
                    {
                        g.DrawLine(pen, dayBounds.Left, y, dayBounds.Right, y);
                    }
                    finally
                    {
                        if (pen != null)
                            pen.Dispose();
                    }
                }
                // Paints a white grip column at each day's left edge, the width of the appointment
                // grip strip.
                brush = new SolidBrush(Color.White);
                try
                {
                    g.FillRectangle(brush, dayBounds.Left, dayBounds.Top - 1, dayView.AppointmentGripWidth, dayBounds.Height);
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }
                Pen gripPen = new Pen(Color.Black);
                try
                {
                    g.DrawRectangle(gripPen, dayBounds.Left, dayBounds.Top - 1, dayView.AppointmentGripWidth, dayBounds.Height);
                }
                finally
                {
                    if (gripPen != null)
                        gripPen.Dispose();
                }
                current = current.AddDays(1);
            }
        }
        /// <summary>
        /// Fills the band from start to end on the given column. The top is floored to a slot and
        /// the bottom ceiled to a slot. A range that collapses to zero height is extended by one
        /// slot, so an empty selection is still visible.
        /// </summary>
        private void DrawHourRange(Graphics g, Rectangle clipArea, Brush brush, DateTime start, DateTime end, Rectangle rect, bool drawBorder)
        {
            int top = CoordinateFromMinute(MinutesFromDateTime(start), false);
            int height = CoordinateFromMinute(MinutesFromDateTime(end), true) - top;
            if(height == 0)
                height = CoordinateFromMinute(MinutesFromDateTime(end) + dayView.MinutesPerSlot, true)  - top;
            Rectangle selectionRect = new Rectangle(rect.Left, top, rect.Width, height);
            g.FillRectangle(brush, selectionRect);
            if (drawBorder)
                g.DrawRectangle(SystemPens.WindowFrame, selectionRect);
        }

        /// <summary>
        /// Compares floored slots: true when the first time's slot is before the second's, or when
        /// all three share one slot. With 30-minute slots from 8:00, (9:40, 10:00, 9:00) gives 3
        /// &lt; 4, true. (10:00, 10:00, 9:00) gives 4, 4, 2, false. (10:00, 10:10, 10:00) gives 4,
        /// 4, 4, true.
        /// </summary>
        internal bool DatesOverlap(DateTime startTime, DateTime endTime, DateTime startTime2)
        {
            int slot = SlotFromDate(MinutesFromDateTime(startTime), false);
            int slot2 = SlotFromDate(MinutesFromDateTime(endTime), false);
            int slot3 = SlotFromDate(MinutesFromDateTime(startTime2), false);

            return (slot < slot2 || (slot == slot2 && slot2 == slot3));
        }

        /// <summary>
        /// Drops the date and seconds. For example, 14:35:50 gives 875.
        /// </summary>
        internal int MinutesFromDateTime(DateTime dateTime)
        {
            return (dateTime.Hour * 60) + dateTime.Minute;
        }

        internal int SlotFromDate(DateTime dateTime, bool end)
        {
            return SlotFromDate(MinutesFromDateTime(dateTime), end);
        }

        /// <summary>
        /// Converts a minute of the day to a slot index counted from StartHour. With 30-minute
        /// slots, 2 slots per hour and StartHour 8, minute 555 (9:15) gives 18.5 − 16 = 2.5: slot 2
        /// for a start and 3 for an end. Times before StartHour give negative slots.
        /// </summary>
        internal int SlotFromDate(int minuteValue, bool end)
        {
            double slot = (double)minuteValue / dayView.MinutesPerSlot;

            // Normalize the slot for hours this type was configured for.
            slot -= dayView.StartHour * dayView.SlotsPerHour;

            if (end)
            {
                return (int)Math.Ceiling(slot);
            }
            return (int)Math.Floor(slot);
        }

        internal int CoordinateFromMinute(int minuteValue, bool end)
        {
            return CoordinateFromSlotNum(SlotFromDate(minuteValue, end));
        }

        /// <summary>
        /// Relative to the element's top, not to the screen or the control.
        /// </summary>
        internal int CoordinateFromSlotNum(int slotNum)
        {
            return slotNum * dayView.TimeSlotHeight;
        }

        #region Keyboard Handlers

        public override void OnKeyPress(KeyPressEventArgs e)
        {
            // The typed character becomes a one-character string passed to the view's AddNew.
            dayView.AddNew(new string(e.KeyChar, 1));
        }

        #endregion

        #region Mouse Handlers


        public override void OnMouseCaptureChanged(bool hasCapture)
        {
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A press starts an empty selection at the slot under the pointer and anchors further
            // dragging there.
            dayView.SelectionStart = dayView.SelectionEnd = selectionAnchor = DateTimeFromCoords(e.X, e.Y);
            // The day ID comes from the DayList row at the clicked column's index.
            dayView.SelectionDayID = dayView.DayList[GetDayFromCoordinate(e.X)][dayView.HeaderIDField];
            return true;
        }
        public override bool OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                DateTime newSelEnd = DateTimeFromCoords(e.X, e.Y);
                // Drags that cross into another day's column are ignored, so a selection never
                // spans days.
                if (newSelEnd.DayOfYear == selectionAnchor.DayOfYear && newSelEnd.Year == selectionAnchor.Year)
                {
                    // Dragging above the anchor keeps the anchor's slot in the selection by ending
                    // one slot after it. With anchor 9:00 and 30-minute slots, a pointer at 8:00
                    // gives 8:00–9:30 and a pointer at 10:00 gives 9:00–10:30.
                    if (newSelEnd < selectionAnchor)
                    {
                        dayView.SelectionEnd = selectionAnchor.AddMinutes(dayView.MinutesPerSlot);
                        dayView.SelectionStart = newSelEnd;
                    }
                    else
                    {
                        dayView.SelectionStart = selectionAnchor;
                        dayView.SelectionEnd = newSelEnd.AddMinutes(dayView.MinutesPerSlot);
                    }
                }
            }
            return true;
        }

        #endregion

        internal DateTime DateTimeFromCoords(int x, int y)
        {
            // The column index picks the date, and the slot under y is added to StartHour. With
            // StartHour 8, 30-minute slots and y in slot 3, the result is that date at 9:30.
            DateTime dtRet = dayView.StartDate.Date.AddDays(GetDayFromCoordinate(x));
            return dtRet.AddMinutes(dayView.StartHour * 60 + (GetSlotNumFromCoordinate(y) * dayView.MinutesPerSlot));
        }

        /// <summary>
        /// Returns the minute value of the slot closest to the coordinate given.
        /// </summary>
        internal int MinutesFromCoords(int y)
        {
            // Same as DateTimeFromCoords without the date part.
            return dayView.StartHour * 60 + (GetSlotNumFromCoordinate(y) * dayView.MinutesPerSlot);
        }

        /// <summary>
        /// Converts the coordinate to a slot number from 0 to SlotsPerDay-1.
        /// </summary>
        private int GetSlotNumFromCoordinate(int yCoord)
        {
            // The y value is clamped into the element's height before dividing. For example, y 47
            // with 20-pixel slots gives slot 2.
            yCoord = yCoord - bounds.Y;
            return (int)Math.Floor(Math.Max(Math.Min(yCoord, bounds.Height), 0) / (double)dayView.TimeSlotHeight);
        }

        /// <summary>
        /// Converts the X coordinate to a day number from 0 to NumberOfDays-1.
        /// </summary>
        private int GetDayFromCoordinate(int xCoord)
        {
            // Uses the same clamped column width as DrawTo so hit columns match painted ones.
            int dayColumnWidth = bounds.Width / dayView.DaysToShow;

            // Make sure the day column width is not smaller than our defined minumum.
            if (dayColumnWidth < dayView.MinDayWidth)
            {
                dayColumnWidth = dayView.MinDayWidth;
            }

            xCoord = xCoord - bounds.X;
            
            return xCoord / dayColumnWidth;
        }

        public override void OnStyleChanged(string key)
        {
            switch (key)
            {
                // These keys change only colours or line widths, so a redraw is enough.
                case "TimeSlotSeparatorWidth":
                case "HourSeparatorWidth":
                case "HourColor":
                case "WorkingHourColor":
                case "HourSeparatorColor":
                case "TimeSlotSeparatorColor":
                case "AppointmentGripWidth":
                    owner.TriggerVisualUpdateFor(this);
                    break;
                // These keys change the grid's position or width, so the bounds are recomputed.
                case "HourLabelWidth":
                case "MinDayWidth":
                    SetBounds();
                    break;
            }
        }

        public override void OnElementBoundsChanged(UIElement element, System.Drawing.Rectangle oldBounds)
        {
            // The grid's width depends on the client area, which the vertical scrollbar affects.
            if ((element == null) || (element is VerticalScrollbarElement))
                SetBounds();
        }

        public override BoundsType BoundsType
        {
            get { return BoundsType.Client; }
        }

        public override IUiManager Owner
        {
            get
            {
                return base.Owner;
            }
            set
            {
                base.Owner = value;

                // Set this to focused and topmost (rendering order)
                owner.FocusedElement = this;
            }
        }

        public override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                // These properties change the grid's size or the number of rows or columns, so the
                // bounds are recomputed.
                case "TimeSlotHeight":
                case "HourLabelWidth":
                case "SlotsPerHour":
                case "StartHour":
                case "EndHour":
                case "DaysToShow":
                    SetBounds();
                    break;
                // These properties change only what is painted, so the grid is redrawn.
                case "SelectionType":
                case "SelectionStart":
                case "SelectionEnd":
                case "WorkingHourStart":
                case "WorkingHourEnd":
                    owner.TriggerVisualUpdateFor(this);
                    break;
            }
        }


        private void SetBounds()
        {
            // The columns widen to fill the view, as the header's do; MinDayWidth is their minimum.
            Bounds = new Rectangle(dayView.HourLabelWidth, 0, Math.Max(dayView.DaysToShow * dayView.MinDayWidth, dayView.InternalClientRectangle.Width - dayView.HourLabelWidth), dayView.hourBar.Bounds.Height);

            // Force a redraw on the entire ApptGridElement.
            owner.TriggerVisualUpdateFor(this);
        }
    }
}

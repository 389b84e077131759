/*
 * Lays out, draws and lets the user drag or resize the appointments shown in the visible day
 * columns. CalculateAppointmentPositions takes the appointments whose DayID matches a day's
 * DayList row and sorts them by start. It groups them into runs of overlapping appointments and
 * hands each run to PositionAppointments, which stores a pixel rectangle in each appointment's
 * Bounds using the grid element's minute, slot and coordinate conversions. DrawTo and HitTest only
 * read those stored rectangles. The mouse handlers act on the appointment that HitTest last found
 * and rewrite its dates during a left-button drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using Dalvavio.Windows.Forms;
namespace Dalvavio.Windows.Forms
{
    /// <summary>
    /// This element is responsible for measuring, displaying, and allowing manipulation of each
    /// appointment that is displayed.
    /// </summary>
    public class AppointmentsElement : UIElement
    {
        /// <summary>
        /// An array of lists of appointments to display for each day.
        /// Each index in the array is the visible day number starting at zero.
        /// </summary>
        private List<Appointment>[] appointmentsToDisplay;

        /// <summary>
        /// Where the pointer was inside the appointment when the drag began. For SizeBottom it
        /// instead holds the distance from the pointer to the appointment's bottom-right corner.
        /// </summary>
        private System.Drawing.Point dragStartPoint;
        /// <summary>
        /// The changing appointment's start and end as they were at mouse down.
        /// </summary>
        private DateTime oldStartDate, oldEndDate;
        /// <summary>
        /// The appointment that OnMouseMove edits. It is fixed at mouse down and does not follow
        /// later hit tests.
        /// </summary>
        private Appointment changingAppointment;
        /// <summary>
        /// What a left-button drag does: Move shifts both dates by the same amount, SizeTop changes
        /// only the start, SizeBottom changes only the end, and None leaves the appointment alone.
        /// </summary>
        protected enum AppointmentMouseOperation : byte
        {
            None,
            Move,
            SizeTop,
            SizeBottom
        }
        /// <summary>
        /// Chosen in OnMouseDown and reset to None when the left button is released.
        /// </summary>
        AppointmentMouseOperation mouseOperation;

        /// <summary>
        /// Gets the appointment that's currently selected.
        /// </summary>
        public Appointment SelectedAppointment { get { return hitTestAppointment; } }

        /// <summary>
        /// Handles the OnPaint override.  Draws all the appointments to the surface.
        /// </summary>
        public override void DrawTo(Graphics g, Rectangle clipArea)
        {
            // Draws day by day in list order, so where bounds overlap, the appointment drawn later
            // covers the earlier one.
            foreach (List<Appointment> appointments in appointmentsToDisplay)
            {
                foreach (Appointment appointment in appointments)
                {
                    Rectangle drawRect = appointment.Bounds;
                    StringFormat sFmt = new StringFormat();
                    sFmt.Alignment = StringAlignment.Near;
                    sFmt.LineAlignment = StringAlignment.Near;

                    // A locked appointment that is also the view's selected one gets a light-gray
                    // wave hatch over its colour. Every other appointment gets a plain fill.
                    if (appointment.Locked && appointment == dayView.SelectedAppointment)
                    {
                        HatchBrush brush = new HatchBrush(HatchStyle.Wave, Color.LightGray, appointment.Color);
                        try
                        {
                            g.FillRectangle(brush, appointment.Bounds);
                        }
                        finally
                        {
                            if (brush != null)
                                brush.Dispose();
                        }
                    }
                    else
                    {
                        SolidBrush sbrush = new SolidBrush(appointment.Color);
                        try
                        {
                            g.FillRectangle(sbrush, appointment.Bounds);
                        }
                        finally
                        {
                            if (sbrush != null)
                                sbrush.Dispose();
                        }
                    }
                    // The strip at the left, one pixel wider than AppointmentGripWidth, is painted
                    // in the border colour. GetMouseOperation treats this same strip as the Move
                    // handle.
                    Rectangle leftBounds = drawRect;
                    leftBounds.Width = dayView.AppointmentGripWidth + 1;
                    SolidBrush borderBrush = new SolidBrush(appointment.BorderColor);
                    try
                    {
                        g.FillRectangle(borderBrush, leftBounds);
                    }
                    finally
                    {
                        if (borderBrush != null)
                            borderBrush.Dispose();
                    }
                    Pen pen = new Pen(SystemColors.WindowFrame);
                    try
                    {
                        g.DrawRectangle(pen, drawRect);
                    }
                    finally
                    {
                        if (pen != null)
                            pen.Dispose();
                    }
                    // The text starts just past the grip strip so the title does not sit on top of
                    // it.
                    drawRect.X += dayView.AppointmentGripWidth;
                    g.DrawString(appointment.Title, dayView.Font, SystemBrushes.WindowText, drawRect, sFmt);
                    sFmt.Dispose();
                }
            }
        }


        /// <summary>
        /// Handles measuring and laying out of each appointment's rectangle.
        /// </summary>
        private void CalculateAppointmentPositions(int dayNum)
        {
            // Rebuilds this day's list and stores it in the array in one statement. The capacity
            // is the total appointment count, which is the most one day can receive.
            List<Appointment> displayAppointmentsForDay =
                appointmentsToDisplay[dayNum] = new List<Appointment>(dayView.Appointments.Count);

            foreach (Appointment appointment in dayView.Appointments)
            {
                // The match uses object Equals, so a DayID and a row value of different boxed
                // types (for example int against long) never match.
                if (appointment.DayID.Equals(dayView.DayList[dayNum][dayView.HeaderIDField]))
                {
                    displayAppointmentsForDay.Add(appointment);
                }
            }

            // Now that we have the appointments we are concerned with.
            displayAppointmentsForDay.Sort(AppointmentStartDateCompare);

            // nestedApptsList is the current run of mutually overlapping appointments, kept in the
            // left-to-right order PositionAppointments will use. maxSlots is the number of
            // side-by-side columns the run needs.
            List<Appointment> nestedApptsList = new List<Appointment>(4);
            // lastEndDate is the latest end seen in the run. nestedMinStart is the start of the
            // appointment that has that end; DatesOverlap needs it for the case where everything
            // falls in one slot.
            DateTime lastEndDate = DateTime.MinValue, nestedMinStart = DateTime.MinValue;
            int maxSlots = 0;

            foreach (Appointment appointment in displayAppointmentsForDay)
            {
                appointment.Nested = false;
                if (nestedApptsList.Count == 0)
                {
                    nestedApptsList.Add(appointment);
                    maxSlots = 1;
                }
                else
                {
                    // Checks whether the appointment still overlaps the run, in whole slots. With
                    // 30-minute slots from 8:00 and a run ending at 10:00 that began at 9:00, a
                    // start at 9:30 gives slot 3, which is before slot 4, so it joins the run. A
                    // start at 10:00 gives slot 4 = 4 but not slot 2, so the run closes.
                    if (dayView.apptGridElement.DatesOverlap(appointment.StartDate, lastEndDate, nestedMinStart))
                    {
                        bool couldNest = false;
                        // Looks for an earlier entry that this appointment starts after. The entry
                        // right after j must not already be nested, because a nested appointment
                        // shares j's column and would collide.
                        for (int j = 0; j < nestedApptsList.Count; ++j)
                        {
                            if (!dayView.apptGridElement.DatesOverlap(appointment.StartDate, nestedApptsList[j].EndDate, nestedApptsList[j].StartDate)
                                && (nestedApptsList.Count < j + 2 || !nestedApptsList[j + 1].Nested))
                            {
                                // Placed directly after entry j so that PositionAppointments keeps
                                // it in j's column, below j, instead of opening a new column.
                                nestedApptsList.Insert(j + 1, appointment);
                                appointment.Nested = true;
                                couldNest = true;
                                break;
                            }
                        }
                        // No gap was free in any column, so the appointment opens a new column at
                        // the right of the run.
                        if (!couldNest)
                        {

                            nestedApptsList.Add(appointment);
                            ++maxSlots;
                        }
                    }
                    else
                    {
                        // Layout nested appointments.
                        PositionAppointments(dayNum, nestedApptsList, maxSlots);
                        // Start the next sequence.
                        nestedApptsList.Clear();
                        nestedApptsList.Add(appointment);
                        maxSlots = 1;
                    }
                }
                // Tracks the run's latest end even when an appointment ends before an
                // earlier-started one, so later starts are tested against the true end of the run.
                if (appointment.EndDate > lastEndDate)
                {
                    lastEndDate = appointment.EndDate;
                    nestedMinStart = appointment.StartDate;
                }
            }
            // The last run is never closed inside the loop, so it is positioned here.
            if (nestedApptsList.Count != 0)
                PositionAppointments(dayNum, nestedApptsList, maxSlots);
        }

        /// <summary>
        /// Assigns Bounds to each appointment of one overlapping run, giving each column an equal
        /// share of the day's width. slotCount is never below 1 for a non-empty run.
        /// </summary>
        private void PositionAppointments(int dayNum, List<Appointment> appointments, int slotCount)
        {
            // Make sure the day column width is not smaller than our defined minumum.
            int dayWidth = bounds.Width / dayView.DaysToShow;
            // Uses the same column-width rule as the grid's DrawTo so appointments line up with
            // the painted day columns.
            if (dayWidth < dayView.MinDayWidth)
            {
                dayWidth = dayView.MinDayWidth;
            }

            // For example, dayWidth 200, 3 columns and AppointmentSpacing 4 give 200/3 = 66, minus
            // 4 = 62 pixels per column.
            int width = (dayWidth / slotCount) - dayView.AppointmentSpacing;
            int dayColLeft = Bounds.Left + (dayNum * dayWidth);
            for (int i = 0; i < appointments.Count; i++)
            {
                Appointment appointment = appointments[i];

                // The colour is reset on every layout, so whatever colour an appointment had
                // before is replaced by yellow, or light yellow when it is the view's selected
                // appointment.
                appointment.Color = Color.Yellow;

                if (dayView.SelectedAppointment == appointment)
                {
                    appointment.Color = Color.LightYellow;
                }
                
                // The top uses the floor of the start slot and the bottom uses the ceiling of the
                // end slot, so partial slots are covered. Only the time of day is used, not the
                // date.
                int y = dayView.apptGridElement.CoordinateFromMinute(
                    dayView.apptGridElement.MinutesFromDateTime(appointment.StartDate), false);
                int endY = dayView.apptGridElement.CoordinateFromMinute(
                    dayView.apptGridElement.MinutesFromDateTime(appointment.EndDate), true);
                // If start and end land on the same coordinate, the rectangle still gets one
                // TimeSlotHeight. For example, 9:00 to 9:00 with 20-pixel slots gives height 20
                // instead of 0.
                appointment.Bounds = new Rectangle(
                    dayColLeft + 6,
                    y,
                    width - 3,
                    (endY + (endY == y ? dayView.TimeSlotHeight : 0)) - y);

                // Moves one column right only when the next appointment overlaps this one. A
                // nested follower that starts after this one ends stays in the same column.
                if ((appointments.Count > i + 1)
                    && dayView.apptGridElement.DatesOverlap(appointments[i + 1].StartDate, appointment.EndDate, appointment.StartDate))
                    dayColLeft += width + dayView.AppointmentSpacing;
            }
        }

        /// <summary>
        /// Handles the reaction for new appointments being added.
        /// </summary>
        /// <param name="appointments"></param>
        internal void OnAppointmentsAdded(IList<Appointment> appointments)
        {
            // Recalculates only the visible days these appointments belong to.
            UpdateApptsIfNeeded(appointments);
        }

        /// <summary>
        /// Recalculates every visible day rather than only the appointment's current day, so a day
        /// the appointment has just left is laid out again too.
        /// </summary>
        internal void OnAppointmentDateRangeChanged(Appointment appointment, DateTime oldStartDate)
        {
            UpdateApptsIfNeeded(DaysFromStart(appointment));
        }

        /// <summary>
        /// Figures out which day (column) an appointment (at least a start date) should show up on
        /// based on the position of entries in dayView.DayList
        /// </summary>
        /// <returns>The day number given 0 meaning the start of the range</returns>
        private int DaysFromStart(Appointment appt)
        {
            // Returns the index of the first DayList row whose HeaderIDField value equals the
            // appointment's DayID, or -1 when no row matches.
            int ret = 0;
            bool foundIt = false;
            foreach (DataRowView rowView in dayView.DayList)
            {
                if (appt.DayID.Equals(rowView[dayView.HeaderIDField]))
                {
                    foundIt = true;
                    break;
                }
                ret++;
            }

            if (!foundIt)
            {
                ret = -1; 
            }
            return ret;
        }

        /// <summary>
        /// DayList may hold more rows than DaysToShow. Only the first DaysToShow indexes have a
        /// slot in appointmentsToDisplay, and -1 (no matching row) is rejected.
        /// </summary>
        private bool DayNumIsInVisibleRange(int dayNum)
        {
            return dayNum >= 0 && dayNum < dayView.DaysToShow;
        }

        /// <summary>
        /// Handles the reaction for appointments being removed from the control.
        /// </summary>
        internal void OnAppointmentsRemoved(IList<Appointment> appointments)
        {
            // Uses each removed appointment's DayID to find the days that need a new layout.
            UpdateApptsIfNeeded(appointments);
        }

        /// <summary>
        /// Recalculates only our internal appointment bounds if their days are in the currently visible range.
        /// </summary>
        private void UpdateApptsIfNeeded(IList<Appointment> appointments)
        {
            // Marks days already recalculated, so each day is laid out at most once. For example,
            // appointments on days 0, 0 and 2 cause two recalculations.
            bool[] CalcedDays = new bool[dayView.DaysToShow];
            foreach (Appointment appt in appointments)
            {
                int dayNum = DaysFromStart(appt);
                if (DayNumIsInVisibleRange(dayNum) && CalcedDays[dayNum] == false)
                {
                    CalculateAppointmentPositions(dayNum);
                    CalcedDays[dayNum] = true;
                }
            }

            // Asks for a redraw even when no visible day was recalculated.
            owner.TriggerVisualUpdateFor(this);
        }

        /// <summary>
        /// Recalculates the visible appointments if the given day is visible.
        /// </summary>
        private void UpdateApptsIfNeeded(int dayNum)
        {
            // Just recalculate them all for now.
            UpdateAllVisibleAppointments();
        }

        /// <summary>
        /// Forces our internal appointment arrangements and calculations to be redone.
        /// </summary>
        public void UpdateAllVisibleAppointments()
        {
            // Each day index up to DaysToShow is used to read DayList and write
            // appointmentsToDisplay. Both must therefore have at least DaysToShow entries.
            for (int i = 0; i < dayView.DaysToShow; i++)
            {
                CalculateAppointmentPositions(i);
            }

            owner.TriggerVisualUpdateFor(this);
        }

        internal void UpdateDisplayedDays()
        {
            // Reallocated before recalculating, because CalculateAppointmentPositions writes by
            // day index and DaysToShow may have changed.
            appointmentsToDisplay = new List<Appointment>[dayView.DaysToShow];
            UpdateAllVisibleAppointments();
        }

        /// <summary>
        /// Handles the reaction for appointment visual properties changing.
        /// Individual appointments don't need to be recalculated, just
        /// another draw.
        /// </summary>
        /// <param name="appointment"></param>
        internal void OnAppointmentVisualPropertiesChanged(Appointment appointment)
        {
            // Bounds do not depend on these properties, so a redraw is enough.
            owner.TriggerVisualUpdateFor(this);
        }

        public override void OnStyleChanged(string key)
        {
            switch (key)
            {
                // Spacing and grip width change column widths and offsets, so all positions are
                // recalculated.
                case "AppointmentSpacing":
                case "AppointmentGripWidth":
                    UpdateAllVisibleAppointments();
                    break;
            }
        }

        public override BoundsType BoundsType
        {
            get { return BoundsType.Client; }
        }

        public override bool HitTest(System.Drawing.Point testPoint)
        {
            // Returns the first appointment, in day and list order, whose rectangle contains the
            // point. That appointment becomes the one the mouse handlers and SelectedAppointment
            // use.
            foreach (List<Appointment> day in appointmentsToDisplay)
            {
                foreach (Appointment appointment in day)
                {
                    if (appointment.Bounds.Contains(testPoint))
                    {
                        hitTestAppointment = appointment;
                        return true;
                    }
                }
            }
            // A miss clears the stored appointment, so SelectedAppointment then returns null.
            hitTestAppointment = null;
            return false;
        }

        public override void OnElementBoundsChanged(UIElement element, System.Drawing.Rectangle oldBounds)
        {
            // The appointment area mirrors the grid's rectangle, so it follows only the grid's
            // bounds changes. A null element means a general relayout.
            if ((element == null) || (element is ApptGridElement))
                SetBounds();
        }

        private void SetBounds()
        {
            // Has the grid's size at the hour-label offset with top 0. PositionAppointments' y
            // values, which start at 0 for StartHour, fit this rectangle.
            Bounds = new Rectangle(dayView.HourLabelWidth, 0, dayView.apptGridElement.Bounds.Width, dayView.apptGridElement.Bounds.Height);

            UpdateAllVisibleAppointments();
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
                // Each per-day list stays null until its day is calculated for the first time.
                appointmentsToDisplay = new List<Appointment>[dayView.DaysToShow];
            }
        }

        public override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                // Changing these can change which DayList rows and how many columns are visible,
                // so the array is rebuilt.
                case "DaysToShow":
                case "StartDate":
                    UpdateDisplayedDays();
                    break;
            }
        }

        /// <summary>
        /// Orders appointments by ascending StartDate, and appointments that start at the same
        /// moment compare as equal.
        /// </summary>
        private static int AppointmentStartDateCompare(Appointment x, Appointment y)
        {
            if (x.StartDate > y.StartDate) return 1;
            else if (x.StartDate == y.StartDate)
            {
                return 0;  // So that the sort actually gives the same list as before.
            }
            else return -1;
        }

        private Color[] debugColors = new Color[] {
            Color.Red,
            Color.Orange,
            Color.Goldenrod,
            Color.Green,
            Color.Blue,
            Color.Purple,
            Color.Magenta,
            Color.Gray,
            Color.White,
            Color.Brown
        };

        /// <summary>
        /// The appointment under the pointer at the last HitTest, or null.
        /// </summary>
        private Appointment hitTestAppointment = null;

        #region Mouse Handlers


        public override void OnMouseCaptureChanged(bool hasCapture)
        {
        }

        public override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // GetMouseOperation and the code below read hitTestAppointment, so the pointer must
            // already have been hit-tested onto an appointment.
            mouseOperation = GetMouseOperation(new System.Drawing.Point(e.X, e.Y));
            if (mouseOperation != AppointmentMouseOperation.None)
            {
                // Stores the grab point relative to the appointment's top-left corner.
                dragStartPoint = ToAppointmentCoords(new System.Drawing.Point(e.X, e.Y));
                // Turned into the distance to the bottom-right corner. For example, height 100
                // with the pointer at local y 95 gives 5, which OnMouseMove adds back to find the
                // bottom edge.
                if (mouseOperation == AppointmentMouseOperation.SizeBottom)
                    dragStartPoint = new System.Drawing.Point(
                        hitTestAppointment.Bounds.Size.Width - dragStartPoint.X,
                        hitTestAppointment.Bounds.Size.Height - dragStartPoint.Y);

                // The old dates are captured together with the appointment at the moment the drag
                // starts.
                changingAppointment = hitTestAppointment;
                oldStartDate = changingAppointment.StartDate;
                oldEndDate = changingAppointment.EndDate;
            }
            return true;
        }

        public override bool OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left)
            {
                // Pointer minus grab offset gives where the appointment's top-left corner would
                // now be.
                System.Drawing.Point offsetPosition = new System.Drawing.Point(e.X - dragStartPoint.X, e.Y - dragStartPoint.Y);
                switch (mouseOperation)
                {
                    case AppointmentMouseOperation.Move:
                        {
				            // The time under that corner, floored to a slot, becomes the new
				            // start, and the end moves by the same difference so the duration is
				            // kept. For example, 9:00–10:00 dropped at 9:30 becomes 9:30–10:30.
				            DateTime p = dayView.apptGridElement.DateTimeFromCoords(offsetPosition.X, offsetPosition.Y);
                            TimeSpan diffToNew = p.Subtract(changingAppointment.StartDate);
                            changingAppointment.StartDate = p;
                            changingAppointment.EndDate = changingAppointment.EndDate.Add(diffToNew);
                        } break;
                    case AppointmentMouseOperation.SizeTop:
                            {
                                // The new start keeps the end's date and takes the minute of the
                                // slot under the top edge.
                                DateTime newStart = ((changingAppointment.EndDate.Date).AddMinutes(dayView.apptGridElement.MinutesFromCoords(offsetPosition.Y)));
                                // Applied only if at least one slot remains before the end. With
                                // 30-minute slots and an end at 10:00, a top at 9:30 is accepted
                                // and a top at 10:00 is ignored.
                                if (newStart.AddMinutes(dayView.MinutesPerSlot) <= changingAppointment.EndDate)
                                {
                                    changingAppointment.StartDate = newStart;
                                }
                            } break;
                    case AppointmentMouseOperation.SizeBottom:
                        {
                            // dragStartPoint is here the distance from the pointer down to the bottom edge.
                            DateTime newEnd = (changingAppointment.EndDate.Date).AddMinutes(dayView.apptGridElement.MinutesFromCoords(e.Y + dragStartPoint.Y));
                            // The end is never allowed closer than one slot after the start.
                            // Smaller values are raised to start plus MinutesPerSlot.
                            changingAppointment.EndDate = (changingAppointment.StartDate).AddMinutes(dayView.MinutesPerSlot) <= newEnd ? (newEnd) : (changingAppointment.StartDate).AddMinutes(dayView.MinutesPerSlot);
                        } break;
                }
            }
            else if (e.Button == MouseButtons.None)
            {
                // With no button held, the cursor shows what a press here would do.
                AppointmentMouseOperation op = GetMouseOperation(new System.Drawing.Point(e.X, e.Y));
                switch (op)
                {
                    case AppointmentMouseOperation.Move:
                        dayView.Cursor = Cursors.SizeAll;
                        break;
                    case AppointmentMouseOperation.SizeTop:
                    case AppointmentMouseOperation.SizeBottom:
                        dayView.Cursor = Cursors.SizeNS;
                        break;
                    default:
                        dayView.Cursor = Cursors.Default;
                        break;
                }
            }
            return true;
        }

        public override void OnMouseLeave()
        {
            base.OnMouseLeave();
            // Restores the cursor that hovering over an appointment may have changed.
            dayView.Cursor = Cursors.Default;
        }

        public override bool OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Ends the drag. The dates were already written during OnMouseMove, so nothing else is
            // committed here.
            if (e.Button == MouseButtons.Left)
                mouseOperation = AppointmentMouseOperation.None;

            return true;
        }

        #endregion

        protected System.Drawing.Point ToAppointmentCoords(System.Drawing.Point elementCoords)
        {
            // Point is a struct, so this offsets a copy, and the caller's point is unchanged.
            elementCoords.Offset(-hitTestAppointment.Bounds.Left, -hitTestAppointment.Bounds.Top);
            return elementCoords;
        }


        protected AppointmentMouseOperation GetMouseOperation(System.Drawing.Point pt)
        {
            // Only the height of this rectangle is used, as the bottom edge in appointment-local
            // coordinates.
            Rectangle apptBounds = new Rectangle(new System.Drawing.Point(0, 0), hitTestAppointment.Bounds.Size);
            pt = ToAppointmentCoords(pt);
            // Checks run in a fixed order: grip, top margin, bottom margin, body. With grip 6,
            // margin 4 and height 60, (3,2) gives Move, (20,2) SizeTop, (20,57) SizeBottom, and
            // (20,30) gives Move or None depending on CanDragAppointmentBody.
            if (pt.X < dayView.AppointmentGripWidth)
                return AppointmentMouseOperation.Move;
            else if (pt.Y < dayView.AppointmentResizeMargin)
                return AppointmentMouseOperation.SizeTop;
            else if (pt.Y > apptBounds.Height - dayView.AppointmentResizeMargin)
                return AppointmentMouseOperation.SizeBottom;
            else
                return dayView.CanDragAppointmentBody ? AppointmentMouseOperation.Move : AppointmentMouseOperation.None;
        }

        internal void OnAppointmentPropChanged(Appointment appointment, string propName)
        {
            // Wraps the single appointment so only its own visible day is recalculated.
            UpdateApptsIfNeeded(new Appointment[] { appointment });
        }
    }
}

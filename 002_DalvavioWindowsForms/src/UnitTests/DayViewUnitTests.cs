/*
 * Checks the DayView's layout, scrolling, selection, typing and drag editing by driving a subclass
 * through its protected input and paint handlers, with no real mouse. Each test builds its own
 * view with NewDayView and asserts the pixels and times that follow from that layout. Appointment
 * bounds are in grid coordinates below the header, while the points given to Drag are in control
 * coordinates, 20 pixels lower.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Vts.UnitTest;

namespace Dalvavio.Windows.Forms.UnitTests
{
    /// <summary>
    /// The view is joined as the example joins it: three columns of 100 pixels right of a 50 pixel hour
    /// bar, below a 20 pixel header, with 15 pixel slots of half an hour from 8:00.
    /// </summary>
    [TestFixture]
    [ProcessTest]
    public class DayViewUnitTests
    {
        /// <summary>
        /// Gives the view mouse and key events as Windows Forms does.
        /// </summary>
        private class TestDayView : DayView
        {
            /// <summary>
            /// A drag arrives as one down, a single move to the end point and an up, so the view
            /// sees one jump. Equal start and end points make a plain click.
            /// </summary>
            public void Drag(int x, int y, int toX, int toY)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, toX, toY, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, toX, toY, 0));
            }

            public void Type(char key)
            {
                OnKeyPress(new KeyPressEventArgs(key));
            }

            /// <summary>
            /// Paints the view into an offscreen bitmap of the control's size and compares one
            /// pixel with the system highlight colour as ARGB.
            /// </summary>
            public bool PaintsHighlightAt(int x, int y)
            {
                Bitmap bitmap = new Bitmap(Width, Height);
                OnPaint(new PaintEventArgs(Graphics.FromImage(bitmap), ClientRectangle));
                return bitmap.GetPixel(x, y).ToArgb() == SystemColors.Highlight.ToArgb();
            }
        }

        /// <summary>
        /// HeaderIDField and HeaderTextField name the DayList columns that are read for each
        /// column's ID and header text. The tests use IDs 1 to 3.
        /// </summary>
        private TestDayView NewDayView(int width, int height)
        {
            DataTable people = new DataTable();
            people.Columns.Add("ID", typeof(int));
            people.Columns.Add("Name", typeof(string));
            people.Rows.Add(1, "Alan");
            people.Rows.Add(2, "Kira");
            people.Rows.Add(3, "Ivo");

            TestDayView dayView = new TestDayView();
            dayView.HeaderIDField = "ID";
            dayView.HeaderTextField = "Name";
            dayView.DayList = people.DefaultView;
            dayView.DaysToShow = 3;
            dayView.StartHour = 8;
            dayView.EndHour = 17;
            dayView.Size = new Size(width, height);
            return dayView;
        }

        private Appointment Add(DayView dayView, int dayID, double startHour, double endHour)
        {
            Appointment appointment = new Appointment();
            appointment.DayID = dayID;
            appointment.StartDate = dayView.StartDate.AddHours(startHour);
            appointment.EndDate = dayView.StartDate.AddHours(endHour);
            appointment.Title = "Test";
            dayView.Appointments.Add(appointment);
            return appointment;
        }

        [Test]
        public void AppointmentsLandInTheirColumnsAtTheirTimes()
        {
            // At 650 pixels the columns widen to fill the view: 200 pixels each.
            DayView dayView = NewDayView(650, 320);
            // At 30 pixels an hour, 9:00 is one hour past 8:00, so top is 30, and 1.5 hours gives
            // a height of 45. Left 56 is 6 pixels inside the first column, which starts at 50.
            Appointment first = Add(dayView, 1, 9, 10.5);
            Appointment second = Add(dayView, 1, 10, 11);
            Appointment other = Add(dayView, 3, 13, 14);

            Assertion.Assert(first.Bounds.Left == 56 && first.Bounds.Top == 30 && first.Bounds.Height == 45, "Unexpected bounds " + first.Bounds);
            Assertion.Assert(first.Bounds.Right <= second.Bounds.Left && second.Bounds.Right <= 251, "Overlapping appointments should stand side by side.");
            // Column 3 starts at 450, so left is 456. 13:00 is five hours down, so top is 150.
            Assertion.Assert(other.Bounds.Left == 456 && other.Bounds.Top == 150 && other.Bounds.Height == 30, "Unexpected bounds " + other.Bounds);
        }

        [Test]
        public void LayoutFollowsRunTimeChanges()
        {
            DayView dayView = NewDayView(350, 320);
            Appointment appointment = Add(dayView, 1, 9, 10);

            // An hour is now 40 pixels, so 9:00 lands at 40 with a height of 40.
            dayView.TimeSlotHeight = 20;
            Assertion.Assert(appointment.Bounds.Top == 40 && appointment.Bounds.Height == 40, "Slot height not followed: " + appointment.Bounds);
            dayView.StartHour = 7;
            Assertion.Assert(appointment.Bounds.Top == 80, "Start hour not followed: " + appointment.Bounds);
            // The grid is now taller than the view: the scrollbar takes 16 pixels, and two columns share 284.
            dayView.DaysToShow = 2;
            Assertion.Assert(appointment.Bounds.Width == 137, "Days to show not followed: " + appointment.Bounds);
        }

        [Test]
        public void DraggingTheScrollbarScrollsTheGrid()
        {
            // The 300 pixel grid plus the 20 pixel header is taller than 200 pixels, so a vertical
            // scrollbar shows. y 30 is 10 pixels into the top visible slot.
            TestDayView dayView = NewDayView(350, 200);
            dayView.Drag(100, 30, 100, 30);
            Assertion.Assert(dayView.SelectionStart.Hour == 8, "The top row should be 8:00.");
            Assertion.Assert(dayView.InternalClientRectangle.Width == 350 - ScrollbarElement.Thickness, "The vertical scrollbar should show.");

            // x 342 lies in the scrollbar, which runs from 334 to 350. Dragging toward the bottom
            // of its track scrolls toward Maximum, where Value is clamped. The repeated click then
            // reads the new top row.
            dayView.Drag(342, 100, 342, 180);
            dayView.Drag(100, 30, 100, 30);
            Assertion.Assert(dayView.SelectionStart.TimeOfDay == TimeSpan.FromHours(12.5), "Not scrolled to the end: " + dayView.SelectionStart);
        }

        [Test]
        public void DisplayStringWidthGrowsWithTheText()
        {
            Graphics g = Graphics.FromImage(new Bitmap(10, 10));
            Font font = new Font("Arial", 9);
            int narrow = StringTools.MeasureDisplayStringWidth(g, "8", font);
            Assertion.Assert(narrow > 0 && narrow < StringTools.MeasureDisplayStringWidth(g, "Hello world", font), "Unexpected width " + narrow);
        }

        [Test]
        public void DragSelectsRangeAndTypingAddsAppointment()
        {
            TestDayView dayView = NewDayView(350, 320);
            dayView.StartDate = new DateTime(2026, 1, 10);
            dayView.Type('X');
            Assertion.Assert(dayView.Appointments.Count == 0, "Nothing should be added with no selection.");

            // From 10:00 to 11:00 in the second column.
            dayView.Drag(200, 85, 200, 115);
            // y 85 is 65 grid pixels down, in the 10:00 slot. y 115 is 95 down, in the 11:00 slot,
            // and the selection covers that slot up to 11:30. The second column is dated StartDate
            // plus one day.
            DateTime day = dayView.StartDate.AddDays(1);
            Assertion.Assert(dayView.SelectionStart == day.AddHours(10) && dayView.SelectionEnd == day.AddHours(11.5), "Unexpected selection.");
            Assertion.Assert(dayView.SelectionDayID.Equals(2) && dayView.SelectionType == SelectionTypes.All, "Unexpected selection column or type.");
            Assertion.Assert(dayView.PaintsHighlightAt(200, 100), "The selection should be drawn.");
            // In February the columns show other dates, so the January selection is not painted.
            // StartDate is then restored.
            dayView.StartDate = new DateTime(2026, 2, 10);
            Assertion.Assert(!dayView.PaintsHighlightAt(200, 100), "The selection is not on the 11th of February.");
            dayView.StartDate = new DateTime(2026, 1, 10);

            // Typing with a selection adds an appointment over it and opens a TextBox as the
            // view's first child control. The TextBox holds the typed key with the caret after it.
            dayView.Type('L');
            Appointment appointment = dayView.Appointments[0];
            Assertion.Assert(appointment.StartDate == dayView.SelectionStart && appointment.EndDate == dayView.SelectionEnd && appointment.DayID.Equals(2), "Not added over the selection.");
            TextBox editor = (TextBox)dayView.Controls[0];
            Assertion.Assert(editor.Text == "L" && editor.SelectionStart == 1, "The title should go on being typed in place.");

            editor.Text = "Lunch";
            // OnKeyDown is protected on Control, so reflection sends Enter straight to the editor.
            // The editor then sets the title and is removed from the view.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new KeyEventArgs(Keys.Enter) });
            Assertion.Assert(appointment.Title == "Lunch" && dayView.Controls.Count == 0, "Enter should set the title.");
        }

        [Test]
        public void GripMovesAndEdgesResize()
        {
            TestDayView dayView = NewDayView(350, 320);
            Appointment appointment = Add(dayView, 1, 9, 10);
            DateTime day = dayView.StartDate;

            // Two slots and a few pixels down by the grip.
            dayView.Drag(58, 60, 58, 93);
            // x 58 is 2 pixels inside the appointment's left edge at 56, next to the grip. The 33
            // pixel drag is two 15 pixel slots plus 3, and the remainder is dropped.
            Assertion.Assert(appointment.StartDate == day.AddHours(10) && appointment.EndDate == day.AddHours(11), "Not moved by two slots.");

            // The bottom edge is now at 110: a few pixels keep the end, a slot moves it.
            dayView.Drag(100, 107, 100, 109);
            Assertion.Assert(appointment.EndDate == day.AddHours(11), "The end should stay: " + appointment.EndDate);
            dayView.Drag(100, 107, 100, 122);
            Assertion.Assert(appointment.EndDate == day.AddHours(11.5), "The end should move a slot: " + appointment.EndDate);

            // The top edge is at 80: 60 grid pixels for 10:00 plus the header. y 81 grabs it, and
            // 15 pixels up moves the start one slot earlier.
            dayView.Drag(100, 81, 100, 66);
            Assertion.Assert(appointment.StartDate == day.AddHours(9.5), "The start should move a slot up: " + appointment.StartDate);
        }
    }
}

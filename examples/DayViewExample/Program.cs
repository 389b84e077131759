/*
 * Runs a window with a DayView whose three columns are the people in a DataTable, filled with four
 * appointments through AddAppointment. Each appointment's times are offsets from the view's
 * StartDate, so they fall on the days the view shows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Dalvavio.Windows.Forms;

namespace Dalvavio.Windows.Forms.Example
{
    public class Program
    {
        /// <summary>
        /// Shows a DayView with a column for each of three people, and a few appointments.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            DataTable people = new DataTable();
            people.Columns.Add("ID", typeof(int));
            people.Columns.Add("Name", typeof(string));
            people.Rows.Add(1, "Alan");
            people.Rows.Add(2, "Kira");
            people.Rows.Add(3, "Ivo");

            DayView dayView = new DayView();
            dayView.Dock = DockStyle.Fill;
            dayView.HeaderIDField = "ID";
            dayView.HeaderTextField = "Name";
            dayView.DayList = people.DefaultView;
            dayView.DaysToShow = people.Rows.Count;
            dayView.StartHour = 7;
            dayView.EndHour = 19;

            DateTime today = dayView.StartDate;
            // The two appointments in column 1 overlap from 10:00 to 10:30, so the view places
            // them side by side.
            AddAppointment(dayView, 1, today.AddHours(9), today.AddHours(10.5), "Planning", false);
            AddAppointment(dayView, 1, today.AddHours(10), today.AddHours(11), "Call with Kira", false);
            // Columns 2 and 3 get dates one and two days after StartDate, which are the dates the
            // view gives those columns.
            AddAppointment(dayView, 2, today.AddDays(1).AddHours(13), today.AddDays(1).AddHours(15), "Review (locked)", true);
            AddAppointment(dayView, 3, today.AddDays(2).AddHours(8), today.AddDays(2).AddHours(9), "Breakfast", false);

            Form form = new Form();
            form.Text = "DayView example";
            form.ClientSize = new Size(640, 480);
            form.Controls.Add(dayView);
            // Blocks, processing messages, until the form is closed.
            Application.Run(form);
        }

        private static void AddAppointment(DayView dayView, int dayID, DateTime start, DateTime end, string title, bool locked)
        {
            Appointment appointment = new Appointment();
            appointment.DayID = dayID;
            appointment.StartDate = start;
            appointment.EndDate = end;
            appointment.Title = title;
            appointment.Locked = locked;
            dayView.Appointments.Add(appointment);
        }
    }
}

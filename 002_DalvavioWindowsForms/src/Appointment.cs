using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Dalvavio.Windows.Forms
{
    /// <summary>
    /// An appointment that a DayView shows in the column whose ID is its DayID.  Once it is in the
    /// view's Appointments, its changes are laid out and drawn.
    /// </summary>
    public class Appointment
    {
        private DateTime startDate;
        private DateTime endDate;
        private object dayID;
        private string title;
        private Color color;
        private Color borderColor = Color.Blue;
        private bool locked;

        /// <summary>
        /// The element that lays out and draws the appointment, while it is in a view's Appointments.
        /// </summary>
        internal AppointmentsElement element;

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                DateTime oldStartDate = startDate;
                startDate = value;
                if (element != null)
                    element.OnAppointmentDateRangeChanged(this, oldStartDate);
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                if (element != null)
                    element.OnAppointmentDateRangeChanged(this, startDate);
            }
        }

        /// <summary>
        /// The ID of the view's column (DayList row) that the appointment is shown in.
        /// </summary>
        public object DayID
        {
            get { return dayID; }
            set
            {
                dayID = value;
                if (element != null)
                    element.OnAppointmentPropChanged(this, "DayID");
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnVisualPropertiesChanged();
            }
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                OnVisualPropertiesChanged();
            }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                OnVisualPropertiesChanged();
            }
        }

        public bool Locked
        {
            get { return locked; }
            set
            {
                locked = value;
                OnVisualPropertiesChanged();
            }
        }

        /// <summary>
        /// Where the layout places the appointment, in the grid's coordinates.
        /// </summary>
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// Set by the layout when the appointment is placed beside one that it overlaps.
        /// </summary>
        public bool Nested { get; set; }

        private void OnVisualPropertiesChanged()
        {
            if (element != null)
                element.OnAppointmentVisualPropertiesChanged(this);
        }
    }

    /// <summary>
    /// The appointments of a DayView: adding or removing one lays the view out again.
    /// </summary>
    public class AppointmentCollection : Collection<Appointment>
    {
        private AppointmentsElement element;

        internal AppointmentCollection(AppointmentsElement element)
        {
            this.element = element;
        }

        protected override void InsertItem(int index, Appointment item)
        {
            base.InsertItem(index, item);
            item.element = element;
            element.OnAppointmentsAdded(new Appointment[] { item });
        }

        protected override void RemoveItem(int index)
        {
            Appointment item = this[index];
            base.RemoveItem(index);
            item.element = null;
            element.OnAppointmentsRemoved(new Appointment[] { item });
        }
    }
}

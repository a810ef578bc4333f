/*
 * OnLoad asks Session for the truck's bookings and preselects the view model's linked booking, and
 * OK stores the pick in SelectedBooking. Session and ViewModel must be set before the form is
 * shown.
 */
using System;
using WeighbridgeModule.Model;
using WeighbridgeModule.ViewModel;

namespace WeighbridgeModule
{
    /// <summary>
    /// Lists the cached bookings of the ticket's truck in the view model's booking date range.
    /// </summary>
    internal class BookingListForm : ListSelectForm
    {
        public BookingListForm()
        {
            Text = "Bookings";
        }

        internal Session Session { get; set; }

        internal TicketViewModel ViewModel { get; set; }

        public Booking SelectedBooking { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var bookings = Session.FindBookingsByTruck(null, ViewModel.Ticket.TruckNumber, ViewModel.BookingStartDate, ViewModel.BookingEndDate, false);
            // Pipes in the id show as dots, so id "B|7" is listed as "B.7 - " followed by the
            // date, customer, waste type and container type.
            ShowItems(bookings, x => string.Format("{0} - {1:d} - {2} - {3} {4}", x.Id.Replace("|", "."), x.TransDate, x.CustomerName, x.WasteType, x.ContainerType),
                x => x.Id == ViewModel.LinkedBooking?.Id);
        }

        protected override void AcceptSelection()
        {
            // Null if OK is pressed with no row highlighted.
            SelectedBooking = GetSelectedItem<Booking>();
        }
    }
}

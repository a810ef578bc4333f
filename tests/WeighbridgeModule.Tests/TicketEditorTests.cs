/*
 * Drives TicketEditorForm, built on a TicketViewModel and a Session, through real WinForms
 * controls looked up by name. The constructor first seeds the cache with a truck, container type,
 * waste type, vendors, waste inventory and server data. The view fills in customer and booking
 * details without blocking, so tests show a form and then pump the message loop with Pump until
 * the expected text appears. Dialogs the view opens are answered by a timer that AnswerDialog arms
 * before the click that opens them. Every form is kept so Dispose can free it before the base
 * class closes the database and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using WeighbridgeModule.ViewModel;
using Xunit;

namespace WeighbridgeModule.Tests
{
    /// <summary>
    /// The ticket editor on screen (under Xvfb), on tickets that open no dialog.
    /// </summary>
    public class TicketEditorTests : CacheTestBase
    {
        readonly List<Form> m_forms = new List<Form>();

        public TicketEditorTests()
        {
            // TRK1 belongs to customer 500 and carries container type B10, which the editor then
            // shows for tickets on that truck.
            SQLiteDb.Conn.Insert(new Truck() { TruckNumber = "TRK1", CustomerNumber = 500, ContainerTypes = "B10" });
            SessionRepository.SaveContainerTypes(new List<ContainerType>() { new ContainerType() { Code = "B10", Description = "10 m3 bin", IsValid = true } });
            SessionRepository.SaveWasteTypes(new List<WasteType>() { new WasteType() { Code = "GW", Uom = "T", ServiceFunction = TicketServiceFunction.In, Description = "Green waste" } });
            // Vendor 2 is the sub-location with Id 1002 that takes GW. Vendor 9 is an active
            // hauler with a permit number. Both feed the editor's sub-location and hauler lists.
            SessionRepository.SaveVendors(new List<Vendor>() {
                new Vendor() { VendorNumber = 2, Id = "1002", Name = "Pad", Classification = VendorClassification.SubLocation, WasteTypes = ",GW" },
                new Vendor() { VendorNumber = 9, Name = "Haulage", Classification = VendorClassification.Hauler, EaPermitNumber = "EPL1", Active = true } });
            // This site's single stock row for GW at sub-location 1002 holds 120 of 500 T, 24
            // percent used.
            SessionRepository.SaveWasteInventory(new List<WasteInventory>() {
                new WasteInventory() { Id = "1", SiteId = 1001m.ToString("N0"), WasteTypeCode = "GW", SubLocationVendorId = "1002", Capacity = 500, Stock = 120, UsedPercentage = 24, Uom = "T" } });
            // On the server, customer 500 has a credit limit of 1000 and a balance of 100.
            SessionTests.WriteServerData(new List<Customer>() { new Customer() { CustomerNumber = 500, Name = "Acme", City = "Ryde", State = "NSW", PostalCode = "2112", CreditLimit = 1000, Balance = 100 } });
        }

        public override void Dispose()
        {
            // The forms are disposed before the base class closes the connection and deletes the
            // app-data folder.
            m_forms.ForEach(x => x.Dispose());
            base.Dispose();
        }

        TicketEditorForm ShowEditor(Ticket ticket)
        {
            var form = new TicketEditorForm(new TicketViewModel(new Session(new BackOfficeService()), ticket));
            m_forms.Add(form);
            form.Show();
            // The view looks up the customer and the truck's bookings as it loads.
            Pump(() => !Find<PictureBox>(form, "wheelCustomer").Visible && !Text(form, "labBookingInfo").StartsWith("Searching"));
            return form;
        }

        /// <summary>
        /// Calls Application.DoEvents every 10 ms so background results reach the controls. It
        /// stops when the condition holds or the time runs out (5 s by default). On timeout it
        /// returns without error, which leaves the next assertion to fail.
        /// </summary>
        static void Pump(Func<bool> until, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Answers the dialog of type T that opens next, once it is on screen.
        /// </summary>
        static void AnswerDialog<T>(Action<T> answer) where T : Form
        {
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal
            // dialog's own message loop. It must be armed before the click, because that click
            // blocks until the dialog closes.
            var timer = new System.Windows.Forms.Timer() { Interval = 50 };
            timer.Tick += (s, e) => {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (dialog == null)
                    return;
                // The timer is disposed before answering, so it answers only one dialog.
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            // Single throws unless exactly one control in the whole tree has that name.
            return (T)root.Controls.Find(name, true).Single();
        }

        static string Text(Control root, string name)
        {
            return Find<Control>(root, name).Text;
        }

        [Fact]
        public void Start_OpensANewTicketThatSaveStoresForTheNextStart()
        {
            // A truck with no open ticket gets a new Empty ticket 10001 at the installation's
            // site.
            var ticket = Program.OpenTicket("TRK9");
            Assert.Equal(new object[] { "10001", TicketStatus.Empty, "1001" }, new object[] { ticket.TicketNumber, ticket.Status, ticket.SiteNumber });
            var form = ShowEditor(ticket);
            Find<TextBox>(form, "txtPONum").Text = " PO-9 ";
            Find<Button>(form, "btnSave").PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);

            // The same truck in lower case reopens the saved ticket. It is now InProgress and
            // LocalModified, with the PO number trimmed.
            var reopened = Program.OpenTicket("trk9");
            Assert.Equal(new object[] { "10001", TicketStatus.InProgress, "PO-9", SyncStatus.LocalModified },
                new object[] { reopened.TicketNumber, reopened.Status, reopened.PONumber, reopened.SyncStatus });
            reopened.Status = TicketStatus.Completed;
            TicketRepository.SaveTicket(reopened);
            // Once the ticket is completed, the truck's next ticket takes the next number, 10002.
            Assert.Equal("10002", Program.OpenTicket("TRK9").TicketNumber);
        }

        [Fact]
        public void RecentBookings_AreCountedOrTheServerErrorShown()
        {
            SessionTests.WriteServerData(new List<Customer>(), new List<Booking>() { new Booking() { Id = "7", TruckNumber = "TRK1", TransDate = new DateTime(2026, 5, 9), TransStatus = "A" } });
            var form = ShowEditor(NewTicket("1", "TRK1"));
            // The booking count arrives from a background lookup, so the test waits for it.
            Pump(() => Text(form, "labBookingInfo").StartsWith("Found"));
            Assert.Equal("Found 1 recent bookings.", Text(form, "labBookingInfo"));
            Assert.Equal("No recent booking is found.", Text(ShowEditor(NewTicket("2", "TRK2")), "labBookingInfo"));

            System.IO.File.Delete(BackOfficeService.DataFileName);
            // Without the data file the server call fails, and the label shows the error text.
            Assert.Equal("Error: The back-office server can't be reached.", Text(ShowEditor(NewTicket("3", "TRK1")), "labBookingInfo"));
        }

        [Fact]
        public void CustomerSection_ShowsTheCustomerItsStatusAndTheTrucksLinkedCustomer()
        {
            // Customer 501 exists only in the cache and is on credit hold, which the editor shows
            // with its status and highlight colours.
            CustomerRepository.SaveCustomer(new Customer() { CustomerNumber = 501, Name = "Bolt", AddressLine1 = "2 Side St", Status = CustomerStatus.CreditHold });
            var ticket = NewTicket("1", "TRK1");
            ticket.CustomerNumber = 501;
            ticket.Status = TicketStatus.InProgress;
            var form = ShowEditor(ticket);
            Assert.Equal(new[] { "501.0", "Bolt", "2 Side St", "CreditHold" }, new[] { "labCustomerNumber", "labCustName", "labCustAddr", "labCustStatus" }.Select(x => Text(form, x)));
            Assert.True(Find<Label>(form, "labCustStatus").Visible);
            Assert.Equal(Color.Pink, Find<Label>(form, "labCustName").BackColor);
            Assert.Equal(Color.Wheat, Find<Label>(form, "labCustomerNumber").BackColor);

            ticket.CustomerNumber = 500;
            // After the ticket's customer changes, the refresh button fetches customer 500 from
            // the server and the view waits for its name.
            Find<Button>(form, "btnRefreshCustInfo").PerformClick();
            Pump(() => Text(form, "labCustName") == "Acme");
            // With no address line, the address is built from the city, state and postcode. The
            // status label is hidden.
            Assert.Equal(new[] { "Acme", "Ryde NSW 2112" }, new[] { Text(form, "labCustName"), Text(form, "labCustAddr") });
            Assert.False(Find<Label>(form, "labCustStatus").Visible);

            var cod = NewTicket("2", "TRK2");
            cod.Status = TicketStatus.InProgress;
            // A ticket on TRK2, which isn't in the cache, with no customer number shows the COD
            // customer.
            Assert.Equal("COD", Text(ShowEditor(cod), "labCustName"));
        }

        [Fact]
        public void NewTicket_TakesTheCustomersOnlyPriceAndSuburbByItself()
        {
            // With this setting on and exactly one Customer price for customer 500, a new ticket
            // takes that price's waste type, unit and function. It also takes its suburb from the
            // customer's city.
            Program.Settings.AutoFillSuburbUsingCustomerAddress = true;
            CustomerRepository.SaveCustomer(new Customer() { CustomerNumber = 500, Name = "Acme", City = "Ryde", State = "NSW", PostalCode = "2112" });
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { new BillingInfo() {
                Source = BillingInfoSource.Customer, CustomerNumber = 500, WasteType = "GW", BillingUnit = "T", ServiceFunction = TicketServiceFunction.In, UnitPrice = 70 } });
            var ticket = NewTicket("1", "TRK1");
            ticket.CustomerNumber = 500;
            var form = ShowEditor(ticket);
            // The waste type is filled in after the view loads, so the test waits for the button
            // text.
            Pump(() => Text(form, "btnWasteType").StartsWith("GW ["));

            Assert.Equal(new object[] { "GW", "T", TicketServiceFunction.In, "Ryde" }, new object[] { ticket.WasteType, ticket.BillingUnit, ticket.ServiceFunction, ticket.SuburbName });
            Assert.Equal("GW [In, T] - Green waste", Text(form, "btnWasteType"));
            Assert.Equal("Ryde, NSW 2112", Text(form, "btnSuburb"));
            // The container type comes from truck TRK1.
            Assert.Equal("B10 - 10 m3 bin", Text(form, "btnContainerType"));
        }

        [Fact]
        public void CreditLimitLabel_FollowsTheBalanceOnEveryPathOfTheView()
        {
            var ticket = NewTicket("1", "TRK1");
            ticket.CustomerNumber = 500;
            ticket.Status = TicketStatus.InProgress;
            var form = ShowEditor(ticket);
            // The label reads N/A before any refresh from the server.
            Assert.Equal("N/A", Text(form, "labCreditLimit"));

            // Rewrites the server's balance, refreshes the customer, and waits for the expected
            // label text.
            Action<decimal, string> refresh = (balance, expected) => {
                SessionTests.WriteServerData(new List<Customer>() { new Customer() { CustomerNumber = 500, Name = "Acme", CreditLimit = 1000, Balance = balance } });
                Find<Button>(form, "btnRefreshCustInfo").PerformClick();
                Pump(() => Text(form, "labCreditLimit") == expected);
                Assert.Equal(expected, Text(form, "labCreditLimit"));
            };
            refresh(100, "Normal");
            ticket.TotalChargeExcTax = 200;
            // The balance of 900 plus the charge of 200 makes 1100, over the limit of 1000. The
            // limit would be exceeded.
            refresh(900, "Credit limit will be exceeded");
            // A balance of 1001 is already over the limit of 1000.
            refresh(1001, "Credit limit already exceeded");

            // The customer search dialog, opened and cancelled, changes nothing.
            refresh(900, "Credit limit will be exceeded");
            // Types into the search box and cancels, so no customer is chosen.
            AnswerDialog<CustomerSearchForm>(x => { Find<TextBox>(x, "txtSearch").Text = "5"; Find<Button>(x, "btnCancel").PerformClick(); });
            Find<Button>(form, "btnEditCustomer").PerformClick();
            // A later edit in the PO box must leave the credit label unchanged.
            Find<TextBox>(form, "txtPONum").Text = "PO-1";
            Assert.Equal("Credit limit will be exceeded", Text(form, "labCreditLimit"));

            // A linked booking's customer that the cache doesn't hold is checked too.
            SessionTests.WriteServerData(new List<Customer>() { new Customer() { CustomerNumber = 621, Name = "Builders", CreditLimit = 300, Balance = 450 } });
            SessionRepository.SaveBookings(new List<Booking>() { new Booking() { Id = "81.1", TruckNumber = "TRK1", TransDate = new DateTime(2026, 5, 9), TransStatus = "A", CustomerNumber = 621, CustomerName = "Builders" } });
            // Picks the first booking in the list. It belongs to customer 621, who is known only
            // to the server.
            AnswerDialog<BookingListForm>(x => { Find<ListBox>(x, "listItems").SelectedIndex = 0; Find<Button>(x, "btnOK").PerformClick(); });
            Find<Button>(form, "btnShowBookingList").PerformClick();
            // Customer 621's balance of 450 is over its limit of 300, so linking the booking
            // brings that customer in and marks the limit as exceeded.
            Pump(() => Text(form, "labCreditLimit") == "Credit limit already exceeded");
            Assert.Equal(new[] { "Builders", "Credit limit already exceeded" }, new[] { Text(form, "labCustName"), Text(form, "labCreditLimit") });
        }

        [Fact]
        public void LinkedBooking_BringsItsSuburbAndRequiredPONumber()
        {
            // The booking has a service address and requires a PO number, and the ticket is linked
            // to it by its dotted id.
            SessionRepository.SaveBookings(new List<Booking>() { new Booking() { Id = "7.1", CustomerNumber = 500, CustomerName = "Acme", ServCity = "Epping", ServState = "NSW", ServZipCode = "2121", PurchaseOrderRequired = true } });
            var ticket = NewTicket("1", "TRK1");
            ticket.BookingNum = "7.1";
            var form = ShowEditor(ticket);
            Pump(() => Text(form, "btnSuburb") != "Not specified");

            // The suburb comes from the booking's service address, and the asterisk marks the PO
            // number as required.
            Assert.Equal(new[] { "Epping, NSW 2121", "PO Num: *", "7.1", "Acme" }, new[] { "btnSuburb", "labPONum", "txtBookingNum", "labCustName" }.Select(x => Text(form, x)));
            // The PO box stays pink until it is filled.
            Assert.Equal(Color.Pink, Find<TextBox>(form, "txtPONum").BackColor);
            Find<TextBox>(form, "txtPONum").Text = "PO-1";
            // Typing writes straight into the ticket and clears the highlight.
            Assert.Equal("PO-1", ticket.PONumber);
            Assert.Equal(SystemColors.Window, Find<TextBox>(form, "txtPONum").BackColor);
        }

        [Fact]
        public void HaulerSection_ListsSubLocationsWithStockAndMatchedHaulers()
        {
            var ticket = NewTicket("1", "TRK1");
            ticket.Status = TicketStatus.InProgress;
            ticket.WasteType = "GW";
            ticket.BillingUnit = "T";
            ticket.ServiceFunction = TicketServiceFunction.In;
            ticket.SubLocationId = "1002";
            ticket.HaulerNumber = 4;
            var form = ShowEditor(ticket);

            var subLocations = Find<ComboBox>(form, "comboSubLocation");
            // The first item stands for no sub-location. The second lists sub-location 1002 with
            // its stock from the seeded inventory row.
            Assert.Equal(new[] { "Not specified [Stock Unknown]", "1002 - Pad [24.0% used, stock: 120 of 500 T]" }, subLocations.Items.Cast<string>());
            Assert.Equal(1, subLocations.SelectedIndex);
            var haulers = Find<ComboBox>(form, "comboHaulerNumber");
            // Hauler 4 is not a known hauler. It is appended as invalid after the active hauler 9
            // so the ticket's selection is kept.
            Assert.Equal(new[] { "9 - Haulage [EA: EPL1]", "4 - Invalid Hauler" }, haulers.Items.Cast<string>());
            Assert.Equal(1, haulers.SelectedIndex);

            subLocations.SelectedIndex = 0;
            haulers.SelectedIndex = 0;
            // Choosing no sub-location sets SubLocationId to the site number, and choosing the
            // first hauler sets number 9.
            Assert.Equal(new object[] { "1001", 9m }, new object[] { ticket.SubLocationId, ticket.HaulerNumber });
            Assert.True(haulers.Enabled);

            // A sub-ticket's hauler can't be changed.
            var sub = NewTicket("2", "TRK1");
            sub.MasterTicketNumber = "1";
            sub.Status = TicketStatus.InProgress;
            // The hauler list is disabled for a ticket that has a master ticket.
            Assert.False(Find<ComboBox>(ShowEditor(sub), "comboHaulerNumber").Enabled);
        }

        [Fact]
        public void WasteTypeQuestions_TakeTheTicketsAnswersAndKeepNewOnes()
        {
            // The blank line between the two questions yields no question, leaving two.
            var wasteType = new WasteType() { Questions = "Is it wrapped?\n\nWho wrapped it?" };
            var ticket = NewTicket("1");
            ticket.WasteTypeQuestionsAnswers = "Is it wrapped?: yes";
            var questions = Question.GetQuestions(null, wasteType, ticket);
            // Stored answers are matched by question text, so only the first question gets one.
            Assert.Equal(new[] { "yes", null }, questions.Select(x => x.Answer));
            Assert.False(Question.AllQuestionsAnswered(questions));

            questions[1].Answer = "Bolt";
            Assert.True(Question.AllQuestionsAnswered(questions));
            // The joined form is read back by GetQuestions, so both answers survive the round
            // trip.
            ticket.WasteTypeQuestionsAnswers = Question.ConcateQuestionsAnswers(questions);
            Assert.Equal(new[] { "yes", "Bolt" }, Question.GetQuestions(null, wasteType, ticket).Select(x => x.Answer));
            // A waste type without questions gives none, even when the ticket holds answers.
            Assert.Empty(Question.GetQuestions(null, new WasteType(), ticket));
        }
    }
}

/*
 * A WinForms user control that shows and edits the booking, customer, credit, suburb, PO number
 * and alternate reference parts of a ticket held by a TicketViewModel. When it loads, it
 * subscribes to the view model's validation events and starts two background jobs: a search for
 * the truck's recent bookings and a lookup of the customer record. For an empty ticket it then
 * picks a customer price or opens the customer search, and applies the linked booking's suburb.
 * Each dialog handler writes its choice into the view model, reloads customer data, revalidates
 * and calls RefreshView. ViewModel must be set before the control loads, and m_customer and
 * m_creditLimitError carry state between loading, validation and the credit display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

using WeighbridgeModule.Model;
using WeighbridgeModule.ViewModel;
using RMSLib.AppData;
using WeighbridgeModule.Repository;
using WeighbridgeModule.Utils;

namespace WeighbridgeModule.TicketEditorViews
{
    public partial class BookingEditorView : UserControl
    {
        /// <summary>
        /// Used to hook button logging in the constructor and to show this view's confirmation and
        /// error message boxes.
        /// </summary>
        readonly FormLogger m_formLogger = new FormLogger("BookingEditorView");
        private TicketViewModel _viewModel;
        /// <summary>
        /// The customer from the last LoadCustomerInfo, with any linked booking's customer fields
        /// copied over it; null when the lookup found nothing and no booking is linked.
        /// </summary>
        Customer m_customer;
        ValidationResultItem m_creditLimitError;

        public BookingEditorView()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the buttons it attaches to already exist.
            m_formLogger.AttachButtonLogging(this);
        }

        internal TicketViewModel ViewModel { get => _viewModel; set => _viewModel = value; }
        /// <summary>
        /// Set only after a booking search succeeds; BookingCountUpdated is raised at the same
        /// point, so a failed search leaves both untouched.
        /// </summary>
        public int BookingCount { get; private set; }
        public event EventHandler BookingCountUpdated;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In the designer there is no view model, so the method stops before dereferencing it.
            if (this.DesignMode)
                return;

            this.ViewModel.ValidationResultUpdated += ViewModel_ValidationResultChanged;
            this.ViewModel.PriceCalculated += ViewModel_PriceCalculated;

            // Started without awaiting so OnLoad returns at once while the lookups continue.
            InitLoadData().FireAndForget();
        }

        private void ViewModel_PriceCalculated(object sender, BillingInfo e)
        {
        }

        async Task InitLoadData()
        {
            // The booking search runs alongside the customer lookup, and the customer steps below
            // do not wait for it.
            LoadBookingList().FireAndForget();

            // Awaited because the branch below reads m_customer, which LoadCustomerInfo sets.
            await LoadCustomerInfo();

            // Automatic customer and suburb selection happens only for a ticket still in the Empty
            // status.
            if (this.ViewModel.Ticket.Status == TicketStatus.Empty)
            {
                if (m_customer != null)
                {
                    var matchingPrices = BillingRepository.GetAllBillingInfo().FindAll(
                        x => x.Source == BillingInfoSource.Customer && x.CustomerNumber == m_customer.CustomerNumber);

                    if (matchingPrices != null)
                    {
                        // Example: one customer-sourced price is applied directly, two or more
                        // open the search dialog through PerformClick so the user chooses, and
                        // none applies the customer without a price.
                        if (matchingPrices.Count == 1)
                            this.UseCustomer(matchingPrices[0]);
                        else if (matchingPrices.Count > 1)
                            btnEditCustomer.PerformClick();
                        else
                            this.UseCustomer();
                    }
                }

                // Runs after the customer step, so the booking's service suburb replaces a suburb
                // that UseCustomer may have filled from the customer address.
                if (this.ViewModel.LinkedBooking != null)
                {
                    this.SelectedBooking = this.ViewModel.LinkedBooking;
                    this.UseBookingSuburb();
                }
            }
        }

        void ViewModel_ValidationResultChanged(object sender, EventArgs e)
        {
            // Merging both results highlights a field that fails either the saving checks or the
            // completing checks.
            ValidationResult result = ValidationResult.Combine(
                this.ViewModel.ValidationResultForSaving,
                this.ViewModel.ValidationResultForCompleting,
                true);

            // Pink marks a field with a finding, and the else branches restore the default
            // background.
            if (result.FindByFieldName("PONumber") != null)
                txtPONum.BackColor = Color.Pink;
            else
                txtPONum.BackColor = SystemColors.Window;

            if (result.FindByFieldName("CustomerNumber") != null)
                labCustName.BackColor = Color.Pink;
            else
                labCustName.BackColor = SystemColors.Control;

            // This is kept in a field so that UpdateCreditLimit and the label click handler share
            // the same result.
            m_creditLimitError = result.FindByFieldName("CreditLimit");

            // Must follow the assignment above, because UpdateCreditLimit reads
            // m_creditLimitError.
            UpdateCreditLimit();

            if (result.FindByFieldName("SuburbName") != null)
            {
                btnSuburb.Image = Properties.Resources.Error;
                btnSuburb.BackColor = Color.Pink;
            }
            else
            {
                btnSuburb.Image = Properties.Resources.Edit;
                btnSuburb.BackColor = SystemColors.ButtonFace;
            }
        }

        /// <summary>
        /// Enables the booking and customer controls from the view model's flags; callers decide
        /// when to run it.
        /// </summary>
        public void UpdateAmendableFields()
        {
            txtBookingNum.Enabled = this.ViewModel.BookingEditEnabled;
            btnUnlinkBooking.Enabled = this.ViewModel.UnlinkBookingEnabled;
            btnShowBookingList.Enabled = this.ViewModel.BookingEditEnabled;

            btnEditCustomer.Enabled = this.ViewModel.CustomerEditEnabled;
        }

        /// <summary>
        /// Copies the ticket into the controls. UpdatePONum sets txtPONum.Text, and that raises
        /// txtPONum_TextChanged when the text differs, which writes the trimmed value back to the
        /// ticket, validates and recomputes btnClearPONum.Enabled.
        /// </summary>
        public void RefreshView()
        {
            Ticket ticket = this.ViewModel.Ticket;

            labCustomerNumber.Text = Customer.FormatCustomerNumber(ticket.CustomerNumber);

            txtBookingNum.Text = ticket.BookingNum;
            txtBookingNum.ReadOnly = this.ViewModel.CriticalFieldsReadOnly;
            btnEditCustomer.Enabled = this.ViewModel.CustomerEditEnabled;

            txtPONum.Enabled = !this.ViewModel.PONumberReadOnly;
            btnClearPONum.Enabled = !this.ViewModel.PONumberReadOnly && !string.IsNullOrEmpty(txtPONum.Text);

            btnUnlinkBooking.Enabled = this.ViewModel.UnlinkBookingEnabled;

            UpdateSuburb();

            UpdateCreditLimit();
            UpdatePONum();

            // A null AltRef1 leaves the box empty.
            txtAltRef1.Text = ticket.AltRef1?.Trim();
        }

        /// <summary>
        /// The PO number needs no copy here because txtPONum_TextChanged already writes it on every
        /// change.
        /// </summary>
        public void SaveDataToViewModel()
        {
            this.ViewModel.SetBookingNum(txtBookingNum.Text);

            this.ViewModel.Ticket.AltRef1 = txtAltRef1.Text.Trim();
        }

        public async Task LoadBookingList()
        {
            // Read on the UI thread before the background search, so the query uses the values
            // current at call time.
            var truckNum = this.ViewModel.Ticket.TruckNumber;
            var startDate = this.ViewModel.BookingStartDate;
            var endDate = this.ViewModel.BookingEndDate;

            pictureBox4.Image = Properties.Resources.Loading;
            pictureBox4.Show();
            Shared.SetLabelText(labBookingInfo, null, "Searching recent bookings...");

            List<Booking> result;
            try
            {
                // The await resumes on the UI thread, where the picture and label updates below
                // run.
                result = await Task.Run(() =>
                    this.ViewModel.Session.FindBookingsByTruck(null,
                        truckNum, startDate, endDate, true));

                pictureBox4.Image = Properties.Resources.InfoSmall;

                // Example: three matches show "Found 3 recent bookings."; zero shows the
                // no-booking message.
                if (result.Count > 0)
                    Shared.SetLabelText(labBookingInfo, $"Found {result.Count} recent bookings.", null);
                else
                    Shared.SetLabelText(labBookingInfo, null, "No recent booking is found.");

                BookingCount = result.Count;
                BookingCountUpdated?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // On failure BookingCount keeps its previous value and no count event is raised.
                pictureBox4.Image = Properties.Resources.Error;
                Shared.SetLabelText(labBookingInfo, null, $"Error: {ex.Message}");
            }
        }

        public async Task LoadCustomerInfo()
        {
            await LoadCustomerInfo(false);
        }

        /// <summary>
        /// onServer is passed to FindCustomer; the refresh button passes true and every other
        /// caller passes false.
        /// </summary>
        async Task LoadCustomerInfo(bool onServer)
        {
            // Warns when the truck's linked customer differs from the ticket's. The tooltip
            // formats the truck's customer number with "0.0#####", so 1234 shows as "1234.0" and
            // 1234.5 as "1234.5".
            if (this.ViewModel.LinkedCustomerMismatched)
            {
                labCustomerNumber.ImageAlign = ContentAlignment.MiddleLeft;
                labCustomerNumber.Image = Properties.Resources.Error;
                labCustomerNumber.BackColor = Color.Wheat;
                toolTip1.SetToolTip(labCustomerNumber,
                    $"Truck \"{this.ViewModel.Truck.TruckNumber}\" is linked to customer \"{this.ViewModel.Truck.CustomerNumber:0.0#####}\".");
            }
            else
            {
                labCustomerNumber.Image = null;
                labCustomerNumber.BackColor = SystemColors.Control;
                toolTip1.SetToolTip(labCustomerNumber, string.Empty);
            }

            labCustName.Text = string.Empty;
            labCustAddr.Text = string.Empty;

            string custNum = this.ViewModel.Ticket.CustomerNumber.ToString();

            wheelCustomer.Image = Properties.Resources.Loading;
            wheelCustomer.Show();
            labCustStatus.Visible = false;
            labCustName.BackColor = labCustAddr.BackColor = this.BackColor;

            Customer customer = null;
            try
            {
                // If the lookup throws, customer stays null and the spinner is replaced by an
                // error icon with the message as a tooltip.
                await Task.Run(() =>
                    customer = this.ViewModel.Session.Customers.FindCustomer(
                        custNum, onServer));

                wheelCustomer.Hide();
            }
            catch (Exception ex)
            {
                wheelCustomer.Image = Properties.Resources.Error;
                toolTip1.Show(ex.Message, wheelCustomer);
            }

            var booking = this.ViewModel.LinkedBooking;
            // A linked booking's customer details overwrite the lookup result, and if the lookup
            // returned nothing a new Customer is built from the booking alone.
            if (booking != null)
            {
                if (customer == null)
                    customer = new Customer();

                customer.Name = this.ViewModel.LinkedBooking.CustomerName;
                customer.CustomerNumber = booking.CustomerNumber;
                customer.Name = booking.CustomerName;
                customer.AddressLine1 = booking.CustomerAddressLine1;
                customer.AddressLine2 = booking.CustomerAddressLine2;
                customer.City = booking.CustomerCity;
                customer.State = booking.CustomerState;
                customer.PostalCode = booking.CustomerPostalCode;
                customer.Class = booking.CustomerClass;
            }

            m_customer = customer;

            string name = null, address = null;
            if (customer != null)
            {
                // A COD customer is shown as "COD" with no address.
                name = Customer.IsCODCustomer(customer)
                    ? "COD" : customer.Name;
                address = Customer.IsCODCustomer(customer)
                    ? null : customer.GetFormattedAddress();
            }

            Shared.SetLabelText(labCustName, name, "N/A");
            Shared.SetLabelText(labCustAddr, address, "N/A");

            // A status other than Normal is shown as text in the status badge, and the name and
            // address turn pink.
            if (customer != null && customer.Status != CustomerStatus.Normal)
            {
                labCustStatus.Text = customer.Status.ToString();
                labCustStatus.Visible = true;
                labCustName.BackColor = Color.Pink;
            }
            else
            {
                labCustStatus.Visible = false;
                labCustName.BackColor = this.BackColor;
            }

            labCustAddr.BackColor = labCustName.BackColor;
        }

        /// <summary>
        /// Not awaited by its callers, so everything after its first await runs later. Before that
        /// point it stores the customer and optional price, refreshes the view, raises
        /// CustomerPriceSelected only when a price was given, and may fill the suburb from the
        /// customer address. It then recalculates the charge and checks the credit limit.
        /// </summary>
        async void UseCustomer(BillingInfo price = null)
        {
            this.ViewModel.SetCustomer(labCustomerNumber.Text, m_customer, price);
            this.RefreshView();
            UpdatePONum();

            if (price != null)
            {
                CustomerPriceSelected?.Invoke(this, EventArgs.Empty);
            }

            if (Program.Settings.AutoFillSuburbUsingCustomerAddress)
                UseCustomerSuburb();

            await this.ViewModel.RecalculateTotalChargeAsync(false);

            await CheckCustomerCreditLimit();
        }

        /// <summary>
        /// Validate runs even when the credit request fails, so the credit-limit finding is
        /// recomputed and reaches the label through ViewModel_ValidationResultChanged.
        /// </summary>
        async Task CheckCustomerCreditLimit()
        {
            Customer customer = m_customer;

            try
            {
                await Task.Run(() =>
                    this.ViewModel.Session.Service.GetCustomerCreditInfo(customer));

                wheelCustomer.Hide();
            }
            catch (Exception ex)
            {
                wheelCustomer.Image = Properties.Resources.Error;
                toolTip1.Show(ex.Message, wheelCustomer);
            }

            this.ViewModel.Validate();
        }

        /// <summary>
        /// Example: no customer or a limit of 0 shows "N/A" even when a finding exists; a finding
        /// of type Error shows red "already exceeded", any other finding type shows orange "will be
        /// exceeded", and no finding shows "Normal".
        /// </summary>
        void UpdateCreditLimit()
        {
            labCreditLimit.Visible = true;
            labCreditLimit.ForeColor = SystemColors.ControlText;
            labCreditLimit.BackColor = SystemColors.Control;
            labCreditLimit.Image = null;

            if (m_customer == null || m_customer.CreditLimit <= 0)
            {
                labCreditLimit.Text = "N/A";
                return;
            }
            else if (m_creditLimitError != null)
            {
                labCreditLimit.ForeColor = Color.White;
                labCreditLimit.ImageAlign = ContentAlignment.MiddleRight;

                if (m_creditLimitError.ResultType == ValidationResultType.Error)
                {
                    labCreditLimit.Text = "Credit limit already exceeded";
                    labCreditLimit.BackColor = Color.Firebrick;
                    labCreditLimit.Image = Properties.Resources.Error;
                }
                else
                {
                    labCreditLimit.Text = "Credit limit will be exceeded";
                    labCreditLimit.BackColor = Color.DarkOrange;
                    labCreditLimit.Image = Properties.Resources.CommonWarn;
                }

                labCreditLimit.Visible = true;
            }
            else
            {
                labCreditLimit.Text = "Normal";
            }
        }

        /// <summary>
        /// The ticket's customer number is set before LoadCustomerInfo because that method reads it
        /// from the ticket; the chosen price is then passed to UseCustomer.
        /// </summary>
        private async void btnSearchCustomer_Click(object sender, EventArgs e)
        {
            using (var form = new CustomerSearchForm())
            {
                form.Truck = this.ViewModel.Truck;
                form.Session = this.ViewModel.Session;
                form.InitCustomerNumber = this.ViewModel.Ticket.CustomerNumber;
                form.TicketDate = this.ViewModel.Ticket.GenerationTime;

                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    var customer = form.SelectedCustomer;

                    // A COD selection always stores the fixed COD number, whatever the selected
                    // record's own number is.
                    decimal customerNumber = Customer.CODCustomerNumber;
                    if (!Customer.IsCODCustomer(customer))
                        customerNumber = customer.CustomerNumber;

                    labCustomerNumber.Text = Customer.FormatCustomerNumber(customerNumber);
                    this.ViewModel.Ticket.CustomerNumber = customerNumber;
                    await LoadCustomerInfo();
                    await CheckCustomerCreditLimit();
                    UseCustomer(form.SelectedPrice);
                }
            }
        }

        public event EventHandler CustomerPriceSelected;

        private async void btnRefreshCustInfo_Click(object sender, EventArgs e)
        {
            await LoadCustomerInfo(true);

            await CheckCustomerCreditLimit();
        }

        /// <summary>
        /// Uses the customer's city, state and postcode as the suburb; a null or COD customer
        /// leaves the suburb unchanged.
        /// </summary>
        void UseCustomerSuburb()
        {
            if (m_customer != null && !Customer.IsCODCustomer(m_customer))
            {
                var suburb = new Suburb();
                suburb.Name = m_customer.City;
                suburb.State = m_customer.State;
                suburb.PostCode = m_customer.PostalCode;
                this.ViewModel.SetSuburb(suburb);
                UpdateSuburb();
            }
        }

        /// <summary>
        /// Prefers the booking's service address, and falls back to the customer's suburb when the
        /// service city is empty.
        /// </summary>
        void UseBookingSuburb()
        {
            var booking = this.SelectedBooking;
            if (booking == null)
                return;

            // If suburb is empty, use customer's suburb
            if (string.IsNullOrEmpty(booking.ServCity))
            {
                UseCustomerSuburb();
                return;
            }

            var suburb = new Suburb();
            suburb.Name = booking.ServCity;
            suburb.State = booking.ServState;
            suburb.PostCode = booking.ServZipCode;
            this.ViewModel.SetSuburb(suburb);
            this.ViewModel.Validate();
            UpdateSuburb();
        }

        /// <summary>
        /// After a booking is chosen, it is set on the view model before the customer reload. The
        /// customer is then applied without a price, the suburb is set, and the PO number, its
        /// source and whether it is required are taken from the booking. RefreshView finally copies
        /// the PO number into the text box.
        /// </summary>
        private async void btnShowBookingList_Click(object sender, EventArgs e)
        {
            using (var form = new BookingListForm())
            {
                form.Session = this.ViewModel.Session;
                form.ViewModel = this.ViewModel;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    var booking = form.SelectedBooking;
                    this.ViewModel.SetBooking(booking);

                    this.SelectedBooking = booking;
                    SelectedBookingChanged?.Invoke(this, EventArgs.Empty);

                    await LoadCustomerInfo();
                    UseCustomer();
                    UseBookingSuburb();

                    this.ViewModel.PONumber = booking.PurchaseOrderNum;
                    this.ViewModel.PONumberSource = TicketViewModel.PurchaseOrderNumberSource.Booking;
                    this.ViewModel.PONumberRequired = booking.PurchaseOrderRequired;

                    this.RefreshView();
                }
            }
        }

        internal Booking SelectedBooking { get; private set; }

        public event EventHandler SelectedBookingChanged;

        /// <summary>
        /// Runs on every change, including changes made in code, so the ticket and its validation
        /// stay in step with the box.
        /// </summary>
        private void txtPONum_TextChanged(object sender, EventArgs e)
        {
            this.ViewModel.Ticket.PONumber = txtPONum.Text.Trim();
            this.ViewModel.Validate();

            btnClearPONum.Enabled = !this.ViewModel.PONumberReadOnly && !string.IsNullOrEmpty(txtPONum.Text);
        }

        private void btnUnlinkBooking_Click(object sender, EventArgs e)
        {
            // No is the default button, and any answer other than Yes leaves the booking linked.
            if (m_formLogger.ShowMessageBox(this, "Unlink the booking?", "Please confirm",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            this.SelectedBooking = null;
            this.ViewModel.SetBooking(null);
            this.ViewModel.Validate();
            this.RefreshView();

            SelectedBookingChanged?.Invoke(this, EventArgs.Empty);
        }

        void UpdateSuburb()
        {
            Ticket ticket = this.ViewModel.Ticket;

            // Example: "Northside", "QLD", "4000" gives "Northside, QLD 4000"; only postcode
            // "4000" gives ",  4000", which trims to "4000"; all empty trims to "" and shows "Not
            // specified".
            string suburb = $"{ticket.SuburbName}, {ticket.SuburbState} {ticket.SuburbPostCode}";
            suburb = suburb.Trim(new char[] { ',', ' ' });

            this.btnSuburb.Text = string.IsNullOrEmpty(suburb)
                ? "Not specified" : suburb;
        }

        private void btnSuburb_Click(object sender, EventArgs e)
        {
            var ticket = this.ViewModel.Ticket;

            // The dialog opens pre-filled with the ticket's current suburb; the ticket changes
            // only on OK with a non-null selection.
            using (var form = new SuburbSelectForm())
            {
                form.Session = this.ViewModel.Session;

                form.SelectedSuburb = new Suburb();
                form.SelectedSuburb.Name = ticket.SuburbName;
                form.SelectedSuburb.State = ticket.SuburbState;
                form.SelectedSuburb.PostCode = ticket.SuburbPostCode;

                if (form.ShowDialog(this) == DialogResult.OK &&
                    form.SelectedSuburb != null)
                {
                    this.ViewModel.SetSuburb(form.SelectedSuburb);
                    this.ViewModel.Validate();

                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Shows the message of the current credit-limit finding; a click does nothing when there
        /// is none.
        /// </summary>
        private void labCreditLimit_Click(object sender, EventArgs e)
        {
            if (m_creditLimitError == null)
                return;

            MessageBox.Show(this, m_creditLimitError.ErrorMessage,
                "Credit limit exceeded", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void UpdatePONum()
        {
            // A trailing asterisk marks the PO number as required.
            labPONum.Text = this.ViewModel.PONumberRequired ? "PO Num: *" : "PO Num:";
            txtPONum.Text = this.ViewModel.Ticket.PONumber;
        }

        private void btnClearPONum_Click(object sender, EventArgs e)
        {
            // Asks for confirmation only when the box holds non-whitespace text, and answering No
            // keeps the value. UpdatePONum then reloads the box from the ticket.
            if (!string.IsNullOrWhiteSpace(txtPONum.Text) &&
                m_formLogger.ShowMessageBox(this, FormTranslator.T("Clear current PO Number?", null, true), "Confirm",
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.No)
                return;

            this.ViewModel.PONumber = string.Empty;
            this.UpdatePONum();

            txtPONum.Focus();
        }

        private void txtBookingNum_Validating(object sender, CancelEventArgs e)
        {
            // Trims the entry, then requires any non-empty value to parse as a decimal under the
            // current culture. For example "12345" passes and "12A" fails. On failure, e.Cancel
            // keeps focus in the box, while an empty value is accepted.
            txtBookingNum.Text = txtBookingNum.Text.Trim();

            if (!string.IsNullOrEmpty(txtBookingNum.Text) && !decimal.TryParse(txtBookingNum.Text, out _))
            {
                m_formLogger.ShowMessageBox(this, "Booking number is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
            }
        }
    }
}

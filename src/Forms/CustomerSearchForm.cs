/*
 * Each keystroke in the search box rebuilds the customer list through ShowCustomers, which ends by
 * calling ShowPrices; picking another customer calls ShowPrices alone. m_customers and m_prices
 * stay index-aligned with the two list boxes, which is how OK turns the highlighted rows back into
 * objects. Session must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;

namespace WeighbridgeModule
{
    /// <summary>
    /// Finds a cached customer (or the COD entry) by number or name, and offers the customer's
    /// prices for the ticket's date.
    /// </summary>
    internal partial class CustomerSearchForm : Form
    {
        readonly FormLogger m_formLogger = new FormLogger("CustomerSearchForm");
        /// <summary>
        /// Rebuilt on each search in the same order as the rows of listCustomers; m_prices does the
        /// same for listPrices.
        /// </summary>
        List<Customer> m_customers = new List<Customer>();
        List<BillingInfo> m_prices = new List<BillingInfo>();

        public CustomerSearchForm()
        {
            InitializeComponent();
            m_formLogger.AttachButtonLogging(this);
        }

        public Truck Truck { get; set; }

        internal Session Session { get; set; }

        public decimal InitCustomerNumber { get; set; }

        public DateTime? TicketDate { get; set; }

        public Customer SelectedCustomer { get; private set; }

        /// <summary>
        /// The price picked with the customer, or null.
        /// </summary>
        public BillingInfo SelectedPrice { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Truck != null && Truck.CustomerNumber != 0)
                Text += string.Format(" (truck {0} is linked to customer {1})", Truck.TruckNumber, Customer.FormatCustomerNumber(Truck.CustomerNumber));
            ShowCustomers();
        }

        void ShowCustomers()
        {
            var search = txtSearch.Text.Trim();
            // Read before m_customers is replaced, because the index belongs to the old list. The
            // highlighted customer, or InitCustomerNumber when no row is highlighted, is
            // reselected if it still matches.
            var current = listCustomers.SelectedIndex >= 0 ? m_customers[listCustomers.SelectedIndex].CustomerNumber : InitCustomerNumber;
            // The COD entry heads the list whatever the search text.
            m_customers = new List<Customer>() { Session.Customers.Find(Customer.CODCustomerNumber.ToString(), false) };
            // A search of "12" keeps numbers whose formatted form starts with 12 and names that
            // contain "12" in any case; an empty search keeps every cached customer.
            m_customers.AddRange(SQLiteDb.Conn.Table<Customer>().ToList().Where(x => search.Length == 0
                || Customer.FormatCustomerNumber(x.CustomerNumber).StartsWith(search)
                || (x.Name ?? "").IndexOf(search, StringComparison.InvariantCultureIgnoreCase) >= 0).OrderBy(x => x.CustomerNumber));

            listCustomers.Items.Clear();
            foreach (var customer in m_customers)
            {
                listCustomers.Items.Add(string.Format("{0} - {1}", Customer.FormatCustomerNumber(customer.CustomerNumber), customer.Name));
                if (customer.CustomerNumber == current)
                    listCustomers.SelectedIndex = listCustomers.Items.Count - 1;
            }
            // Also runs when no row was reselected, so the prices shown never belong to a customer
            // who is no longer listed.
            ShowPrices();
        }

        void ShowPrices()
        {
            var customer = listCustomers.SelectedIndex >= 0 ? m_customers[listCustomers.SelectedIndex] : null;
            // Only customer-sourced prices with this customer number count, and only those valid
            // on the ticket date when one is set.
            m_prices = customer == null ? new List<BillingInfo>() : BillingRepository.GetAllBillingInfo().FindAll(x => x.Source == BillingInfoSource.Customer
                && x.CustomerNumber == customer.CustomerNumber && (TicketDate == null || x.IsWithinDateRange(TicketDate.Value)));
            listPrices.Items.Clear();
            foreach (var price in m_prices)
                listPrices.Items.Add(string.Format("{0} [{1}, {2}] {3} - {4:0.00}", price.WasteType, price.ServiceFunction, price.BillingUnit, price.ContainerType, price.UnitPrice));
            // A lone price is preselected so OK takes it; with several, the user must pick one, or
            // SelectedPrice stays null.
            if (m_prices.Count == 1)
                listPrices.SelectedIndex = 0;
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            ShowCustomers();
        }

        private void listCustomers_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowPrices();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no customer highlighted, OK does nothing and the dialog stays open.
            if (listCustomers.SelectedIndex < 0)
                return;
            SelectedCustomer = m_customers[listCustomers.SelectedIndex];
            SelectedPrice = listPrices.SelectedIndex >= 0 ? m_prices[listPrices.SelectedIndex] : null;
            DialogResult = DialogResult.OK;
        }
    }
}

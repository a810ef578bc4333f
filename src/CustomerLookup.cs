using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;

namespace WeighbridgeModule
{
    /// <summary>
    /// Finds customers in the cache or on the server.
    /// </summary>
    internal class CustomerLookup
    {
        readonly BackOfficeService m_service;

        public CustomerLookup(BackOfficeService service)
        {
            m_service = service;
        }

        /// <summary>
        /// The customer that the last lookup gave, or that the view model last set on the ticket,
        /// which the editor then fills with credit info.
        /// </summary>
        public Customer LastFound { get; set; }

        /// <summary>
        /// The COD numbers give the built-in COD customer; with onServer the server's answer is
        /// cached. Null when the customer is unknown.
        /// </summary>
        public Customer FindCustomer(string customerNumberText, bool onServer)
        {
            LastFound = Find(customerNumberText, onServer);
            return LastFound;
        }

        /// <summary>
        /// The lookup alone, which leaves LastFound as it is.
        /// </summary>
        public Customer Find(string customerNumberText, bool onServer)
        {
            decimal number;
            if (!decimal.TryParse(customerNumberText, out number))
                return null;
            if (Customer.IsCODCustomer(number))
                return new Customer() { CustomerNumber = number, Name = "COD" };
            if (!onServer)
                return SQLiteDb.Conn.Find<Customer>(number);

            var customer = m_service.FindCustomer(number);
            CustomerRepository.SaveCustomer(customer);
            return customer;
        }
    }
}

using System;
using System.Linq;
using SQLite;

namespace WeighbridgeModule.Model
{
    public class Customer
    {
        /// <summary>
        /// The numbers 0 and 1 are reserved for COD / walk-in customers.
        /// </summary>
        public const decimal CODCustomerNumber = 0;

        [PrimaryKey]
        public decimal CustomerNumber { get; set; }

        public string Name { get; set; }

        public string Class { get; set; }

        /// <summary>
        /// The customer belongs to this site's branch.
        /// </summary>
        public bool MyBranch { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostalCode { get; set; }

        public CustomerStatus Status { get; set; }

        /// <summary>
        /// Zero or less means no limit.
        /// </summary>
        public decimal CreditLimit { get; set; }

        public decimal Balance { get; set; }

        public static bool IsCODCustomer(decimal customerNumber)
        {
            return customerNumber == CODCustomerNumber || customerNumber == 1;
        }

        public static bool IsCODCustomer(Customer customer)
        {
            return customer != null && IsCODCustomer(customer.CustomerNumber);
        }

        public static string FormatCustomerNumber(decimal customerNumber)
        {
            return customerNumber.ToString("0.0#####");
        }

        /// <summary>
        /// The address lines, then "City State PostalCode", one a line; blank parts are left out.
        /// </summary>
        public string GetFormattedAddress()
        {
            var lastLine = string.Join(" ", new[] { City, State, PostalCode }.Where(x => !string.IsNullOrWhiteSpace(x)));
            return string.Join(Environment.NewLine, new[] { AddressLine1, AddressLine2, lastLine }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }
    }
}

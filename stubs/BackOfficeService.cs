// Stand-in for the RMSLib.AppData back-office server client: the real server can't be had, so
// this one answers from its own data file, ServerData.xml in the app-data folder (root
// ServerData with the lists Customers and Bookings). A missing or unreadable file is a server
// that can't be reached, and every call throws. It works on the program's model classes, so it
// is compiled into the program (see src/WeighbridgeModule.csproj), not into Stubs.dll.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GenLib.Utils;
using WeighbridgeModule;
using WeighbridgeModule.Model;

namespace RMSLib.AppData
{
    public class BackOfficeService
    {
        static readonly string LogSource = "BackOfficeService";

        [XmlRoot("ServerData")]
        public class ServerData
        {
            public List<Customer> Customers { get; set; } = new List<Customer>();

            public List<Booking> Bookings { get; set; } = new List<Booking>();
        }

        public static string DataFileName { get { return Path.Combine(Program.AppDataPath, "ServerData.xml"); } }

        ServerData Load()
        {
            try
            {
                using (var stream = File.OpenRead(DataFileName))
                    return (ServerData)new XmlSerializer(typeof(ServerData)).Deserialize(stream);
            }
            catch (Exception ex)
            {
                Logger.Warn(LogSource, string.Format("Server data \"{0}\" can't be read: {1}", DataFileName, ex.Message));
                throw new IOException("The back-office server can't be reached.", ex);
            }
        }

        public Customer FindCustomer(decimal customerNumber)
        {
            return Load().Customers.Find(x => x.CustomerNumber == customerNumber);
        }

        public List<Booking> FindBookings(string truckNumber, DateTime start, DateTime end)
        {
            return Load().Bookings.FindAll(x => string.Equals(x.TruckNumber, truckNumber, StringComparison.InvariantCultureIgnoreCase)
                && x.TransDate >= start && x.TransDate <= end);
        }

        /// <summary>
        /// Copies the server's credit limit and balance onto the customer.
        /// </summary>
        public void GetCustomerCreditInfo(Customer customer)
        {
            if (customer == null)
                return;
            var found = FindCustomer(customer.CustomerNumber);
            if (found == null)
                return;
            customer.CreditLimit = found.CreditLimit;
            customer.Balance = found.Balance;
        }
    }
}

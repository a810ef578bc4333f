using System;
using System.Collections.Generic;
using System.Linq;
using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;

namespace WeighbridgeModule
{
    /// <summary>
    /// The joints between the views, the cache and the back-office server.
    /// </summary>
    internal class Session
    {
        /// <summary>
        /// A sub-ticket carries a number with this prefix until its master renumbers it.
        /// </summary>
        public const string TemporaryTicketNumberPrefix = "TMP-";

        public static bool IsTemporaryTicketNumber(Ticket ticket)
        {
            return ticket.TicketNumber != null && ticket.TicketNumber.StartsWith(TemporaryTicketNumberPrefix);
        }

        public Session(BackOfficeService service)
        {
            Service = service;
            Customers = new CustomerLookup(service);
        }

        public BackOfficeService Service { get; }

        public CustomerLookup Customers { get; }

        public List<ContainerType> ContainerTypes { get; private set; } = new List<ContainerType>();

        public List<WasteType> WasteTypes { get; private set; } = new List<WasteType>();

        public List<WasteType> WasteTypesWithPrice { get; private set; } = new List<WasteType>();

        /// <summary>
        /// The sub-locations and haulers.
        /// </summary>
        public List<Vendor> Vendors { get; private set; } = new List<Vendor>();

        /// <summary>
        /// The code of the default container type, kept in the session cache.
        /// </summary>
        public string DefaultContainerTypeId
        {
            get { return SessionRepository.GetGenericInfo<string>("DefaultContainerTypeId"); }
            set { SessionRepository.SetGenericInfo("DefaultContainerTypeId", value); }
        }

        /// <summary>
        /// The truck's bookings in the date range; with onServer, the server's bookings are
        /// cached first.
        /// </summary>
        public List<Booking> FindBookingsByTruck(string keywords, string truckNumber, DateTime start, DateTime end, bool onServer)
        {
            if (onServer)
                SessionRepository.SaveBookings(Service.FindBookings(truckNumber, start, end));
            return SessionRepository.GetBookings(keywords, truckNumber, start, end);
        }

        public void LoadContainerTypes(bool validOnly)
        {
            ContainerTypes = SessionRepository.GetContainerTypes().FindAll(x => x.IsValid || !validOnly);
        }

        /// <summary>
        /// Without withPriceOnly, every cached waste type is taken, as a booking's may have no
        /// price here.
        /// </summary>
        public void LoadWasteTypes(bool withPriceOnly)
        {
            WasteTypes = withPriceOnly ? GetWasteTypesWithPrice() : SessionRepository.GetWasteTypes();
        }

        public void LoadWasteTypesWithPrice()
        {
            WasteTypesWithPrice = GetWasteTypesWithPrice();
        }

        public void LoadVendors()
        {
            Vendors = SessionRepository.GetVendors();
        }

        /// <summary>
        /// The waste types that a cached price prices: same code and service function, and the
        /// same unit unless the price has none.
        /// </summary>
        static List<WasteType> GetWasteTypesWithPrice()
        {
            var prices = BillingRepository.GetAllBillingInfo();
            return SessionRepository.GetWasteTypes().FindAll(w => prices.Any(p =>
                string.Equals(p.WasteType, w.Code, StringComparison.InvariantCultureIgnoreCase) && p.ServiceFunction == w.ServiceFunction
                && (string.IsNullOrEmpty(p.BillingUnit) || string.Equals(p.BillingUnit, w.Uom, StringComparison.InvariantCultureIgnoreCase))));
        }
    }
}

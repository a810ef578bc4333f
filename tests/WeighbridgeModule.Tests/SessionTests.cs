/*
 * Checks Session against a back office that reads its data from BackOfficeService.DataFileName, a
 * file WriteServerData fills. Lookups read the cache and call the server only when asked to. What
 * the server returns is then kept in the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using Xunit;

namespace WeighbridgeModule.Tests
{
    public class SessionTests : CacheTestBase
    {
        internal readonly Session m_session = new Session(new BackOfficeService());

        /// <summary>
        /// Serializes the customers and bookings as ServerData. A null booking list is written as
        /// an empty one.
        /// </summary>
        internal static void WriteServerData(List<Customer> customers, List<Booking> bookings = null)
        {
            using (var stream = File.Create(BackOfficeService.DataFileName))
                new XmlSerializer(typeof(BackOfficeService.ServerData)).Serialize(stream,
                    new BackOfficeService.ServerData() { Customers = customers, Bookings = bookings ?? new List<Booking>() });
        }

        [Fact]
        public void FindCustomer_LooksInTheCacheOrOnTheServer()
        {
            // The data file doesn't exist yet, so asking the server fails with an IOException.
            Assert.Throws<IOException>(() => m_session.Customers.FindCustomer("500", true));
            WriteServerData(new List<Customer>() { new Customer() { CustomerNumber = 500, Name = "Acme", CreditLimit = 100 }, new Customer() { CustomerNumber = 501, Name = "Bolt" } });

            // The file now exists, but a cache-only lookup can't see server data.
            Assert.Null(m_session.Customers.FindCustomer("500", false));
            Assert.Equal("Acme", m_session.Customers.FindCustomer("500", true).Name);
            // The earlier server lookup stored customer 500, so the cache now finds it.
            Assert.Equal("Acme", m_session.Customers.FindCustomer("500", false).Name);
            Assert.Null(m_session.Customers.FindCustomer("404", true));
            // Number 1 resolves to a customer named COD without a cache entry.
            Assert.Equal("COD", m_session.Customers.FindCustomer("1", false).Name);
            // Only customer 500 was cached. The COD customer, the miss and the never-requested 501
            // are not stored.
            Assert.Equal(1, CustomerRepository.GetCustomersCount());
        }

        [Fact]
        public void FindBookingsByTruck_CachesTheServersBookings()
        {
            var day = new DateTime(2026, 5, 10);
            SessionRepository.SaveBookings(new List<Booking>() { new Booking() { Id = "1", TruckNumber = "TRK1", TransDate = day, TransStatus = "A" } });
            WriteServerData(new List<Customer>(), new List<Booking>() {
                new Booking() { Id = "2.1", TruckNumber = "trk1", TransDate = day.AddDays(1), TransStatus = "A" },
                new Booking() { Id = "3", TruckNumber = "TRK1", TransDate = day.AddDays(9), TransStatus = "A" },
                new Booking() { Id = "4", TruckNumber = "TRK2", TransDate = day, TransStatus = "A" } });

            // Without the server only the cached booking is found.
            Assert.Equal(new[] { "1" }, m_session.FindBookingsByTruck(null, "TRK1", day, day.AddDays(2), false).Select(x => x.Id));
            // The server adds booking 2.1, matched on truck ignoring case and stored as "2|1".
            // Booking 3 is out of range and booking 4 is on another truck.
            Assert.Equal(new[] { "1", "2|1" }, m_session.FindBookingsByTruck(null, "TRK1", day, day.AddDays(2), true).Select(x => x.Id).OrderBy(x => x));
            // Only the one matching server booking was added to the cache.
            Assert.Equal(2, SessionRepository.GetBookingsCount());
        }
    }
}

/*
 * Checks SessionRepository's session cache on a fresh database. The tests cover typed key-value
 * entries, logged-in users, the single invoice setting, branches, reference lists, ticket numbers
 * kept in an encrypted file, and searches over waste inventory, bookings and route summaries.
 * Several Save methods replace their whole table rather than merging. Searches by truck, code or
 * keyword are expected to ignore case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using Xunit;

namespace WeighbridgeModule.Tests
{
    public class SessionRepositoryTests : CacheTestBase
    {
        [Fact]
        public void GenericInfo_RoundTripsAndClearEmptiesTheCache()
        {
            // A key never set gives the type's default, here 0.
            Assert.Equal(0, SessionRepository.GetGenericInfo<int>("Count"));
            SessionRepository.SetGenericInfo("Count", 42);
            SessionRepository.SetGenericInfo("Since", new DateTime(2026, 1, 2));
            Assert.Equal(42, SessionRepository.GetGenericInfo<int>("Count"));
            Assert.Equal(new DateTime(2026, 1, 2), SessionRepository.GetGenericInfo<DateTime>("Since"));
            // Asking for a reference type that the stored value doesn't fit gives null.
            Assert.Null(SessionRepository.GetGenericInfo<Customer>("Count"));
            SessionRepository.SetGenericInfo("Count", "many");
            // A stored string that can't be read as an int throws instead of giving a default.
            Assert.ThrowsAny<Exception>(() => SessionRepository.GetGenericInfo<int>("Count"));

            CustomerRepository.SaveCustomer(new Customer() { CustomerNumber = 500 });
            // Clear empties other cached tables as well, customers among them.
            SessionRepository.Clear();
            Assert.Null(SessionRepository.GetGenericInfo<string>("Count"));
            Assert.Equal(0, CustomerRepository.GetCustomersCount());
        }

        [Fact]
        public void UsersInvoiceSettingAndBranches_AreKept()
        {
            SessionRepository.SaveLoggedInUser(new User() { UserName = "amy" });
            SessionRepository.SaveLoggedInUser(new User() { UserName = "amy" });
            SessionRepository.SaveLoggedInUser(new User() { UserName = "bob" });
            // The same user name saved twice is kept once, so two users remain.
            Assert.Equal(2, SessionRepository.GetLoggedInUsers().Count);
            Assert.Throws<ArgumentNullException>(() => SessionRepository.SaveLoggedInUser(null));

            Assert.Null(SessionRepository.GetInvoiceSetting());
            // Null until first saved. A second save replaces the first, leaving a single row.
            SessionRepository.SaveInvoiceSetting(new InvoiceSetting());
            SessionRepository.SaveInvoiceSetting(new InvoiceSetting());
            Assert.NotNull(SessionRepository.GetInvoiceSetting());
            Assert.Equal(1, SQLiteDb.Conn.Table<InvoiceSetting>().Count());

            SessionRepository.SaveBranches(new List<Branch>() { new Branch() { Code = "N" }, new Branch() { Code = "S" } });
            SessionRepository.SaveBranches(new List<Branch>() { new Branch() { Code = "W" } });
            // The second call replaces the branch list rather than adding to it.
            Assert.Equal(new[] { "W" }, SessionRepository.GetBranches().Select(x => x.Code));
        }

        [Fact]
        public void TicketNumbers_AreGeneratedFromTheEncryptedFileUntil9999()
        {
            // No ticket-number file exists yet, so no number can be generated.
            Assert.Null(SessionRepository.GenerateNextTicketNumber());

            SessionRepository.ResetTicketNumber(12);
            // The number is the reset prefix followed by a four-digit sequence: prefix 12 and
            // sequence 1 give 120001.
            Assert.Equal("120001", SessionRepository.GenerateNextTicketNumber().ToString());
            Assert.Equal("120002", SessionRepository.GenerateNextTicketNumber().ToString());
            // Reading the current number does not advance the sequence.
            Assert.Equal("120002", SessionRepository.GetCurrentTicketNumber().ToString());

            var full = SessionRepository.ResetTicketNumber(13);
            full.LocalSeqNum = 9999;
            // The state returned by the reset is written back with the sequence at 9999, into the
            // file the repository reads.
            GenLib.Utils.XmlFileHelper.SaveToXmlEncrypted(Path.Combine(Program.AppDataPath, "TicketNum.dat"), full);
            Assert.Equal("139999", SessionRepository.GenerateNextTicketNumber().ToString());
            // At 9999 the sequence stops advancing, so both calls return 139999.
            Assert.Equal("139999", SessionRepository.GenerateNextTicketNumber().ToString());
        }

        [Fact]
        public void ReferenceData_IsSavedAndRead()
        {
            SessionRepository.SaveWasteTypes(new List<WasteType>() { new WasteType() { Code = "GW" }, new WasteType() { Code = "GW", Uom = "T" } });
            SessionRepository.SaveWasteTypes(new List<WasteType>() { new WasteType() { Code = "CONC" } });
            // Duplicate GW codes are accepted, and the next save replaces the whole list.
            Assert.Equal(new[] { "CONC" }, SessionRepository.GetWasteTypes().Select(x => x.Code));

            SessionRepository.SaveVendorDisposalRates(new List<VendorDisposalRate>() {
                new VendorDisposalRate() { VendorNumber = 7, WasteType = "GW" }, new VendorDisposalRate() { VendorNumber = 7, WasteType = "CONC" },
                new VendorDisposalRate() { VendorNumber = 8, WasteType = "ASB" } });
            SessionRepository.SaveVendors(new List<Vendor>() { new Vendor() { VendorNumber = 7, Name = "Pit" } });
            // The vendor's WasteTypes is built from the disposal rates saved before it. It is a
            // comma-led list of vendor 7's codes in saved order. Vendor 8 has no vendor row, so
            // its rate appears nowhere.
            Assert.Equal(",GW,CONC", SessionRepository.GetVendors().Single().WasteTypes);
        }

        [Fact]
        public void GetWasteInventory_FiltersByThisSiteWasteTypeAndSubLocation()
        {
            // Site ids are written in N0 format, the form the site filter compares against.
            var site = 1001m.ToString("N0");
            SessionRepository.SaveWasteInventory(new List<WasteInventory>() {
                new WasteInventory() { Id = "1", SiteId = site, WasteTypeCode = "GW", SubLocationVendorId = "1,002" },
                new WasteInventory() { Id = "2", SiteId = site, WasteTypeCode = "CONC", SubLocationVendorId = "1002" },
                new WasteInventory() { Id = "3", SiteId = site, WasteTypeCode = "GW", SubLocationVendorId = "1003" },
                new WasteInventory() { Id = "4", SiteId = "2,002", WasteTypeCode = "GW", SubLocationVendorId = "1002" } });

            // With no arguments every row comes back, other sites included.
            Assert.Equal(4, SessionRepository.GetWasteInventory().Count);
            // Null filters still limit the rows to this site, which drops row 4.
            Assert.Equal(new[] { "1", "2", "3" }, SessionRepository.GetWasteInventory(null, null).Select(x => x.Id));
            // The waste type ignores case and "1002" matches the stored "1,002". Row 2 is another
            // waste type and row 3 another sub-location.
            Assert.Equal(new[] { "1" }, SessionRepository.GetWasteInventory("gw", "1002").Select(x => x.Id));
        }

        [Fact]
        public void Bookings_AreFoundByKeywordsTruckAndDates()
        {
            var day = new DateTime(2026, 5, 10);
            var bookings = Enumerable.Range(1, 4).Select(i => new Booking() { Id = "100." + i, TransDate = day.AddDays(i), TruckNumber = "TRK1", TransStatus = "A", CustomerName = "Acme" }).ToList();
            bookings[3].TransStatus = "V";
            bookings.Add(new Booking() { Id = "200", TransDate = day, TruckNumber = "TRK2", TransStatus = "I" });
            bookings.Add(new Booking() { Id = "300", TransDate = day, TruckNumber = "TRK2", CustomerName = "Bolt", TransStatus = "A" });
            SessionRepository.SaveBookings(bookings);

            // All six bookings are stored, whatever their status.
            Assert.Equal(6, SessionRepository.GetBookingsCount());
            // Ids are stored with "." turned into "|", and GetBooking accepts the dotted form.
            Assert.Equal("100|2", SessionRepository.GetBooking("100.2").Id);
            Assert.Null(SessionRepository.GetBooking(""));
            // The truck matches ignoring case, and the date range includes both ends. Only the
            // bookings one and two days after the start fall inside it.
            Assert.Equal(new[] { "100|1", "100|2" }, SessionRepository.GetBookings(null, "trk1", day, day.AddDays(2)).Select(x => x.Id));
            // The extra argument 1 narrows the same truck search to two bookings.
            Assert.Equal(2, SessionRepository.GetBookings(null, "TRK1", day, day.AddDays(9), 1).Count);
            // A keyword equal to a dotted booking id finds that booking.
            Assert.Equal(new[] { "100|3" }, SessionRepository.GetBookings("100.3", null, day, day.AddDays(9)).Select(x => x.Id));
            // A keyword matches part of a customer name ignoring case, so "bol" finds booking 300
            // only.
            Assert.Equal(new[] { "300" }, SessionRepository.GetBookings("bol", null, day, day.AddDays(9)).Select(x => x.Id));
        }

        [Fact]
        public void RouteSummaries_TakeTheServiceCodesOperationGroupAndAreFoundByTruckAndDates()
        {
            var day = new DateTime(2026, 5, 10);
            SessionRepository.SaveServiceCodes(new List<ServiceCode>() { new ServiceCode() { Id = "COL", OperationGroup = OperationGroupMode.Collection } });
            SessionRepository.SaveRouteSummaries(new List<RouteSummary>() {
                new RouteSummary() { Id = "R1", RouteDate = day, TruckNumber = "TRK1", ServiceCode = "col" },
                new RouteSummary() { Id = "R2", RouteDate = day, TruckNumber = "TRK1", ServiceCode = "COL", OperationGroup = OperationGroupMode.Delivery },
                new RouteSummary() { Id = "R3", RouteDate = day.AddDays(5), TruckNumber = "TRK1" },
                new RouteSummary() { Id = "R4", RouteDate = day, TruckNumber = "TRK2" } });

            // R3 is outside the date range and R4 is on another truck. The result is sorted
            // because the order isn't relied on.
            var found = SessionRepository.GetRouteSummaries("trk1", day, day.AddDays(1)).OrderBy(x => x.Id).ToList();
            Assert.Equal(new[] { "R1", "R2" }, found.Select(x => x.Id));
            // R1 takes Collection from service code COL even though its code is lower case. R2
            // keeps the Delivery it was saved with.
            Assert.Equal(new[] { OperationGroupMode.Collection, OperationGroupMode.Delivery }, found.Select(x => x.OperationGroup).ToArray());
        }
    }
}

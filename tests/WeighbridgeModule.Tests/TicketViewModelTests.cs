/*
 * Tests TicketViewModel with a Session over a BackOfficeService and the cached data from
 * CacheTestBase. It covers credit-limit validation, price recalculation, customer and booking
 * linking with the edit flags that follow them, booking-number lookup and the PO rule, suburb,
 * container and waste type checks, and sub-location and hauler choice by list index. Most checks
 * call Validated (the extension at the end) to run Validate. They then use Fields to read field
 * names from both validation results, so a field's presence means it was flagged for saving or
 * completing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using WeighbridgeModule.ViewModel;
using Xunit;

namespace WeighbridgeModule.Tests
{
    public class TicketViewModelTests : CacheTestBase
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so each test gets its own session.
        /// </summary>
        readonly Session m_session = new Session(new BackOfficeService());

        TicketViewModel NewViewModel(Ticket ticket = null)
        {
            return new TicketViewModel(m_session, ticket ?? NewTicket("1001"));
        }

        /// <summary>
        /// Merges the saving and completing results and keeps only field names, so checks see
        /// whether a field was flagged but not how severely.
        /// </summary>
        static string[] Fields(TicketViewModel vm)
        {
            return vm.ValidationResultForSaving.Items.Concat(vm.ValidationResultForCompleting.Items).Select(x => x.FieldName).ToArray();
        }

        [Fact]
        public void Validate_ChecksTheCreditLimitOfTheLookedUpCustomerWithThisTicketsCharge()
        {
            // The customer has a limit of 1000 and a balance of 900; each check refreshes credit
            // info from the server data before validating.
            SessionTests.WriteServerData(new List<Customer>() { new Customer() { CustomerNumber = 500, Name = "Acme", CreditLimit = 1000, Balance = 900 } });
            var vm = NewViewModel();
            vm.Ticket.CustomerNumber = 500;
            var updates = 0;
            vm.ValidationResultUpdated += (s, e) => updates++;
            Func<ValidationResultItem> check = () => {
                var customer = m_session.Customers.FindCustomer("500", true);
                m_session.Service.GetCustomerCreditInfo(customer);
                return vm.Validated().ValidationResultForCompleting.FindByFieldName("CreditLimit");
            };

            // With no charge there is no credit item; a charge of 100 plus 10 tax brings the total
            // to 1010, past the limit, which gives a warning.
            Assert.Null(check());
            vm.Ticket.TotalChargeExcTax = 100;
            vm.Ticket.Tax = 10;
            Assert.Equal(ValidationResultType.Warning, check().ResultType);
            SessionTests.WriteServerData(new List<Customer>() { new Customer() { CustomerNumber = 500, CreditLimit = 1000, Balance = 1001 } });
            // A balance already over the limit gives an error, and a customer without a limit
            // gives no item at all.
            Assert.Equal(ValidationResultType.Error, check().ResultType);
            SessionTests.WriteServerData(new List<Customer>() { new Customer() { CustomerNumber = 500, Balance = 1001 } });
            Assert.Null(check());
            vm.Ticket.CustomerNumber = 501;
            Assert.Null(vm.Validated().ValidationResultForCompleting.FindByFieldName("CreditLimit"));
            // Five Validate calls give five events, so the event fires once per validation.
            Assert.Equal(5, updates);
        }

        [Fact]
        public async System.Threading.Tasks.Task RecalculateTotalCharge_PricesTheNetWeightWithTheMostPersonalPrice()
        {
            Func<BillingInfoSource, decimal, BillingInfo> price = (source, unitPrice) => new BillingInfo() {
                Source = source, WasteType = "GW", BillingUnit = "T", UnitPrice = unitPrice, TaxRate = 0.1m, CustomerNumber = 500, CustomerClass = "TRADE" };
            // Net weight is 12000 - 10000 kg = 2 t, and the trailer adds 3 - 2 = 1 t, so 3 t is
            // billed.
            var ticket = NewTicket("1001");
            ticket.WasteType = "GW";
            ticket.BillingUnit = "T";
            ticket.CustomerNumber = 500;
            ticket.CustomerClass = "TRADE";
            ticket.WeightInKg = 12000;
            ticket.WeightOutKg = 10000;
            ticket.CreateTrailerTicket(3f, 2f, WeightUnit.Tonne);
            var vm = NewViewModel(ticket);
            BillingInfo calculated = null;
            vm.PriceCalculated += (s, e) => calculated = e;

            // With no prices cached, no price event fires and the charge stays 0.
            await vm.RecalculateTotalChargeAsync(false);
            Assert.Null(calculated);
            Assert.Equal(0m, ticket.TotalChargeExcTax);

            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { price(BillingInfoSource.Generic, 10), price(BillingInfoSource.CustomerClass, 20) });
            await vm.RecalculateTotalChargeAsync(false);
            // The customer-class price beats the generic one: 3 t x 20 = 60.
            Assert.Equal(60m, ticket.TotalChargeExcTax);
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { price(BillingInfoSource.Customer, 30) }, false);
            await vm.RecalculateTotalChargeAsync(false);
            // A customer price beats both: 3 t x 30 = 90, with 10% tax giving 9.
            Assert.Equal(new[] { 90m, 9m }, new[] { ticket.TotalChargeExcTax, ticket.Tax });
            Assert.Equal(30m, calculated.UnitPrice);
            // Without a billing unit the charge is left at its previous value.
            ticket.BillingUnit = null;
            await vm.RecalculateTotalChargeAsync(false);
            Assert.Equal(90m, ticket.TotalChargeExcTax);

            // A completed ticket keeps its charge even after its weight changes.
            ticket.Status = TicketStatus.Completed;
            ticket.WeightInKg = 20000;
            await vm.RecalculateTotalChargeAsync(false);
            Assert.Equal(90m, ticket.TotalChargeExcTax);
        }

        [Fact]
        public void SetCustomerAndBooking_FillTheTicketAndTheEditFlagsFollowIt()
        {
            // The truck is linked to customer 777, and the new ticket's unset customer does not
            // match it.
            SQLiteDb.Conn.Insert(new Truck() { TruckNumber = "TRK1", CustomerNumber = 777 });
            var vm = NewViewModel();
            var changes = 0;
            vm.CustomerChanged += (s, e) => changes++;
            Assert.True(vm.LinkedCustomerMismatched);

            // "777.0" is parsed to 777, and the billing info fills in waste type, unit, container
            // and service function.
            vm.SetCustomer("777.0", null, new BillingInfo() { WasteType = "GW", BillingUnit = "T", ContainerType = "B10", ServiceFunction = TicketServiceFunction.In });
            Assert.Equal(new object[] { 777m, "GW", "T", "B10", TicketServiceFunction.In },
                new object[] { vm.Ticket.CustomerNumber, vm.Ticket.WasteType, vm.Ticket.BillingUnit, vm.Ticket.ContainerType, vm.Ticket.ServiceFunction });
            Assert.False(vm.LinkedCustomerMismatched);
            // CustomerNumber is still flagged while no customer record is supplied.
            Assert.Contains("CustomerNumber", Fields(vm.Validated()));
            // A given customer's number wins over the string, City becomes the address, the
            // earlier waste type stays, and each SetCustomer raises CustomerChanged once.
            vm.SetCustomer("777.0", new Customer() { CustomerNumber = 500, Name = "Acme", City = "Ryde" }, null);
            Assert.Equal(new object[] { 500m, "Acme", "Ryde", "GW", 2 }, new object[] { vm.Ticket.CustomerNumber, vm.Ticket.CustomerName, vm.Ticket.CustomerAddress, vm.Ticket.WasteType, changes });
            Assert.DoesNotContain("CustomerNumber", Fields(vm.Validated()));

            Assert.True(vm.CustomerEditEnabled && !vm.UnlinkBookingEnabled);
            // A booking supplies its customer and waste type, locks customer editing and enables
            // unlinking; clearing it reverses both.
            vm.SetBooking(new Booking() { Id = "88.1", CustomerNumber = 501, WasteType = "CONC", PurchaseOrderRequired = true });
            Assert.Equal(new object[] { "88.1", 501m, "CONC" }, new object[] { vm.Ticket.BookingNum, vm.Ticket.CustomerNumber, vm.Ticket.WasteType });
            Assert.True(!vm.CustomerEditEnabled && vm.UnlinkBookingEnabled);
            vm.SetBooking(null);
            Assert.Null(vm.LinkedBooking);
            Assert.True(vm.CustomerEditEnabled && !vm.UnlinkBookingEnabled);

            // A void ticket cannot be modified and its customer and PO number are locked.
            vm.Ticket.Status = TicketStatus.Void;
            Assert.True(!vm.AllowModify && !vm.CustomerEditEnabled && vm.PONumberReadOnly);
        }

        [Fact]
        public void LinkedBooking_IsTheCachedBookingOfTheTicketAndSetsThePONumberRule()
        {
            SessionRepository.SaveBookings(new List<Booking>() { new Booking() { Id = "88.1", PurchaseOrderRequired = true } });
            var ticket = NewTicket("1001");
            ticket.BookingNum = "88.1";
            var vm = NewViewModel(ticket);
            // The booking comes back from the cache with id "88|1", while the ticket keeps "88.1".
            Assert.Equal("88|1", vm.LinkedBooking.Id);
            // Because the booking requires a purchase order, PONumber is flagged until one is
            // entered.
            Assert.Contains("PONumber", Fields(vm.Validated()));

            vm.PONumber = "PO-7";
            Assert.DoesNotContain("PONumber", Fields(vm.Validated()));
            Assert.False(vm.PONumberReadOnly);
            // A PO number taken from the booking becomes read-only.
            vm.PONumberSource = TicketViewModel.PurchaseOrderNumberSource.Booking;
            Assert.True(vm.PONumberReadOnly);

            // A blank number clears the link; trailing spaces are trimmed before the lookup.
            vm.SetBookingNum(" ");
            Assert.Null(vm.LinkedBooking);
            vm.SetBookingNum("88.1 ");
            Assert.Equal("88.1", vm.Ticket.BookingNum);
            Assert.NotNull(vm.LinkedBooking);
        }

        [Fact]
        public void Validate_WantsASuburbToComplete()
        {
            // The new ticket has no suburb, so SuburbName is flagged until one is set.
            var vm = NewViewModel();
            Assert.Contains("SuburbName", Fields(vm.Validated()));
            vm.Ticket.SuburbName = "Ryde";
            Assert.DoesNotContain("SuburbName", Fields(vm.Validated()));
        }

        [Fact]
        public void ContainerAndWasteType_AreSetValidatedAndTheDefaultIsKept()
        {
            // Only B10 is a valid container type; OLD exists but is invalid.
            SessionRepository.SaveContainerTypes(new List<ContainerType>() { new ContainerType() { Code = "B10", IsValid = true }, new ContainerType() { Code = "OLD" } });
            SessionRepository.SaveWasteTypes(new List<WasteType>() { new WasteType() { Code = "GW", Uom = "T", ServiceFunction = TicketServiceFunction.In } });
            var vm = NewViewModel();
            Assert.Contains("ContainerType", Fields(vm.Validated()));
            // Fields without Validated reads the results of the validation just run.
            Assert.Contains("WasteType", Fields(vm));

            vm.UpdateContainerType("OLD");
            Assert.False(vm.IsContainerTypeValid);
            // Container codes match regardless of case, and a null waste type leaves the values
            // set by GW in place.
            vm.UpdateContainerType("b10");
            vm.UpdateWasteType(SessionRepository.GetWasteTypes().Single());
            vm.UpdateWasteType(null);
            // The unit comes from the waste type's Uom and the service function from the waste
            // type.
            Assert.Equal(new object[] { "GW", "T", TicketServiceFunction.In }, new object[] { vm.Ticket.WasteType, vm.Ticket.BillingUnit, vm.Ticket.ServiceFunction });
            Assert.DoesNotContain("ContainerType", Fields(vm.Validated()));
            Assert.DoesNotContain("WasteType", Fields(vm));

            Assert.False(vm.IsDefaultContainerTypeSelected);
            vm.SetDefaultContainerType("B10");
            // The default is read back by a new view model on a new session, so it outlives both;
            // an empty code clears it.
            Assert.True(new TicketViewModel(new Session(new BackOfficeService()), vm.Ticket).IsDefaultContainerTypeSelected);
            vm.SetDefaultContainerType("");
            Assert.False(vm.IsDefaultContainerTypeSelected);
        }

        [Fact]
        public void SubLocationsAndHaulers_AreMatchedAndChosenByIndex()
        {
            SessionRepository.SaveVendorDisposalRates(new List<VendorDisposalRate>() { new VendorDisposalRate() { VendorNumber = 2, WasteType = "GW" } });
            SessionRepository.SaveVendors(new List<Vendor>() {
                new Vendor() { VendorNumber = 2, Id = "1002", Classification = VendorClassification.SubLocation },
                new Vendor() { VendorNumber = 3, Id = "1003", Classification = VendorClassification.SubLocation },
                new Vendor() { VendorNumber = 9, Classification = VendorClassification.Hauler },
                new Vendor() { VendorNumber = 8, Classification = VendorClassification.Hauler } });
            // Vendor 2 has a GW disposal rate and vendor 3 has none.
            SessionRepository.SaveWasteInventory(new List<WasteInventory>() { new WasteInventory() { Id = "1", SiteId = 1001m.ToString("N0"), WasteTypeCode = "GW" } });
            m_session.LoadVendors();
            var ticket = NewTicket("1001");
            // Lower-case "gw" still matches the GW rate and inventory.
            ticket.WasteType = "gw";
            var vm = NewViewModel(ticket);

            // The site itself comes first, classed as TipSite, followed by vendor 2; vendor 3 is
            // left out because it has no rate.
            Assert.Equal(new[] { "1001", "1002" }, vm.GetMatchedSubLocations().Select(x => x.Id));
            Assert.Equal(VendorClassification.TipSite, vm.GetMatchedSubLocations()[0].Classification);
            Assert.Single(vm.GetMatchedWasteInventory());
            Assert.Contains("SubLocationId", Fields(vm.Validated()));
            // Index 1 picks the second matched entry (1002); -1 clears the choice.
            vm.UpdateSubLocation(1);
            Assert.Equal("1002", ticket.SubLocationId);
            Assert.DoesNotContain("SubLocationId", Fields(vm.Validated()));
            vm.UpdateSubLocation(-1);
            Assert.Null(ticket.SubLocationId);

            // Haulers are ordered by vendor number, so index 1 is 9; index 2 is past the end and
            // leaves 9 unchanged.
            Assert.Equal(new[] { 8m, 9m }, vm.GetMatchedHaulers().Select(x => x.VendorNumber));
            vm.UpdateHaulerNumber(1);
            Assert.Equal(9m, ticket.HaulerNumber);
            vm.UpdateHaulerNumber(2);
            Assert.Equal(9m, ticket.HaulerNumber);
            // A hauler is only required once SourceDestinationMandatory is on.
            vm.UpdateHaulerNumber(-1);
            Assert.DoesNotContain("HaulerNumber", Fields(vm.Validated()));
            Program.Settings.SourceDestinationMandatory = true;
            Assert.Contains("HaulerNumber", Fields(vm.Validated()));
        }
    }

    /// <summary>
    /// Runs Validate and returns the same view model so validation can be chained inside an
    /// assertion.
    /// </summary>
    static class TicketViewModelTestExtensions
    {
        internal static TicketViewModel Validated(this TicketViewModel vm)
        {
            vm.Validate();
            return vm;
        }
    }
}

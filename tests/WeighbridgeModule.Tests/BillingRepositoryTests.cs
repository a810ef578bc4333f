/*
 * Checks BillingRepository on a fresh cache from CacheTestBase. The tests cover saving price
 * lists, choosing one price for a ticket within a price source, and the field-by-field check of
 * whether a price suits a ticket. Each test saves BillingInfo rows built by Price and then queries
 * with a ticket from PricedTicket. That ticket's waste type is lower case while the prices use
 * upper case, so the waste-type match is expected to ignore case.
 */
using System.Collections.Generic;
using System.Linq;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using Xunit;

namespace WeighbridgeModule.Tests
{
    public class BillingRepositoryTests : CacheTestBase
    {
        /// <summary>
        /// Builds a Generic-job GW price. Customer 0 and an empty site leave those fields blank,
        /// and the Generic lookups below treat blank fields as matching any ticket.
        /// </summary>
        static BillingInfo Price(BillingInfoSource source, decimal unitPrice, decimal customer = 0, string site = "")
        {
            return new BillingInfo() { Source = source, WasteType = "GW", CustomerNumber = customer, SiteNumber = site, UnitPrice = unitPrice, JobType = BillingInfoJobType.Generic };
        }

        /// <summary>
        /// Ticket 1 on truck TRK1 at site 1001, with waste type "gw" and customer 500 by default.
        /// </summary>
        static Ticket PricedTicket(decimal customer = 500)
        {
            var ticket = NewTicket("1");
            ticket.WasteType = "gw";
            ticket.CustomerNumber = customer;
            return ticket;
        }

        [Fact]
        public void SaveBillingInfoList_ReplacesTheCacheOrAppendsToIt()
        {
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { Price(BillingInfoSource.Generic, 1), Price(BillingInfoSource.Generic, 2) });
            // The default deleteOldData replaces everything saved before, so only price 3 is left.
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { Price(BillingInfoSource.Generic, 3) });
            Assert.Equal(new[] { 3m }, BillingRepository.GetAllBillingInfo().Select(x => x.UnitPrice));

            // With deleteOldData false the row is appended. The result is sorted because the test
            // does not rely on the order rows come back in.
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { Price(BillingInfoSource.Generic, 4) }, deleteOldData: false);
            Assert.Equal(new[] { 3m, 4m }, BillingRepository.GetAllBillingInfo().Select(x => x.UnitPrice).OrderBy(x => x));
        }

        [Fact]
        public void GetBillingInfo_PicksTheMostSpecificSuitablePriceOfTheSource()
        {
            var contract = Price(BillingInfoSource.Generic, 9, site: "1001");
            contract.ContractNumber = "C1";
            var expired = Price(BillingInfoSource.Generic, 8, site: "1001");
            // This row ends before the ticket's generation day, so it is out of date for the
            // ticket.
            expired.EndDate = "2026-05-09";
            var otherWaste = Price(BillingInfoSource.Generic, 7, site: "1001");
            otherWaste.WasteType = "CONC";
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() {
                Price(BillingInfoSource.Generic, 1), Price(BillingInfoSource.Generic, 2, site: "1,001"),
                Price(BillingInfoSource.Generic, 3, site: "2002"), contract, expired, otherWaste, Price(BillingInfoSource.Customer, 6, 500) });

            // Price 2 wins. Its site "1,001" still counts as the ticket's site 1001 and beats the
            // blank-site price 1. Site 2002 is another site, the contract row is not picked for a
            // ticket without a contract number, and the expired and CONC rows don't suit the
            // ticket. The Customer-source row is ignored for a Generic lookup.
            Assert.Equal(2m, BillingRepository.GetBillingInfo(PricedTicket(), BillingInfoSource.Generic).UnitPrice);
            Assert.Equal(6m, BillingRepository.GetBillingInfo(PricedTicket(), BillingInfoSource.Customer).UnitPrice);
        }

        [Fact]
        public void GetBillingInfo_CustomerAndClassPricesMustMatchTheTicket()
        {
            var classPrice = Price(BillingInfoSource.CustomerClass, 2);
            classPrice.CustomerClass = "TRADE";
            var anyClass = Price(BillingInfoSource.CustomerClass, 3);
            anyClass.CustomerClass = "*";
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { Price(BillingInfoSource.Customer, 1, 777), classPrice, anyClass });

            // The only Customer price is for customer 777, so customer 500 gets none.
            Assert.Null(BillingRepository.GetBillingInfo(PricedTicket(500), BillingInfoSource.Customer));
            var ticket = PricedTicket();
            ticket.CustomerClass = "trade";
            // The class match is case-sensitive here. "trade" misses "TRADE" and only the "*"
            // price 3 suits.
            Assert.Equal(3m, BillingRepository.GetBillingInfo(ticket, BillingInfoSource.CustomerClass).UnitPrice);
            ticket.CustomerClass = "TRADE";
            // With an exact class match both prices suit, and the specific class beats the
            // wildcard.
            Assert.Equal(2m, BillingRepository.GetBillingInfo(ticket, BillingInfoSource.CustomerClass).UnitPrice);
        }

        [Fact]
        public void GetBillingInfo_CodRatesOnlyForCodCustomersAndAccountRatesOnlyForOthers()
        {
            var cod = Price(BillingInfoSource.Generic, 1);
            cod.JobType = BillingInfoJobType.Cod;
            var account = Price(BillingInfoSource.Generic, 2);
            account.JobType = BillingInfoJobType.Account;
            BillingRepository.SaveBillingInfoList(new List<BillingInfo>() { cod, account });

            // The COD customer number gets the Cod job-type price and every other customer gets
            // the Account price.
            Assert.Equal(1m, BillingRepository.GetBillingInfo(PricedTicket(Customer.CODCustomerNumber), BillingInfoSource.Generic).UnitPrice);
            Assert.Equal(2m, BillingRepository.GetBillingInfo(PricedTicket(500), BillingInfoSource.Generic).UnitPrice);
        }

        [Fact]
        public void PriceSuitsTicket_BlankFieldsAreWildcardsButFunctionMustMatch()
        {
            var price = Price(BillingInfoSource.Generic, 1);
            price.ContainerType = "B10";
            price.HaulerNumber = 42;
            var ticket = PricedTicket();
            // The ticket's blank container type and zero hauler are treated as matching the
            // price's B10 and 42.
            Assert.True(BillingRepository.PriceSuitsTicket(ticket, price));
            ticket.ContainerType = "B20";
            Assert.False(BillingRepository.PriceSuitsTicket(ticket, price));
            // The container type ignores case, so only the hauler mismatch makes the next check
            // fail.
            ticket.ContainerType = "b10";
            ticket.HaulerNumber = 43;
            Assert.False(BillingRepository.PriceSuitsTicket(ticket, price));
            ticket.HaulerNumber = 0;
            // With container and hauler blank again, the only difference is the service function:
            // the ticket's In against the price's default. That alone makes the price unsuitable.
            ticket.ServiceFunction = TicketServiceFunction.In;
            Assert.False(BillingRepository.PriceSuitsTicket(ticket, price));
        }
    }
}

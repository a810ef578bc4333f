/*
 * Stores the billing price table in SQLite and picks the one price that applies to a ticket.
 * Saving runs inside a lock and a transaction, and can empty the table first. Lookup loads every
 * stored price and keeps those of the requested source. Each is then checked by PriceSuitsTicket
 * and by customer, class, job-type and contract rules. One survivor is kept through a chain of
 * replacement comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using GenLib.Utils;
using WeighbridgeModule.Helper;
using WeighbridgeModule.Model;

namespace WeighbridgeModule.Repository
{
    internal class BillingRepository
    {
        private static readonly string LogSource = "BillingRepository";
        /// <summary>
        /// Makes SaveBillingInfoList callers in this process wait for each other, so one caller's
        /// delete-then-insert cannot interleave with another's.
        /// </summary>
        private static object _billingInfoLocker = new object();

        public static void SaveBillingInfoList(List<BillingInfo> info, bool deleteOldData = true)
        {
            lock (_billingInfoLocker)
            {
                SQLiteDb.RunInTransactionThreadSafe(() =>
                {
                    // With deleteOldData the table is emptied first, so the list becomes the full
                    // price set. With false, rows whose primary key matches are replaced and all
                    // others stay.
                    if (deleteOldData)
                    {
                        var count = SQLiteDb.Conn.DeleteAll<BillingInfo>();
                        Logger.Info(LogSource, string.Format("{0} rows deleted", count));
                    }

                    foreach (var item in info)
                        SQLiteDb.Conn.InsertOrReplace(item);

                    // Logs the list size, not a count of rows actually changed.
                    Logger.Info(LogSource, string.Format("{0} rows inserted / updated.", info.Count));

                }, "SaveBillingInfoList");
            }
        }

        public static List<BillingInfo> GetAllBillingInfo()
        {
            return SQLiteDb.Conn.Table<BillingInfo>().ToList();
        }

        /// <summary>
        /// Every criterion must hold. WasteType must match, ignoring case, and ServiceFunction must
        /// be equal. An empty BillingUnit, ContainerType or site number, or a HaulerNumber of 0, on
        /// either side acts as a wildcard. For example, price hauler 0 suits ticket hauler 7, but
        /// price hauler 3 does not. GenerationTime.Value is read, so the ticket must have a
        /// generation time.
        /// </summary>
        internal static bool PriceSuitsTicket(Ticket ticket, BillingInfo price)
        {
            return
                string.Equals(price.WasteType, ticket.WasteType, StringComparison.InvariantCultureIgnoreCase) 
                && (string.IsNullOrEmpty(price.BillingUnit) || string.IsNullOrEmpty(ticket.BillingUnit) || string.Equals(price.BillingUnit, ticket.BillingUnit, StringComparison.InvariantCultureIgnoreCase))
                && (string.IsNullOrEmpty(price.ContainerType) || string.IsNullOrEmpty(ticket.ContainerType) || string.Equals(price.ContainerType, ticket.ContainerType, StringComparison.InvariantCultureIgnoreCase))
                && (price.ServiceFunction == ticket.ServiceFunction)
                && ( SiteNumHelper.IsSame(price.SiteNumber, ticket.SiteNumber) || SiteNumHelper.IsEmpty(price.SiteNumber) || SiteNumHelper.IsEmpty(ticket.SiteNumber) )
                && (price.HaulerNumber == ticket.HaulerNumber || price.HaulerNumber == 0 || ticket.HaulerNumber == 0)
                && price.IsWithinDateRange(ticket.GenerationTime.Value);
        }

        public static BillingInfo GetBillingInfo(Ticket ticket, BillingInfoSource type)
        {
            // Reads the whole table and filters by source in memory.
            var allPrices = GetAllBillingInfo().FindAll(x => x.Source == type);
            BillingInfo result = null;
            for (int i = 0; i < allPrices.Count; i++)
            {
                var price = allPrices[i];

                // skip mismatching customer, or if specified customer class doesn't match
                if (type == BillingInfoSource.Customer && price.CustomerNumber != ticket.CustomerNumber)
                    continue;
                // A class of "*" suits any ticket. Otherwise the classes must be equal, compared
                // case-sensitively.
                if (type == BillingInfoSource.CustomerClass && (price.CustomerClass != "*" && price.CustomerClass != ticket.CustomerClass))
                    continue;

                // skip price that doesn't match WasteType, BillingUnit, ContainerType or month

                if (PriceSuitsTicket(ticket, price) == false)
                    continue;

                // skip COD account specific rates unless this is COD customer (#0).
                if (price.JobType == BillingInfoJobType.Account && Customer.IsCODCustomer(ticket.CustomerNumber))
                    continue;
                // skip only COD rates unless this is COD customer (#0).
                if (price.JobType == BillingInfoJobType.Cod && !Customer.IsCODCustomer(ticket.CustomerNumber))
                    continue;

                // skip contracts
                if (string.IsNullOrEmpty(price.ContractNumber) == false)
                    continue;

                // select first unless found one with higher priority
                // generic vs COD vs Account (generic will always occur first so check for it last)
                //      Always want Generic only if no account/COD matches found. So we check COD or Account first and allow it to overwrite the record.
                if (result == null || String.Compare(result.SiteNumber, price.SiteNumber) < 0 ||
                    result.CustomerNumber < price.CustomerNumber ||
                    String.Compare(result.ContainerType, price.ContainerType) < 0 ||
                    result.HaulerNumber < price.HaulerNumber ||
                    String.Compare(result.StartDate, price.StartDate) < 0 ||
                    result.QuantityDeliveredPercent > price.QuantityDeliveredPercent ||
                    result.JobType == BillingInfoJobType.Generic && price.JobType != BillingInfoJobType.Generic)
                {
                    // The test is an OR, so price replaces the current pick when any one
                    // comparison favours it. That means a greater site, container or StartDate
                    // string, a greater customer or hauler number, a lower
                    // QuantityDeliveredPercent, or a generic pick facing a non-generic price.
                    // Example: the pick is Generic with hauler 5 and the price is Cod with hauler
                    // 0. The last clause holds, so the Cod price is taken.
                    result = price;
                }
            }
            // Null when no price survives the filters.
            return result;
        }
    }
}

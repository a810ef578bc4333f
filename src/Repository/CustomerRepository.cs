/*
 * Writes customers to SQLite, refusing null entries and any customer number the COD check
 * reserves. It also reports the table's row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GenLib.Utils;

using SQLite;
using WeighbridgeModule.Model;

namespace WeighbridgeModule.Repository
{
    internal class CustomerRepository
    {
        private static readonly string LogSource = "CustomerRepository";

        public static void SaveCustomer(Customer item)
        {
            if (item == null)
                return;
            // Reserved numbers are skipped with a warning rather than an exception, so the caller
            // gets no signal beyond the log.
            if (Customer.IsCODCustomer(item.CustomerNumber))
            {
                Logger.Warn(LogSource, string.Format("Refusing to save customer with reserved COD number {0:0.0#####} (\"{1}\")", item.CustomerNumber, item.Name));
                return;
            }

            SQLiteDb.Conn.InsertOrReplace(item);
        }

        public static void SaveCustomers(List<Customer> items)
        {
            if (items == null || items.Count == 0)
                return;
            // Customer Number cannot be numerically '0' or '1'. Both values are reserved for COD / WalkIn customers.
            var filtered = items.FindAll(x => x != null && !Customer.IsCODCustomer(x.CustomerNumber));
            // Counts null entries as well as reserved numbers. For 10 items with one null and two
            // reserved, 7 are saved and 3 are reported.
            var removed = items.Count - filtered.Count;
            if (removed > 0)
                Logger.Warn(LogSource, string.Format("Refusing to save {0} customer(s) with reserved COD number (0 or 1).", removed));
            if (filtered.Count == 0)
                return;

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            Logger.Info(LogSource, string.Format("Saving {0} customers...", filtered.Count));

            // All inserts share one transaction, and InsertOrReplace overwrites a row with the
            // same primary key.
            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                foreach (var item in filtered)
                    SQLiteDb.Conn.InsertOrReplace(item);

            }, "SaveCustomers");

            // The elapsed time covers the save transaction and the log call just before it.
            Logger.Info(LogSource, string.Format("Saved {0} customers, took {1} ms.", filtered.Count, sw.ElapsedMilliseconds));
        }

        public static int GetCustomersCount()
        {
            return SQLiteDb.Conn.Table<Customer>().Count();
        }
    }
}

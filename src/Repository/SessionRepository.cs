/*
 * Keeps session data in SQLite, such as key/value settings, users, reference lists, bookings and
 * route summaries. Most saves go through SaveItems, which runs one transaction of
 * insert-or-replace. Some saves empty the table first so that the list becomes the full set. The
 * ticket number is kept apart, in an encrypted XML file under the app data folder. Bookings are
 * searched with hand-built SQL whose positional arguments must follow the order of their
 * placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GenLib.Utils;
using System.ComponentModel;
using SQLite;

using WeighbridgeModule.Model;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;

namespace WeighbridgeModule.Repository
{
    internal static class SessionRepository
    {
        private static readonly string LogSource = "SessionRepository";

        public static void Clear()
        {
            // This will not reset the ticket number.
            Logger.Info(LogSource, "Clearing cache...");
            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                // Empties every table the connection holds a mapping for. A table whose delete
                // fails is logged and skipped, so the remaining tables are still cleared.
                foreach (var table in SQLiteDb.Conn.TableMappings)
                {
                    Logger.Info(LogSource, string.Format("Deleting all obj in \"{0}\"...", table.TableName));
                    try
                    {
                        SQLiteDb.Conn.DeleteAll(table);
                    }
                    catch (SQLiteException ex)
                    {
                        Logger.Warn(LogSource, string.Format("  Failed: {0}", ex.Message));
                    }
                }

            }, "Clear");

            Logger.Info(LogSource, "Cache cleared.");
        }

        /// <summary>
        /// Reads a value written by SetGenericInfo and parses it with T's TypeConverter. A missing
        /// key gives default(T), and so does a converter that cannot convert from a string. Only
        /// NotSupportedException is caught, so other conversion errors propagate. Example:
        /// SetGenericInfo("k", 42) stores "42", and GetGenericInfo&lt;int&gt;("k") returns 42.
        /// </summary>
        public static T GetGenericInfo<T>(string key)
        {
            var sessionInfo = SQLiteDb.Conn.Find<SessionInfo>(key);
            if (sessionInfo == null)
                return default(T);

            var value = sessionInfo.Value;
            var converter = TypeDescriptor.GetConverter(typeof(T));

            try
            {
                return (T)converter.ConvertFromString(value);
            }
            catch (NotSupportedException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Stores value.ToString(), or null for null, under key. A second call with the same key
        /// replaces the first.
        /// </summary>
        public static void SetGenericInfo(string key, object value)
        {
            var sessionInfo = new SessionInfo()
            {
                Key = key,
                Value = value == null ? null : value.ToString()
            };

            SQLiteDb.Conn.InsertOrReplace(sessionInfo);
        }

        /// <summary>
        /// Writes all items in one transaction with InsertOrReplace. Rows absent from the list are
        /// left in place, so callers wanting a full replace must delete first.
        /// </summary>
        private static void SaveItems<T>(List<T> items)
        {
            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                foreach (var item in items)
                    SQLiteDb.Conn.InsertOrReplace(item);

            }, "SaveItems");
        }

        private static List<T> GetAllItems<T>() where T : new()
        {
            return SQLiteDb.Conn.Table<T>().ToList();
        }

        public static List<User> GetLoggedInUsers()
        {
            return SQLiteDb.Conn.Table<User>().ToList();
        }

        public static void SaveLoggedInUser(User user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            SQLiteDb.Conn.InsertOrReplace(user);
        }

        public static InvoiceSetting GetInvoiceSetting()
        {
            // Returns the first stored row, or null when there is none.
            return SQLiteDb.Conn.Table<InvoiceSetting>().FirstOrDefault();
        }

        public static void SaveInvoiceSetting(InvoiceSetting data)
        {
            Logger.Info(LogSource, "Saving invoice setting.");
            SQLiteDb.Conn.InsertOrReplace(data);
        }

        public static List<Branch> GetBranches()
        {
            return SQLiteDb.Conn.Table<Branch>().ToList();
        }

        public static void SaveBranches(List<Branch> data)
        {
            Logger.Info(LogSource, "Saving branches.");
            // Must use a quote because System.Linq.Expressions.Expression requires it.
            SQLiteDb.Conn.Table<Branch>().Delete(x => true);
            // InsertAll runs its own transaction, after and apart from the delete above, so the
            // table ends up holding exactly data.
            SQLiteDb.Conn.InsertAll(data, runInTransaction: true);
        }

        public static List<TermsCode> GetTermsCodes()
        {
            return SQLiteDb.Conn.Table<TermsCode>().ToList();
        }

        public static void SaveTermsCodes(List<TermsCode> data)
        {
            Logger.Info(LogSource, "Saving TermsCodes.");
            // Must use a quote because System.Linq.Expressions.Expression requires it.
            SQLiteDb.Conn.Table<TermsCode>().Delete(x => true);
            // Same full replace as SaveBranches.
            SQLiteDb.Conn.InsertAll(data, runInTransaction: true);
        }

        /// <summary>
        /// The ticket number lives in this file, read and written with XmlFileHelper's encrypted
        /// XML calls rather than in SQLite.
        /// </summary>
        private static string TicketNumberFileName { get { return Path.Combine(Program.AppDataPath, "TicketNum.dat"); } }

        /// <summary>
        /// Loads the current TicketNumber from include file.
        /// </summary>
        public static TicketNumber GetCurrentTicketNumber()
        {
            return XmlFileHelper.LoadFromXmlEncrypted<TicketNumber>(TicketNumberFileName);
        }

        /// <summary>
        /// Loads the current TicketNumber from include file, increments it, returns the incremented ticket number.
        /// </summary>
        public static TicketNumber GenerateNextTicketNumber()
        {
            var ticketNumber = GetCurrentTicketNumber();

            // When no file exists, nothing is saved and null is returned. LocalSeqNum stops at
            // 9999. From 41 it becomes 42 and is saved, but at 9999 the same number is returned
            // again and the file is left unchanged.
            if (ticketNumber != null && ticketNumber.LocalSeqNum < 9999)
            {
                ticketNumber.LocalSeqNum += 1;
                XmlFileHelper.SaveToXmlEncrypted(TicketNumberFileName, ticketNumber);
            }

            Logger.Info(LogSource, string.Format("Next Ticket Number is: {0}", ticketNumber == null ? "N/A" : ticketNumber.ToString()));

            return ticketNumber;
        }

        public static TicketNumber ResetTicketNumber(int newUniqueSeqNum)
        {
            Logger.Info(LogSource, string.Format("Resetting ticket number using USN: {0}", newUniqueSeqNum));
            var current = GetCurrentTicketNumber();

            if (current == null)
            {
                Logger.Info(LogSource, "Current ticket number not found");
                // A missing file is replaced by a new TicketNumber, so a reset also creates the
                // file.
                current = new TicketNumber();
            }

            current.UniqueSeqNum = newUniqueSeqNum;
            // With LocalSeqNum at 0, the next GenerateNextTicketNumber call yields 1 under the new
            // UniqueSeqNum.
            current.LocalSeqNum = 0;
            XmlFileHelper.SaveToXmlEncrypted(TicketNumberFileName, current);

            // Re-reads the file so the log shows what was stored, not the in-memory object.
            Logger.Info(LogSource, string.Format("After reset, current ticket number is: {0}", GetCurrentTicketNumber()));

            return current;
        }

        public static void SaveWasteTypes(List<WasteType> items)
        {
            // clear existing data, it's a full update
            SQLiteDb.Conn.DeleteAll<WasteType>();

            // The delete above runs as its own statement, outside the transaction SaveItems opens.
            SaveItems(items);
        }

        public static List<WasteType> GetWasteTypes()
        {
            return SQLiteDb.Conn.Table<WasteType>().Select(item => item).ToList();
        }

        public static void SaveSuburbs(List<Suburb> items)
        {
            // clear existing data, it's a full update
            SQLiteDb.Conn.DeleteAll<Suburb>();

            SaveItems(items);
        }

        public static List<Suburb> GetSuburbs()
        {
            return SQLiteDb.Conn.Table<Suburb>().Select(item => item).ToList();
        }

        /// <summary>
        /// Saves vendor disposal rates. Makes no attempt to clear out previously stored rates.
        /// </summary>
        public static void SaveVendorDisposalRates(List<VendorDisposalRate> items)
        {
            SaveItems(items);
        }

        public static void SaveVendors(List<Vendor> vendors)
        {
            // Appends "," plus the WasteType of each stored disposal rate with this vendor's
            // number, so rates must be saved before vendors to be included. Example: WasteTypes
            // "GW" with rates MSW and C becomes "GW,MSW,C", and a null WasteTypes becomes
            // ",MSW,C". The objects are changed in place, so saving the same objects twice appends
            // the types twice.
            foreach(var item in vendors)
            {
                // append the waste types of the stored disposal rates for this vendor
                SQLiteDb.Conn.Table<VendorDisposalRate>().Where(e => e.VendorNumber == item.VendorNumber).ToList().ForEach(e => item.WasteTypes += "," + e.WasteType);
            }
            SaveItems(vendors);
        }

        public static List<Vendor> GetVendors()
        {
            return GetAllItems<Vendor>();
        }

        public static IList<WasteInventory> GetWasteInventory()
        {
            return GetAllItems<WasteInventory>();
        }

        /// <summary>
        /// Stock level as of yesterday
        /// </summary>
        public static IList<WasteInventory> GetWasteInventory(string wasteType, string subLocationId)
        {
            // The site number is parsed as a decimal and formatted with "N0", which gives no
            // decimals and current-culture group separators, to match the SiteId text. For
            // example, "12.0" gives "12". A non-numeric setting throws here.
            var siteNum = Convert.ToDecimal(Program.InstallationSettings.SiteNumber).ToString("N0");
            // The site is filtered in SQL. Waste type (ignoring case) and sub-location (via
            // SiteNumHelper) are filtered in memory, and an empty argument matches all rows.
            return SQLiteDb.Conn.Table<WasteInventory>().Where(item => item.SiteId == siteNum).ToList()
                .Where(item =>
                    (string.IsNullOrEmpty(wasteType) || string.Equals(item.WasteTypeCode, wasteType, StringComparison.InvariantCultureIgnoreCase))
                    && (string.IsNullOrEmpty(subLocationId) || Helper.SiteNumHelper.IsSame(item.SubLocationVendorId, subLocationId))
                ).ToList();
        }

        public static void SaveWasteInventory(List<WasteInventory> items)
        {
            SaveItems(items);
        }

        public static void SaveServiceCodes(List<ServiceCode> items)
        {
            SaveItems(items);
        }

        public static List<ServiceCode> GetServiceCodes()
        {
            return GetAllItems<ServiceCode>();
        }

        public static void SaveServiceTypes(List<ServiceType> items)
        {
            SaveItems(items);
        }

        public static List<ServiceType> GetServiceTypes()
        {
            return GetAllItems<ServiceType>();
        }

        public static void SaveNoteTypes(List<NoteType> items)
        {
            SaveItems(items);
        }

        public static List<NoteType> GetNoteTypes()
        {
            return GetAllItems<NoteType>();
        }


        public static void SaveContainerTypes(List<ContainerType> items)
        {
            SaveItems(items);
        }

        public static List<ContainerType> GetContainerTypes()
        {
            return GetAllItems<ContainerType>();
        }

        #region Booking & Route summaries

        public static List<Booking> GetBookings(string keywords, string truckNum, DateTime startDate, DateTime endDate, int maxCount = 1000)
        {
            // DateTime ticks, which is how TransDate is compared in the table.
            long startTicks = startDate.Ticks;
            long endTicks = endDate.Ticks;

            // Both bounds are tick counts written into the SQL as numbers, and BETWEEN includes
            // both ends.
            string timeConstraint = string.Format("TransDate BETWEEN {0} AND {1}", startTicks, endTicks);

            // Arguments are positional, so they must be added in the order their ? placeholders
            // appear in the final query: truck number first, then the keyword patterns.
            var args = new List<object>();

            // "TRUE" stands in for an unused filter so the WHERE clause keeps the same shape.
            string truckNumConstraint = "TRUE";
            if (!string.IsNullOrEmpty(truckNum))
            {
                truckNumConstraint = "TruckNumber=? COLLATE NOCASE";
                args.Add(truckNum);
            }

            string keywordsConstraint = "TRUE";
            if (!string.IsNullOrEmpty(keywords))
            {
                var pattern = "%" + keywords + "%";
                keywordsConstraint = "Id LIKE ?";
                // The Id pattern has '.' swapped for '|', as GetBooking does with its id, while
                // the other fields use the keywords as typed. SQLite LIKE ignores ASCII case.
                args.Add("%" + keywords.Replace(".", "|") + "%");
                keywordsConstraint += " OR TruckNumber LIKE ?";
                args.Add(pattern);
                keywordsConstraint += " OR CustomerName LIKE ?";
                args.Add(pattern);
                keywordsConstraint += " OR CustomerFormattedAddress LIKE ?";
                args.Add(pattern);
                keywordsConstraint += " OR PurchaseOrderNum LIKE ?";//	Search PO
                args.Add(pattern);
                keywordsConstraint += " OR TicketNum LIKE ?";//	Search Ticket Num
                args.Add(pattern);
                keywordsConstraint += " OR ContainerType LIKE ?";//	Search Container Type
                args.Add(pattern);
                keywordsConstraint += " OR WasteType LIKE ?";//	Search Waste Class
                args.Add(pattern);
                keywordsConstraint += " OR RemovedBinIDs LIKE ?"; //  Search Removed Bin ID
                args.Add(pattern);
            }

            string query = string.Format("SELECT * FROM Booking WHERE ({0}) AND ({1}) AND ({2}) AND (TransStatus NOT IN ('V', 'I')) LIMIT {3}",
                timeConstraint, truckNumConstraint, keywordsConstraint, maxCount + 1);

            return SQLiteDb.Conn.Query<Booking>(query, args.ToArray()).ToList();
        }

        public static Booking GetBooking(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            string query = "SELECT * FROM Booking WHERE Id=?";
            // Swaps '.' for '|' in the id before matching Id exactly. An empty or null id returns
            // null without running a query.
            return SQLiteDb.Conn.Query<Booking>(query, id.Replace(".", "|")).FirstOrDefault();
        }

        public static void SaveBookings(List<Booking> items)
        {
            SaveItems(items);
        }

        public static int GetBookingsCount()
        {
            return SQLiteDb.Conn.Table<Booking>().Count();
        }

        public static List<RouteSummary> GetRouteSummaries(string truckNumber, DateTime startDate, DateTime endDate)
        {
            // The inclusive date range is applied in SQL, and the truck number is then matched in
            // memory, ignoring case.
            return SQLiteDb.Conn.Table<RouteSummary>().Where(item => item.RouteDate >= startDate && item.RouteDate <= endDate).ToList()
                .Where(item => string.Equals(item.TruckNumber, truckNumber, StringComparison.InvariantCultureIgnoreCase)).ToList();
        }

        public static void SaveRouteSummaries(List<RouteSummary> items)
        {
            foreach(var item in items)
            {
                // A summary with no OperationGroup but a ServiceCode takes the group of the
                // service code whose Id matches, ignoring case. With no match it stays None.
                if( item.OperationGroup == OperationGroupMode.None && !string.IsNullOrEmpty( item.ServiceCode ) )
                {
                    var sc = GetServiceCodes().Find(x => string.Equals(x.Id, item.ServiceCode, StringComparison.InvariantCultureIgnoreCase));
                    if (sc != null)
                        item.OperationGroup = sc.OperationGroup;
                }
            }
            SaveItems(items);
        }
        #endregion
    }
}

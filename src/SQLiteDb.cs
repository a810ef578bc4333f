using System;
using System.IO;
using GenLib.Utils;
using SQLite;
using WeighbridgeModule.Model;

namespace WeighbridgeModule
{
    /// <summary>
    /// The local cache: one connection on Cache.db in the app-data folder, shared by every
    /// repository.
    /// </summary>
    internal static class SQLiteDb
    {
        static readonly string LogSource = "SQLiteDb";
        static readonly object _locker = new object();

        public static SQLiteConnection Conn { get; private set; }

        /// <summary>
        /// Opens the cache in Program.AppDataPath, creating what it lacks.
        /// </summary>
        public static void Open()
        {
            Conn?.Close();
            Directory.CreateDirectory(Program.AppDataPath);
            var path = Path.Combine(Program.AppDataPath, "Cache.db");
            Logger.Info(LogSource, string.Format("Opening cache \"{0}\"", path));
            Conn = new SQLiteConnection(path);
            foreach (var type in new[] { typeof(Ticket), typeof(SyncInfo), typeof(LogItem), typeof(Photo), typeof(BillingInfo),
                typeof(Customer), typeof(SessionInfo), typeof(User), typeof(InvoiceSetting), typeof(Branch), typeof(TermsCode),
                typeof(WasteType), typeof(Suburb), typeof(VendorDisposalRate), typeof(Vendor), typeof(WasteInventory),
                typeof(ServiceCode), typeof(ServiceType), typeof(NoteType), typeof(ContainerType), typeof(Booking),
                typeof(RouteSummary), typeof(Truck) })
                Conn.CreateTable(type);
            // Every update of a ticket row moves its RowVersion on, so a copy loaded before the
            // update is seen as older when it is saved.
            Conn.Execute("CREATE TRIGGER IF NOT EXISTS TicketRowVersion AFTER UPDATE ON Ticket BEGIN " +
                "UPDATE Ticket SET RowVersion = old.RowVersion + 1 WHERE TicketNumber = new.TicketNumber; END");
        }

        /// <summary>
        /// Runs the action in one transaction; a failure rolls it all back. Calls nest, through
        /// savepoints.
        /// </summary>
        public static void RunInTransactionThreadSafe(Action action, string name)
        {
            lock (_locker)
            {
                Logger.Debug(LogSource, string.Format("Transaction \"{0}\"", name));
                Conn.RunInTransaction(action);
            }
        }
    }
}

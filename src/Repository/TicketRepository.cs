/*
 * Stores weighbridge tickets in the local SQLite database and reads them back, keeping each
 * ticket's sync record, trailer chain, photos and logs in step with its row. A ticket row holds a
 * SyncInfoId and a copy of the sync status, so the write paths save the sync record before the
 * ticket row, and the query methods that return tickets (other than GetTicketsWithError) call
 * LoadSyncInfo and LoadTrailerTickets to rebuild the in-memory Sync object and trailer chain.
 * Trailer weights are flattened into eight slot columns on the truck ticket when saved and turned
 * back into linked trailer tickets when loaded. Master tickets have a null, empty or "0"
 * MasterTicketNumber; sub-tickets point at a master by number and are found with GetSubTickets.
 * The save paths differ in how much they check: SaveTicket merges on an older RowVersion,
 * AddTicket merges on any stored row, SaveTicketsWithoutChecking overwrites, and the upload and
 * download paths reconcile server data with local sync state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using WeighbridgeModule.Model;
using GenLib.Utils;
using WeighbridgeModule.Helper;


namespace WeighbridgeModule.Repository
{
    /// <summary>
    /// Reads and writes go through the shared connection SQLiteDb.Conn, and through PhotoRepository
    /// for photos; batch writes are wrapped in SQLiteDb.RunInTransactionThreadSafe so each batch is
    /// one transaction.
    /// </summary>
    internal static class TicketRepository
    {
        static readonly string LogSource = "TicketRepository";

        public static DateTime? GetMostRecentUpdatedTime()
        {
            // Max ignores null time stamps, so this returns the latest UpdateTimeStamp over the
            // ticket rows, or null when the table is empty or no row has one.
            return SQLiteDb.Conn.Table<Ticket>().Max(e => e.UpdateTimeStamp);
        }

        public static IEnumerable<Ticket> GetTicketsWithError()
        {
            // Filters on the SyncStatus column copied onto the ticket row by SaveSyncInfo, not on
            // the SyncInfo table. The query is deferred, so rows are read only when the caller
            // enumerates it, and LoadSyncInfo and LoadTrailerTickets are not run on the results.
            return SQLiteDb.Conn.Table<Ticket>().Where(e => e.SyncStatus == SyncStatus.ErrorOccured);
        }

        /// <summary>
        /// GetModifiedTickets skips master tickets whose sync record is InProgress, so this has to
        /// run before an upload pass for such tickets to be picked up again.
        /// </summary>
        public static void ResetUploadingTickets()
        {
            Logger.Info(LogSource, "Reseting the \"Uploading\" tickets status.");
            // Works on SyncInfo rows directly; no Ticket row, and so no copied SyncStatus column,
            // is written here.
            var syncInfos = SQLiteDb.Conn.Table<SyncInfo>().AsEnumerable();
            var uploadingSyncInfos = new List<SyncInfo>();
            foreach (var item in syncInfos)
            {
                //Fix invalid "in progress" status for new-created & in-progress existing tickets.
                if (item.InProgress)
                {
                    item.EndSync();
                    uploadingSyncInfos.Add(item);
                    Logger.Info(LogSource, $"Sync #{item.Id}: \"Uploading\" status has been reset.");
                }
            }
            // The changed records are written together in one transaction once the loop over the
            // table has finished.
            SQLiteDb.Conn.UpdateAll(uploadingSyncInfos, runInTransaction: true);
        }

        /// <summary>
        /// Upserts the ticket's SyncInfo row and links the ticket to it. Id.Value throws if the
        /// record still has no id after the write. Callers run this before writing the ticket row,
        /// because that row stores SyncInfoId and SyncStatus and would otherwise keep the old
        /// values.
        /// </summary>
        static void SaveSyncInfo(Ticket ticket)
        {
            SQLiteDb.Conn.InsertOrReplace(ticket.Sync);
            ticket.SyncInfoId = ticket.Sync.Id.Value;
            ticket.SyncStatus = ticket.Sync.Status;
            Logger.Info(LogSource, $"Ticket \"{ticket.TicketNumber}\" SyncInfo saved: {ticket.Sync}");
        }

        /// <summary>
        /// Attaches the SyncInfo matching SyncInfoId and overwrites the ticket's SyncStatus with
        /// that record's status. When no record matches, a new SyncInfo with default values is
        /// attached instead, so ticket.Sync is not null after this call.
        /// </summary>
        static void LoadSyncInfo(Ticket ticket)
        {
           var id = ticket.SyncInfoId;
           var sync = SQLiteDb.Conn.Table<SyncInfo>().Where(item => item.Id == id).FirstOrDefault();
            if (sync == null)
            {
                sync = new SyncInfo();
            }
            ticket.Sync = sync;
            ticket.SyncStatus = sync.Status;
        }

        /// <summary>
        /// Diagnostic only: log sub-tickets whose master no longer exists locally.
        /// These would never be uploaded (GetModifiedTickets queries only masters).
        /// </summary>
        static void LogOrphanSubTickets()
        {
            // Matches tickets with a MasterTicketNumber other than null, empty or "0" for which no
            // ticket row has that number. Each orphan is logged and tracked on its own, so three
            // orphans give three events on each call to GetModifiedTickets.
            var orphans = SQLiteDb.Conn.Query<Ticket>(
                "select * from Ticket t where t.MasterTicketNumber is not null " +
                "and t.MasterTicketNumber <> '' and t.MasterTicketNumber <> '0' " +
                "and not exists (select 1 from Ticket m where m.TicketNumber = t.MasterTicketNumber)");
            foreach (var t in orphans)
            {
                Logger.Warn(LogSource, $"Orphan sub-ticket detected: #{t.TicketNumber} (master {t.MasterTicketNumber}) -- it will never be uploaded.");
                CrashReporter.TrackEvent("Orphan sub-ticket detected");
            }
        }

        public static bool TicketExists(string ticketNumber)
        {
            // Find looks up by primary key, so this is a key lookup on the ticket number; no sync
            // or trailer data is loaded.
            return SQLiteDb.Conn.Find<Ticket>(ticketNumber) != null;
        }

        /// <summary>
        /// Used by AddTicket and SaveTicket before writing by number, where a mismatch means the
        /// stored row belongs to another ticket.
        /// </summary>
        static bool IsDifferentLogicalTicket(Ticket a, Ticket b)
        {
            // Master numbers: treat "" / null / "0" as the same; compare otherwise.
            Func<Ticket, string> normMaster = t =>
                string.IsNullOrEmpty(t.MasterTicketNumber) || t.MasterTicketNumber == "0" ? "" : t.MasterTicketNumber;
            // Example: null against "0" gives false; "" against "T100" gives true; "T100" against
            // "t100" gives true, since the comparison is ordinal. Only master numbers are
            // compared, so two masters sharing a number are not told apart.
            return !string.Equals(normMaster(a), normMaster(b), StringComparison.Ordinal);
        }

        // Refuse to persist a ticket carrying a temporary ticket number.
        // It must be renumbered by its master before being saved.
        static bool RefuseIfTemporaryTicketNumber(Ticket ticket)
        {
            // Returns true when the ticket was refused, so callers return or continue without
            // writing anything for it.
            if (!Session.IsTemporaryTicketNumber(ticket)) return false;
            Logger.Error(LogSource, $"Refusing to save ticket with a temporary ticket number: {ticket}. It must be renumbered by its master before being saved.");
            CrashReporter.TrackEvent("Attempted to save ticket with temporary number");
            return true;
        }

        //modified tickets, which should be uploaded
        public static List<Ticket> GetModifiedTickets()
        {
            // Only logs; its result does not change which tickets are returned.
            LogOrphanSubTickets();

            // First pass in SQL: master tickets whose copied SyncStatus column says LocalModified
            // or ErrorOccured. That column can differ from the SyncInfo row, so the filter below
            // checks the loaded Sync record again.
            var tickets = SQLiteDb.Conn.Table<Ticket>().Where(item =>
              (item.MasterTicketNumber == null || item.MasterTicketNumber == "" || item.MasterTicketNumber == "0") &&
              (item.SyncStatus == SyncStatus.LocalModified || item.SyncStatus == SyncStatus.ErrorOccured)
            ).ToList();

            //Load sync information for each master ticket
            foreach (var ticket in tickets)
            {
                // Both loads come before filtering: the filter reads item.Sync, and the returned
                // tickets carry their trailer chain rebuilt from the slot columns.
                LoadSyncInfo(ticket);
                LoadTrailerTickets(ticket);
            }

            // Keeps a master only when its loaded sync status is LocalModified or ErrorOccured,
            // DoNotRetry is off, it isn't a newly created ticket that was voided, and no upload is
            // in progress. Example: a new ticket voided before its first upload is left out.
            var syncToBeUploaded = tickets.Where(item =>
            {
                if ((item.Sync.Status == SyncStatus.LocalModified ||
                    item.Sync.Status == SyncStatus.ErrorOccured) &&
                    !item.Sync.DoNotRetry &&
                    !(item.Sync.IsNewlyCreated && item.Status == TicketStatus.Void))
                {
                    return !item.Sync.InProgress;
                }
                return false;
            });

            foreach (var ticket in syncToBeUploaded)
            {
                // Sub-tickets follow a looser rule than masters: a LocalModified sub is always
                // taken, even when in progress, new and void, or marked DoNotRetry; an
                // ErrorOccured sub is taken unless it is new and void or in progress. Other
                // statuses are left out.
                var subTickets = GetSubTickets(ticket.TicketNumber).Where(item =>
                {
                    if (item.Sync.Status == SyncStatus.LocalModified) return true;
                    if (item.Sync.Status == SyncStatus.ErrorOccured &&
                        !(item.Sync.IsNewlyCreated && item.Status == TicketStatus.Void))
                    {
                        return !item.Sync.InProgress;
                    }
                    return false;
                });
                // Replaces any sub-tickets already on the master object, so only the filtered set
                // goes with it.
                ticket.SubTickets.Clear();
                ticket.SubTickets.AddRange(subTickets);
            }
            // The deferred Where is evaluated again here over the same ticket objects, which
            // already hold their filtered sub-tickets.
            return syncToBeUploaded.ToList();
        }

        /// <summary>
        /// Writes a ticket, first merging it with any stored ticket of the same number. Unlike
        /// SaveTicket it merges regardless of RowVersion and does not read RowVersion back. A
        /// refused temporary number or a master collision leaves the database unchanged.
        /// </summary>
        public static void AddTicket(Ticket ticket)
        {
            if (RefuseIfTemporaryTicketNumber(ticket)) return;

            // Loads the stored copy together with its Sync record, which the merge below needs.
            var existingTicket = GetTicketWithSyncStatus(ticket.TicketNumber);
            if (existingTicket != null)
            {
                // Number-based INSERT OR REPLACE below would silently clobber a different ticket.
                if (IsDifferentLogicalTicket(existingTicket, ticket))
                {
                    Logger.Error(LogSource, $"Ticket number collision! #{ticket.TicketNumber} existing(Master={existingTicket.MasterTicketNumber ?? ""}) vs incoming(Master={ticket.MasterTicketNumber ?? ""}). Skip writing to avoid overwriting.");
                    CrashReporter.TrackEvent("Ticket number collision");
                    return;
                }

                // The stored ticket is merged into the incoming one, for both the ticket fields
                // and the sync record, before anything is written.
                ticket.Merge(existingTicket);
                ticket.Sync.Merge(existingTicket.Sync);
            }
            // Order matters: the sync record is saved first so SyncInfoId is set, and trailer
            // weights are flattened into the slot columns, before the ticket row is upserted last.
            SaveSyncInfo(ticket);
            SaveTicketTrailerWeights(ticket);
            SaveTicketPhotos(ticket);
            SaveTicketLogs(ticket);
            SQLiteDb.Conn.InsertOrReplace(ticket);
            Logger.Info(LogSource, $"Ticket added: {ticket}");
        }

        public static Ticket GetTicketWithSyncStatus(string ticketNum)
        {
            Logger.Info(LogSource, $"Getting ticket with sync \"{ticketNum}\"");
            // Returns null, with a warning, when no row has that number. Otherwise Sync and the
            // trailer chain are loaded, but not photos, logs, customer details or sub-tickets;
            // LoadTicketDetail adds those.
            var ticket = SQLiteDb.Conn.Table<Ticket>().Where(item => item.TicketNumber == ticketNum).FirstOrDefault();
            if (ticket == null)
            {
                Logger.Warn(LogSource, $"Failed to load ticket \"{ticketNum}\".");
            }
            else
            {
                LoadSyncInfo(ticket);
                LoadTrailerTickets(ticket);
            }
            return ticket;
        }

        public static List<Ticket> GetSubTickets(string masterTicketNum)
        {
            // Exact match on MasterTicketNumber. Each sub-ticket comes back with Sync, trailer
            // chain and photos loaded, but not logs or its own sub-tickets.
            var subs = SQLiteDb.Conn.Table<Ticket>().Where(item => item.MasterTicketNumber == masterTicketNum).ToList();
            if (subs.Count > 0) Logger.Info(LogSource, $"Found {subs.Count} sub-tickets for \"{masterTicketNum}\"");
            foreach (var ticket in subs)
            {
                LoadSyncInfo(ticket);
                LoadTrailerTickets(ticket);
                ticket.Photos = Repository.PhotoRepository.GetByTicketNumber(ticket.TicketNumber);
            }

            return subs;
        }

        /// <summary>
        /// Flattens the chain hanging off ticket.TrailerTicket into the four gross and tare slot
        /// pairs on the ticket, which LoadTrailerTickets turns back into a chain. It has to run
        /// before the ticket row is written for the slots to be stored.
        /// </summary>
        static void SaveTicketTrailerWeights(Ticket ticket)
        {
            // Every trailer weight is converted to this unit, the same one LoadTrailerTickets
            // reads the slots back with.
            var unit = ticket.GetBillingUnitForWeight();

            //if truck not enabled, discard its weights
            if (!ticket.Enabled)
            {
                Logger.Info(LogSource, $"Discarding weight in & out because truck's weight is disabled.");
                // Only the truck's own weights are dropped; its trailers are still handled below
                // by their own Enabled flags.
                ticket.DiscardWeightIn();
                ticket.DiscardWeightOut();
            }

            var trailerTick = ticket.TrailerTicket;
            // With no trailer attached, this block and those after it are skipped, and the eight
            // slot fields keep the values the ticket already had.
            if (trailerTick != null)
            {
                // The later slots are cleared first, so a trailer removed from the chain is not
                // rebuilt on the next load.
                ticket.WeightGrossTrailer2 = ticket.WeightTareTrailer2 = ticket.WeightGrossTrailer3 = 0f;
                ticket.WeightTareTrailer3 = ticket.WeightGrossTrailer4 = ticket.WeightTareTrailer4 = 0f;
                //if trailer not enabled, discard its weights, otherwise save weights in truck ticket
                ticket.WeightGrossTrailer1 = trailerTick.Enabled ? (trailerTick.WeightGross.ConvertTo(unit).Amount) : 0f;
                ticket.WeightTareTrailer1 = trailerTick.Enabled ? (trailerTick.WeightTare.ConvertTo(unit).Amount) : 0f;
                trailerTick = trailerTick.TrailerTicket;
            }
            // Each step moves one link down the chain, so a missing trailer stops every later slot
            // from being written and those columns stay cleared.
            if (trailerTick != null)
            {
                // Example: truck, then trailer A (enabled), then trailer B (disabled): slot 1 gets
                // A's converted weights, slot 2 gets 0 and 0, and slots 3 and 4 stay 0 from the
                // clearing above.
                ticket.WeightGrossTrailer2 = trailerTick.Enabled ? (trailerTick.WeightGross.ConvertTo(unit).Amount) : 0f;
                ticket.WeightTareTrailer2 = trailerTick.Enabled ? (trailerTick.WeightTare.ConvertTo(unit).Amount) : 0f;
                trailerTick = trailerTick.TrailerTicket;
            }
            if (trailerTick != null)
            {
                ticket.WeightGrossTrailer3 = trailerTick.Enabled ? (trailerTick.WeightGross.ConvertTo(unit).Amount) : 0f;
                ticket.WeightTareTrailer3 = trailerTick.Enabled ? (trailerTick.WeightTare.ConvertTo(unit).Amount) : 0f;
                trailerTick = trailerTick.TrailerTicket;
            }
            if (trailerTick != null)
            {
                ticket.WeightGrossTrailer4 = trailerTick.Enabled ? (trailerTick.WeightGross.ConvertTo(unit).Amount) : 0f;
                ticket.WeightTareTrailer4 = trailerTick.Enabled ? (trailerTick.WeightTare.ConvertTo(unit).Amount) : 0f;
                // Only four trailers fit in the slot columns; a fifth link in the chain is not
                // stored.
                trailerTick = trailerTick.TrailerTicket;
            }
        }

        public static void LoadTrailerTickets(Ticket truckTicket)
        {
            // Each CreateTrailerTicket call is made on what the previous call returned, so slot N
            // becomes the Nth link of the chain, all in the truck's billing unit.
            var unit = truckTicket.GetBillingUnitForWeight();
            truckTicket.TrailerIndex = 0;
            truckTicket
                .CreateTrailerTicket(truckTicket.WeightGrossTrailer1, truckTicket.WeightTareTrailer1, unit)
                .CreateTrailerTicket(truckTicket.WeightGrossTrailer2, truckTicket.WeightTareTrailer2, unit)
                .CreateTrailerTicket(truckTicket.WeightGrossTrailer3, truckTicket.WeightTareTrailer3, unit)
                .CreateTrailerTicket(truckTicket.WeightGrossTrailer4, truckTicket.WeightTareTrailer4, unit);
        }

        /// <summary>
        /// Loads a ticket with everything this class attaches to it: Sync and trailers, photos,
        /// logs, customer details and, recursively, each sub-ticket in full. Returns null when no
        /// ticket has the number.
        /// </summary>
        public static Ticket LoadTicketDetail(string num)
        {
            Logger.Info(LogSource, $"Loading ticket details \"{num}\"");

            var result = GetTicketWithSyncStatus(num);
            if (result == null)
            {
                Logger.Warn(LogSource, $"Failed to load the details of ticket with id \"{num}\".");
                return result;
            }

            result.Photos = Repository.PhotoRepository.GetByTicketNumber(result.TicketNumber);

            result.Logs = SQLiteDb.Conn.Table<LogItem>().Where(item => item.TicketNumber == result.TicketNumber).ToList();

            // A CustomerNumber of 0 or less skips the lookup. When FilterCustomersBySiteBranch is
            // on, only a customer marked MyBranch matches; otherwise any customer with the number
            // does. With no match, the customer fields stored on the ticket are kept.
            if (result.CustomerNumber > 0)
            {
                var customer = SQLiteDb.Conn.Table<Customer>().Where(item =>
                  item.CustomerNumber == result.CustomerNumber && (item.MyBranch || !Program.Settings.FilterCustomersBySiteBranch)).FirstOrDefault();
                if (customer != null)
                {
                    result.CustomerClass = customer.Class;
                    result.CustomerName = customer.Name;
                    result.CustomerAddress = customer.GetFormattedAddress();
                }
            }

            // Cleared before refilling so repeated loads don't add the same sub-tickets twice.
            result.SubTickets.Clear();

            var subTicks = GetSubTickets(result.TicketNumber);
            if (subTicks.Count > 0)
            {
                Logger.Debug(LogSource, $"Loading the details of {subTicks.Count} sub-tickets.");

                foreach (var ticket in subTicks)
                {
                    // The list from GetSubTickets only supplies numbers: each sub-ticket is loaded
                    // again through this method, so it gains logs, customer data and its own
                    // sub-tickets; a sub that is gone by the second read is skipped.
                    var sub = LoadTicketDetail(ticket.TicketNumber);
                    if (sub != null) result.SubTickets.Add(sub);
                }
            }

            Logger.Debug(LogSource, $"Loaded ticket detail: id={result.TicketNumber}, photo={result.Photos.Count}, logs={result.Logs.Count}. {result}");
            return result;
        }

        /// <summary>
        /// Lists master tickets for a search: updated after filter.LastUpdatedTime or never
        /// stamped, in filter.IncludingStatus or with a sync error, optionally matching a truck
        /// number, and at this installation's site. Each result has Sync and trailers loaded.
        /// </summary>
        public static List<Ticket> GetTickets(TicketSearchFilter filter)
        {
            var timer = new Stopwatch();
            timer.Start();

            var result = new List<Ticket>();
            var siteNum = Program.InstallationSettings.SiteNumber;
            // A ticket with ErrorOccured is listed even when its status isn't in IncludingStatus.
            var query = SQLiteDb.Conn.Table<Ticket>().Where(item =>
              (item.UpdateTimeStamp == null || item.UpdateTimeStamp > filter.LastUpdatedTime) &&
               (item.MasterTicketNumber == null || item.MasterTicketNumber == "" || item.MasterTicketNumber == "0") &&
               (filter.IncludingStatus.Contains(item.Status) || item.SyncStatus == SyncStatus.ErrorOccured));

            // Example: "ab12" becomes "AB12"; an exact search then matches truck or plate "Ab12",
            // and a partial one also matches "XAB123". A null or empty TruckNumber adds no truck
            // filter.
            var truckNum = string.IsNullOrEmpty(filter.TruckNumber) ? string.Empty : filter.TruckNumber.ToUpper();
            // Filter by truck number in SQL, instead of loading all tickets and matching in memory.
            if (filter.ExactMatch && !string.IsNullOrEmpty(filter.TruckNumber))
            {
                query = query.Where(item => item.TruckNumber.ToUpper() == truckNum || item.TruckPlateNumber.ToUpper() == truckNum);
            }
            else if (!string.IsNullOrEmpty(filter.TruckNumber))
            {
                query = query.Where(item => item.TruckNumber.ToUpper().Contains(truckNum) || item.TruckPlateNumber.ToUpper().Contains(truckNum));
            }
            // Site-number match is done client-side.
            result = query.ToList().Where(item => SiteNumHelper.IsSame(item.SiteNumber, siteNum)).ToList();
            Logger.Debug(LogSource, $"query.ToList(): {result.Count} items, took {timer.ElapsedMilliseconds} ms");
            // Restart zeroes the stopwatch and keeps it running for the next elapsed time logged.
            timer.Restart();

            //Load sync info for masters
            foreach (var ticket in result)
            {
                LoadSyncInfo(ticket);
                LoadTrailerTickets(ticket);
            }
            Logger.Debug(LogSource, $"LoadSyncInfo(): took {timer.ElapsedMilliseconds} ms");

            return result;
        }

        public static void SaveTickets(IList<Ticket> tickets)
        {
            // All tickets go through SaveTicket inside one transaction; a ticket refused for a
            // temporary number or a collision is skipped without stopping the rest.
            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                foreach (var ticket in tickets) SaveTicket(ticket);
            }, "SaveTickets");
        }

        /// <summary>
        /// Saves one edited ticket: stamps the display time, flattens trailers, refuses a number
        /// held by a different logical ticket, merges the stored copy in when the incoming
        /// RowVersion is older, writes the row and reads RowVersion back, then stores photos and
        /// logs.
        /// </summary>
        public static void SaveTicket(Ticket ticket)
        {
            if (RefuseIfTemporaryTicketNumber(ticket)) return;

            var timer = new Stopwatch();
            timer.Start();
            Logger.Info(LogSource, $"Saving ticket \"{ticket.TicketNumber}\" (RowVersion={ticket.RowVersion})...");
            // Trailer weights are flattened into the ticket before the collision and version
            // checks; photos and logs are written only with the ticket row, further down.
            ticket.UpdateTimeForDisplayUtc = DateTime.UtcNow;
            SaveTicketTrailerWeights(ticket);

            var existingTicket = GetTicketWithSyncStatus(ticket.TicketNumber);
            if (existingTicket != null)
            {
                if (IsDifferentLogicalTicket(existingTicket, ticket))
                {
                    Logger.Error(LogSource, $"Ticket number collision! #{ticket.TicketNumber} existing(Master={existingTicket.MasterTicketNumber ?? ""}) vs incoming(Master={ticket.MasterTicketNumber ?? ""}). Skip writing to avoid overwriting.");
                    CrashReporter.TrackEvent("Ticket number collision");
                    return;
                }
                Logger.Info(LogSource, $"Existing: {existingTicket}");
                // Example: incoming RowVersion 3 against stored 5 merges the stored ticket into
                // this one before the update; 5 against 5, or 6 against 5, updates without
                // merging.
                if (ticket.RowVersion < existingTicket.RowVersion)
                {
                    Logger.Warn(LogSource, $"Conflict! Existing RowVersion={existingTicket.RowVersion} > To be Saved RowVersion={ticket.RowVersion}");
                    Logger.Info(LogSource, $"     Existing: {existingTicket}");
                    Logger.Info(LogSource, $"  To be saved: {ticket}");

                    //Merge existing ticket over ticket with same key.
                    ticket.Merge(existingTicket);
                    ticket.Sync.Merge(existingTicket.Sync);

                    Logger.Info(LogSource, $"  After merge: {ticket}");
                }

                SaveSyncInfo(ticket);

                // Update rather than InsertOrReplace, since the row is known to exist.
                SQLiteDb.Conn.Update(ticket);
                // Reads back the stored RowVersion so the next SaveTicket on this object compares
                // against the value now in the database.
                RefreshRowVersion(ticket);
            }
            else
            {
                // New ticket: no merge or version check, but the sync record is still written
                // before the row.
                SaveSyncInfo(ticket);
                SQLiteDb.Conn.InsertOrReplace(ticket);
                RefreshRowVersion(ticket);
            }
            SaveTicketPhotos(ticket);
            SaveTicketLogs(ticket);
            Logger.Debug(LogSource, $"Ticket \"{ticket.TicketNumber}\" saved, took {timer.ElapsedMilliseconds} ms.\n");
        }

        static void RefreshRowVersion(Ticket ticket)
        {
            var old = ticket.RowVersion;
            // Only RowVersion is read back; no other field of the object is refreshed.
            ticket.RowVersion = SQLiteDb.Conn.ExecuteScalar<int>("SELECT RowVersion FROM Ticket WHERE TicketNumber = ?", ticket.TicketNumber);
            Logger.Info(LogSource, $"RefreshRowVersion: Ticket \"{ticket.TicketNumber}\" RowVersion {old} -> {ticket.RowVersion}");
        }

        //Modified by the client only; don't update time stamp, etc.
        public static void SaveUploadedTicket(IEnumerable<Ticket> tickets)
        {
            // Applies the result of an upload in one transaction. For a stored ticket, only
            // CompletedStatusConfirmedTimeUTC and, depending on the times below, the sync record
            // are taken from the incoming ticket; its other fields are not written. An unknown
            // ticket is inserted as given.
            if (tickets == null) throw new ArgumentNullException(nameof(tickets));

            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                foreach (var ticket in tickets)
                {
                    Logger.Info(LogSource, $"Saving uploaded ticket \"{ticket.TicketNumber}\"...");
                    // Photos and logs are saved for each incoming ticket before either branch
                    // below runs.
                    SaveTicketPhotos(ticket);
                    SaveTicketLogs(ticket);

                    var existingTicket = GetTicketWithSyncStatus(ticket.TicketNumber);
                    if (existingTicket != null)
                    {
                        Logger.Info(LogSource, $"Uploaded ticket has an existing record: {existingTicket}");
                        existingTicket.CompletedStatusConfirmedTimeUTC = ticket.CompletedStatusConfirmedTimeUTC;

                        // A local LocalModifiedTimeUTC later than the incoming one keeps the local
                        // sync state; equal times, or a later incoming time, take the incoming
                        // sync record.
                        if (existingTicket.Sync.LocalModifiedTimeUTC > ticket.Sync.LocalModifiedTimeUTC)
                        {
                            Logger.Info(LogSource, $"Existing ticket's sync status is kept: \"{existingTicket.Sync}.");
                        }
                        else
                        {
                            Logger.Info(LogSource, $"Existing ticket's sync status is overwritten: \"{existingTicket.Sync}\" -> \"{ticket.Sync}\".");
                            // SaveSyncInfo sets SyncInfoId and SyncStatus on the incoming ticket,
                            // whose row is not written here; the stored row takes them instead.
                            SaveSyncInfo(ticket);
                            existingTicket.SyncInfoId = ticket.SyncInfoId;
                            existingTicket.SyncStatus = ticket.SyncStatus;
                        }
                        // The stored object is written, not the incoming ticket, and RowVersion is
                        // not read back here.
                        SQLiteDb.Conn.Update(existingTicket);
                    }
                    else
                    {
                        Logger.Info(LogSource, $"Uploaded ticket \"{ticket.TicketNumber}\" is new.");
                        // This path has no temporary-number check and no trailer flattening.
                        SaveSyncInfo(ticket);
                        SQLiteDb.Conn.InsertOrReplace(ticket);
                    }
                }
            }, "SaveUploadedTicket");
        }

        public static void SaveTicketsWithoutChecking(IEnumerable<Ticket> tickets)
        {
            // Writes each ticket as given, overwriting any stored row with the same key: no
            // stored-row lookup, collision check, RowVersion comparison or merge. Only temporary
            // numbers are skipped, and the batch is one transaction.
            if (tickets == null) throw new ArgumentNullException(nameof(tickets));

            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                foreach (var ticket in tickets)
                {
                    if (RefuseIfTemporaryTicketNumber(ticket)) continue;
                    Logger.Info(LogSource, $"Saving ticket \"{ticket.TicketNumber}\" without checking.");
                    SaveSyncInfo(ticket);
                    SaveTicketTrailerWeights(ticket);
                    SaveTicketPhotos(ticket);
                    SaveTicketLogs(ticket);
                    SQLiteDb.Conn.InsertOrReplace(ticket);
                }
            }, "SaveTicketsWithoutChecking");
        }

        static void SaveTicketPhotos(Ticket ticket)
        {
            Logger.Debug(LogSource, $"Saving ticket photos ({ticket.Photos.Count})");
            // Saves each photo through PhotoRepository; a photo whose last sync error is critical
            // has that error reset first.
            if (ticket.Photos.Count == 0) return;

            foreach (var photo in ticket.Photos)
            {
                if (photo.Sync.LastErrorIsCritical) photo.Sync.ResetLastError();
                PhotoRepository.Save(photo);
            }
        }

        static void SaveTicketLogs(Ticket ticket)
        {
            Logger.Debug(LogSource, $"Saving ticket logs ({ticket.Logs.Count})");
            if (ticket.Logs.Count == 0) return;
            // Opens its own transaction even when called from inside SaveTickets or
            // SaveAndMergeDownloadedTickets. InsertOrReplace means a log already stored with the
            // same key is overwritten rather than added again.
            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                foreach (var log in ticket.Logs)
                {
                    SQLiteDb.Conn.InsertOrReplace(log);
                }
            }, "SaveTicketLogs");
        }

        /// <summary>
        /// Reconciles downloaded tickets with the local store and returns, for each, the ticket
        /// that now stands for it, which may be the local copy. Tickets are sorted without writing,
        /// then inserts and updates go in one transaction, then master totals are recomputed from
        /// sub-tickets in the batch and written in a second one.
        /// </summary>
        public static List<Ticket> SaveAndMergeDownloadedTickets(List<Ticket> downloaded)
        {
            var timer = new Stopwatch();
            timer.Start();

            if (downloaded == null) throw new ArgumentNullException(nameof(downloaded));

            var map = new Dictionary<string, List<Ticket>>();
            var result = new List<Ticket>();

            var toInsert = new List<Ticket>();
            var toUpdate = new List<Ticket>();

            foreach (var downloadedTicket in downloaded)
            {
                downloadedTicket.Sync.DownloadTimeUTC = DateTime.UtcNow;
                // Downloaded tickets without a sub-location get this installation's site number.
                if (string.IsNullOrEmpty(downloadedTicket.SubLocationId))
                {
                    downloadedTicket.SubLocationId = Program.InstallationSettings.SiteNumber;
                }

                var existingTicket = GetTicketWithSyncStatus(downloadedTicket.TicketNumber);
                if (existingTicket != null)
                {
                    // A locally failed ticket is not replaced by the download. If it has no server
                    // id, the server's id, route and booking are adopted and the error cleared;
                    // otherwise the error is cleared only when DoNotRetry is off. A failed ticket
                    // with a server id and DoNotRetry set is neither saved nor returned.
                    if (existingTicket.Sync.Status == SyncStatus.ErrorOccured)
                    {
                        if (string.IsNullOrEmpty(existingTicket.IdFromServer))
                        {
                            existingTicket.IdFromServer = downloadedTicket.IdFromServer;
                            existingTicket.RouteSumId = downloadedTicket.RouteSumId;
                            existingTicket.BookingNum = downloadedTicket.BookingNum;
                            existingTicket.Sync.DownloadTimeUTC = downloadedTicket.Sync.DownloadTimeUTC;
                            existingTicket.Sync.ResetLastError();
                            existingTicket.AppendLog(LogType.Info, $"Got ID from server: \"{downloadedTicket.IdFromServer}\"");
                            toUpdate.Add(existingTicket);
                            CrashReporter.TrackEvent("Fixed critical error");
                            result.Add(existingTicket);
                        }
                        else
                        {
                            if (!existingTicket.Sync.DoNotRetry)
                            {
                                existingTicket.Sync.DownloadTimeUTC = downloadedTicket.Sync.DownloadTimeUTC;
                                existingTicket.Sync.ResetLastError();
                                toUpdate.Add(existingTicket);
                                result.Add(existingTicket);
                            }
                        }
                        // Skips the shared result.Add and grouping below, so this ticket is not
                        // counted under a master for the totals.
                        continue;
                    }
                    else if (existingTicket.Sync.Status == SyncStatus.LocalModified)
                    {
                        // Local edits win: the downloaded data is dropped, and the continue also
                        // leaves this ticket out of sub-ticket grouping.
                        Logger.Warn(LogSource, $"Ticket #{downloadedTicket.IdFromServer} has been modified locally. Ignoring the downloaded data.");
                        CrashReporter.TrackEvent("Discarded downloaded data due to local modified");
                        result.Add(existingTicket); //Return the unsaved local version.
                        continue;
                    }
                    else
                    {
                        // Otherwise the downloaded ticket replaces the stored one but keeps its
                        // sync record, so SaveSyncInfo writes to that same record.
                        downloadedTicket.Sync = existingTicket.Sync;
                        downloadedTicket.Sync.DownloadTimeUTC = DateTime.UtcNow;

                        // Customer name and address come from the stored copy when the customer
                        // number is unchanged.
                        if (downloadedTicket.CustomerNumber == existingTicket.CustomerNumber)
                        {
                            downloadedTicket.CustomerName = existingTicket.CustomerName;
                            downloadedTicket.CustomerAddress = existingTicket.CustomerAddress;
                        }

                        // Keep the existing plate number when the truck number matches.
                        if (downloadedTicket.TruckNumber.Equals(existingTicket.TruckNumber, StringComparison.OrdinalIgnoreCase)
                            && !string.IsNullOrEmpty(existingTicket.TruckPlateNumber))
                        {
                            downloadedTicket.TruckPlateNumber = existingTicket.TruckPlateNumber;
                        }

                        toUpdate.Add(downloadedTicket);
                    }
                }
                else
                {
                    // Unknown tickets are inserted later with the Sync they were downloaded with.
                    toInsert.Add(downloadedTicket);
                }

                result.Add(downloadedTicket);

                if (downloadedTicket.IsSubTicket) //Sub-tickets are children of the master ticket, to be updated later.
                {
                    List<Ticket> subs;
                    // Sub-tickets are grouped by master number for the totals pass below; only
                    // tickets that got this far are grouped.
                    if (!map.TryGetValue(downloadedTicket.MasterTicketNumber, out subs))
                    {
                        subs = new List<Ticket>();
                        map.Add(downloadedTicket.MasterTicketNumber, subs);
                    }
                    subs.Add(downloadedTicket);
                }
            }

            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                // Inserts run before updates, and each sync record is saved before its row so the
                // row stores SyncInfoId. Updated tickets also save their logs; inserted ones
                // don't.
                foreach (var newTicket in toInsert)
                {
                    SaveSyncInfo(newTicket);
                    // Insert, not InsertOrReplace: the number had no stored row when the batch was
                    // sorted.
                    SQLiteDb.Conn.Insert(newTicket);
                }
                foreach (var updatedTicket in toUpdate)
                {
                    SaveSyncInfo(updatedTicket);
                    SaveTicketLogs(updatedTicket);
                    SQLiteDb.Conn.Update(updatedTicket);
                }
            }, "SaveAndMergeDownloadedTickets");
            Logger.Info(LogSource, $"Save {result.Count} downloaded tickets to db took {timer.ElapsedMilliseconds} ms");
            timer.Restart();

            var modified = new List<Ticket>();
            foreach (var item in map)
            {
                // The master must be in the same download batch; a master known only locally does
                // not get its totals updated. The copy kept in result is updated, which is the local
                // one where the local ticket was kept.
                var master = result.Find(x => x.TicketNumber == item.Key);
                if (master == null)
                {
                    Logger.Warn(LogSource, $"Failed to update master ticket's ({item.Key}) grand total charge: not found in download list.");
                    continue;
                }
                Logger.Info(LogSource, $"Updating master ticket's grand total charge: {master.TicketNumber}");

                // Example: sub-tickets with Tax 1.50 and 0.75 and TotalChargeExcTax 10.00 and
                // 20.00 give SubTicketsTax 2.25 and SubTicketsTotalChargeExcTax 30.00 on the
                // master.
                decimal subTax = 0, subTotal = 0;
                foreach (var sub in item.Value)
                {
                    subTax += sub.Tax;
                    subTotal += sub.TotalChargeExcTax;
                    Logger.Info(LogSource, $"      Sub ticket {sub.TicketNumber}: TotalChargeExcTax={sub.TotalChargeExcTax:c}, Tax={sub.Tax:c}");
                }
                // Round each sum once.
                master.SubTicketsTax = BillingInfo.RoundMoney(subTax, 4);
                master.SubTicketsTotalChargeExcTax = BillingInfo.RoundMoney(subTotal, 4);
                // Changes the master object held in result, so callers see the new totals.
                modified.Add(master); // Also affects the caller's variable, because its just a reference.
                Logger.Info(LogSource, $"      Master ticket {master.TicketNumber}: SubTicketsTotalChargeExcTax={master.SubTicketsTotalChargeExcTax:c}, SubTicketsTax={master.SubTicketsTax:c}");
            }

            SQLiteDb.RunInTransactionThreadSafe(() =>
            {
                // Only masters whose totals were recomputed in this call are written.
                SQLiteDb.Conn.UpdateAll(modified, runInTransaction: true);
            }, "SaveAndMergeDownloadedTickets");
            Logger.Info(LogSource, $"Save {modified.Count} master tickets to db took {timer.ElapsedMilliseconds} ms");
            timer.Reset();

            return result;
        }

        /// <summary>
        /// Deletes tickets whose UpdateTimeStamp is earlier than updatedBefore, each with its
        /// SyncInfo row, in one transaction. Rows without a time stamp fail the SQL comparison and
        /// are kept. Photos and log rows are not deleted here.
        /// </summary>
        public static void RemoveOldTickets(DateTime updatedBefore)
        {
            Logger.Info(LogSource, $"Removing old tickets from local db that's updated before: {updatedBefore:s}");
            try
            {
                int total = 0;
                // The query is deferred and runs when the loop inside the transaction enumerates
                // it.
                var items = SQLiteDb.Conn.Table<Ticket>().Where(item => item.UpdateTimeStamp < updatedBefore);
                SQLiteDb.RunInTransactionThreadSafe(() =>
                {
                    foreach (var item in items)
                    {
                        total++;
                        Logger.Debug(LogSource, $"Removing ticket #{item.IdFromServer} from local db, updated time: {item.UpdateTimeStamp:s}");
                        // The sync record is deleted by its key SyncInfoId before the ticket row.
                        SQLiteDb.Conn.Delete<SyncInfo>(item.SyncInfoId);
                        SQLiteDb.Conn.Delete(item);
                    }
                    Logger.Info(LogSource, $"{total} old tickets have been removed from local db.");
                }, "RemoveOldTickets");
            }
            catch (SQLite.SQLiteException ex)
            {
                // A SQLite failure is replaced by the exception Shared.FindInnerMostException
                // returns for it.
                throw Shared.FindInnerMostException(ex);
            }
        }
    }
}

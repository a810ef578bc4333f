/*
 * Exercises the ticket repository against the SQLite cache prepared by CacheTestBase. It covers
 * saving and merging tickets by row version, refusing temporary and foreign-master numbers,
 * loading a ticket with its sub-tickets, photos, logs and customer, searching, trailer weight
 * chains, choosing modified tickets for upload, applying uploaded and downloaded tickets, and
 * pruning old rows. Each test builds tickets with NewTicket or the local Modified helper and
 * writes them through TicketRepository. It then checks the outcome by reloading through
 * LoadTicketDetail or by reading the Ticket and SyncInfo tables directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using Xunit;

namespace WeighbridgeModule.Tests
{
    public class TicketRepositoryTests : CacheTestBase
    {
        /// <summary>
        /// Builds a ticket that counts as a pending local edit by marking its sync state
        /// LocalModified; a non-null master makes it a sub-ticket of that number, while null leaves
        /// it a master.
        /// </summary>
        static Ticket Modified(string number, string master = null)
        {
            var ticket = NewTicket(number);
            ticket.MasterTicketNumber = master;
            ticket.Sync.Status = SyncStatus.LocalModified;
            return ticket;
        }

        [Fact]
        public void SaveTicket_InsertsThenUpdatesWithTheStoredRowVersion()
        {
            // The first save stores row version 0 and the second raises it to 1, yet only one
            // SyncInfo row exists afterwards, so an update reuses the ticket's sync row instead of
            // adding another.
            var ticket = NewTicket("1001");
            TicketRepository.SaveTicket(ticket);
            Assert.True(TicketRepository.TicketExists("1001"));
            Assert.False(TicketRepository.TicketExists("1002"));
            Assert.Equal(0, ticket.RowVersion);

            ticket.PONumber = "PO1";
            TicketRepository.SaveTicket(ticket);
            Assert.Equal(1, ticket.RowVersion);
            Assert.Equal("PO1", TicketRepository.LoadTicketDetail("1001").PONumber);
            Assert.Single(SQLiteDb.Conn.Table<SyncInfo>().ToList());
        }

        [Fact]
        public void SaveTicket_MergesTheStoredTicketIntoAnOlderCopy()
        {
            // Both copies are loaded at version 0; once the first is saved at version 1 the second
            // is stale, and saving it must merge onto the stored row, keeping PO1 as well as REF
            // and reaching version 2.
            TicketRepository.SaveTicket(NewTicket("1001"));
            var first = TicketRepository.LoadTicketDetail("1001");
            var second = TicketRepository.LoadTicketDetail("1001");
            first.PONumber = "PO1";
            TicketRepository.SaveTicket(first);

            second.AltRef1 = "REF";
            TicketRepository.SaveTicket(second);

            var stored = TicketRepository.LoadTicketDetail("1001");
            Assert.Equal("PO1", stored.PONumber);
            Assert.Equal("REF", stored.AltRef1);
            Assert.Equal(2, stored.RowVersion);
        }

        [Fact]
        public void SaveAndAddTicket_RefuseTemporaryNumbersAndOtherMastersNumbers()
        {
            // Neither SaveTicket nor AddTicket stores a number carrying the temporary prefix.
            TicketRepository.SaveTicket(NewTicket(Session.TemporaryTicketNumberPrefix + "1"));
            TicketRepository.AddTicket(NewTicket(Session.TemporaryTicketNumberPrefix + "2"));
            Assert.Empty(SQLiteDb.Conn.Table<Ticket>().ToList());

            // 1001 is stored as a master with 1002 under it, so a ticket numbered 1001 that claims
            // master 999 is turned away by both calls, leaving neither its PONumber nor its log
            // behind.
            TicketRepository.SaveTickets(new[] { NewTicket("1001"), Modified("1002", "1001") });
            var sub = Modified("1001", "999");
            sub.PONumber = "X";
            sub.AppendLog(LogType.Info, "Sub of 999");
            TicketRepository.SaveTicket(sub);
            TicketRepository.AddTicket(sub);
            Assert.Null(TicketRepository.LoadTicketDetail("1001").PONumber);
            Assert.Empty(TicketRepository.LoadTicketDetail("1001").Logs);

            // A plain ticket with the same number is accepted by AddTicket and overwrites the
            // stored fields; the SyncInfo count stays at one row per stored ticket (1001 and
            // 1002).
            var again = NewTicket("1001");
            again.PONumber = "Y";
            TicketRepository.AddTicket(again);
            var stored = TicketRepository.LoadTicketDetail("1001");
            Assert.Equal("Y", stored.PONumber);
            Assert.Equal("TRK1", stored.TruckNumber);
            Assert.Equal(2, SQLiteDb.Conn.Table<SyncInfo>().Count());
        }

        [Fact]
        public void LoadTicketDetail_BringsSubTicketsPhotosLogsAndCustomer()
        {
            // The customer record is what fills the name, class and address (taken from City) when
            // the ticket is loaded.
            CustomerRepository.SaveCustomer(new Customer() { CustomerNumber = 500, Name = "Acme", Class = "TRADE", City = "Ryde" });
            var master = NewTicket("1001");
            master.CustomerNumber = 500;
            master.Photos.Add(new Photo() { TicketNumber = "1001", Sync = new SyncInfo() });
            master.AppendLog(LogType.Info, "Created");
            TicketRepository.SaveTicket(master);
            TicketRepository.SaveTicket(Modified("1002", "1001"));

            var loaded = TicketRepository.LoadTicketDetail("1001");
            Assert.Equal("1002", loaded.SubTickets.Single().TicketNumber);
            Assert.Single(loaded.Photos);
            Assert.Equal("Created", loaded.Logs.Single().Message);
            Assert.Equal("Acme", loaded.CustomerName);
            Assert.Equal("TRADE", loaded.CustomerClass);
            Assert.Equal("Ryde", loaded.CustomerAddress);
            // A second load still finds one sub-ticket, so loading does not pile up children; an
            // unknown number yields null.
            Assert.Single(TicketRepository.LoadTicketDetail("1001").SubTickets);
            Assert.Null(TicketRepository.LoadTicketDetail("404"));

            // With site-branch filtering on, the customer lookup is expected to find nothing, so
            // the name stays null.
            Program.Settings.FilterCustomersBySiteBranch = true;
            Assert.Null(TicketRepository.LoadTicketDetail("1001").CustomerName);
        }

        [Fact]
        public void GetTickets_FiltersByStatusTruckOrPlateAndSite()
        {
            // Ticket 1 is the plain match; 7 matches but is stale; 2 matches only by plate; 3 is
            // void; 4 is at another site; 5 is void but has a sync error; 6 is a sub-ticket.
            var open = NewTicket("1", "ABC12");
            var old = NewTicket("7", "ABC12");
            old.UpdateTimeStamp = new DateTime(2026, 1, 1);
            var plate = NewTicket("2", "XYZ");
            plate.TruckPlateNumber = "abc123";
            var voided = NewTicket("3", "ABC12");
            voided.Status = TicketStatus.Void;
            var otherSite = NewTicket("4", "ABC12");
            otherSite.SiteNumber = "2002";
            var errored = NewTicket("5", "ABC12");
            errored.Status = TicketStatus.Void;
            errored.Sync.Status = SyncStatus.ErrorOccured;
            TicketRepository.SaveTickets(new[] { open, plate, voided, otherSite, errored, Modified("6", "1"), old });

            Func<string, bool, IEnumerable<string>> find = (truck, exact) => TicketRepository.GetTickets(new TicketSearchFilter() {
                TruckNumber = truck, ExactMatch = exact, IncludingStatus = new List<TicketStatus>() { TicketStatus.Empty } }).Select(x => x.TicketNumber).OrderBy(x => x);
            // An exact search ignores case but checks the truck only; 5 is returned despite being
            // void because of its sync error, while 3, 4 and 6 are never returned.
            Assert.Equal(new[] { "1", "5", "7" }, find("abc12", true));
            // A partial search also matches inside the plate, so "BC1" finds 2 through abc123.
            Assert.Equal(new[] { "1", "2", "5", "7" }, find("BC1", false));
            Assert.Equal(new[] { "1", "2", "5", "7" }, find(null, false));
            // The update-time cutoff drops 7 and allowing Void brings in 3; 4 and 6 are still left
            // out by site and by being a sub-ticket.
            Assert.Equal(new[] { "1", "2", "3", "5" }, TicketRepository.GetTickets(new TicketSearchFilter() {
                LastUpdatedTime = new DateTime(2026, 2, 1), IncludingStatus = new List<TicketStatus>() { TicketStatus.Void, TicketStatus.Empty } }).Select(x => x.TicketNumber).OrderBy(x => x));
        }

        [Fact]
        public void TrailerWeights_AreSavedIntoTheTruckTicketAndLoadedBackAsAChain()
        {
            // The truck weighs 20000 kg in; trailer 1 is 5.5 t gross and 2 t tare, and trailer 2
            // is 3000 kg gross and 1000 kg tare.
            var ticket = NewTicket("1001");
            ticket.BillingUnit = "T";
            ticket.WeightInKg = 20000;
            ticket.CreateTrailerTicket(5.5f, 2f, WeightUnit.Tonne).CreateTrailerTicket(3000f, 1000f, WeightUnit.Kg);
            TicketRepository.SaveTicket(ticket);

            var loaded = TicketRepository.LoadTicketDetail("1001");
            // On the truck ticket, trailer weights read in tonnes (3000 kg becomes 3), whereas the
            // rebuilt chain reports kilograms, so the 2 t tare reads 2000.
            Assert.Equal(5.5f, loaded.WeightGrossTrailer1);
            Assert.Equal(3f, loaded.WeightGrossTrailer2);
            Assert.Equal(1f, loaded.WeightTareTrailer2);
            Assert.Equal(2000f, loaded.TrailerTicket.WeightTare.Amount);
            Assert.Equal(3f, loaded.TrailerTicket.TrailerTicket.WeightGross.ConvertTo(WeightUnit.Tonne).Amount);
            // Loading builds one link past the last trailer and leaves it disabled.
            Assert.False(loaded.TrailerTicket.TrailerTicket.TrailerTicket.Enabled);
            Assert.Equal(20000f, loaded.WeightGross.Amount);

            // Disabling the truck and trailer 1 zeroes their weights when saved, but trailer 2's
            // weight is kept.
            loaded.Enabled = false;
            loaded.TrailerTicket.Enabled = false;
            TicketRepository.SaveTicket(loaded);
            var disabled = TicketRepository.LoadTicketDetail("1001");
            Assert.Equal(0f, disabled.WeightGross.Amount);
            Assert.Equal(0f, disabled.WeightGrossTrailer1);
            Assert.Equal(3f, disabled.WeightGrossTrailer2);

            // A chain cut after its first trailer leaves no second trailer behind.
            disabled.CreateTrailerTicket(4f, 1f, WeightUnit.Tonne);
            TicketRepository.SaveTicket(disabled);
            var cut = TicketRepository.LoadTicketDetail("1001");
            Assert.Equal(new[] { 4f, 0f }, new[] { cut.WeightGrossTrailer1, cut.WeightGrossTrailer2 });
            Assert.False(cut.TrailerTicket.TrailerTicket.Enabled);
        }

        [Fact]
        public void GetModifiedTickets_GivesMastersWithTheSubTicketsToUpload()
        {
            // Only 1 and its sub 11 should qualify: 2 is a newly created void, 3 is uploading, 4
            // is marked do-not-retry, 12 is not modified, 13 is uploading and 21's master is
            // absent.
            var newVoid = Modified("2");
            newVoid.Status = TicketStatus.Void;
            newVoid.Sync.IsNewlyCreated = true;
            var uploading = Modified("3");
            uploading.Sync.InProgress = true;
            var doNotRetry = Modified("4");
            doNotRetry.Sync.Status = SyncStatus.ErrorOccured;
            doNotRetry.Sync.DoNotRetry = true;
            var erroredSub = Modified("13", "1");
            erroredSub.Sync.Status = SyncStatus.ErrorOccured;
            erroredSub.Sync.InProgress = true;
            TicketRepository.SaveTickets(new[] { Modified("1"), newVoid, uploading, doNotRetry, Modified("11", "1"), NewTicket("12"), erroredSub, Modified("21", "99") });
            TicketRepository.SaveTicket(new Ticket() { TicketNumber = "12", MasterTicketNumber = "1" });

            var modified = TicketRepository.GetModifiedTickets();
            Assert.Equal("1", modified.Single().TicketNumber);
            Assert.Equal(new[] { "11" }, modified.Single().SubTickets.Select(x => x.TicketNumber));

            // Clearing the in-progress flags makes 3 and sub 13 eligible, and 13 still qualifies
            // while it holds an error.
            TicketRepository.ResetUploadingTickets();
            Assert.Equal(new[] { "1", "3" }, TicketRepository.GetModifiedTickets().Select(x => x.TicketNumber).OrderBy(x => x));
            Assert.Equal(new[] { "11", "13" }, TicketRepository.GetModifiedTickets().Single(x => x.TicketNumber == "1").SubTickets.Select(x => x.TicketNumber));
        }

        [Fact]
        public void SaveUploadedTicket_KeepsTheSyncStateOfANewerLocalEdit()
        {
            // The local edit of ticket 1 is stamped an hour later than the uploaded copy, so its
            // sync state must stay LocalModified.
            var edited = Modified("1");
            edited.Sync.LocalModifiedTimeUTC = new DateTime(2026, 5, 10, 12, 0, 0);
            TicketRepository.SaveTickets(new[] { edited, Modified("2") });

            var uploaded = new[] { "1", "2" }.Select(n => {
                var t = TicketRepository.LoadTicketDetail(n);
                t.Sync.Status = SyncStatus.Synced;
                t.Sync.LocalModifiedTimeUTC = new DateTime(2026, 5, 10, 11, 0, 0);
                t.CompletedStatusConfirmedTimeUTC = new DateTime(2026, 5, 10);
                return t;
            }).ToList();
            uploaded.Add(Modified("3"));
            uploaded[2].Sync.Status = SyncStatus.Synced;
            // Ticket 3 was never stored locally, yet it loads afterwards as Synced.
            TicketRepository.SaveUploadedTicket(uploaded);

            Assert.Equal(SyncStatus.LocalModified, TicketRepository.LoadTicketDetail("1").Sync.Status);
            Assert.Equal(SyncStatus.Synced, TicketRepository.LoadTicketDetail("2").Sync.Status);
            // Reading the raw row shows the Ticket table's own SyncStatus column is updated as
            // well as the sync record.
            Assert.Equal(SyncStatus.Synced, SQLiteDb.Conn.Find<Ticket>("2").SyncStatus);
            // Even with the newer local edit, the completion-confirmed time is still copied from
            // the upload.
            Assert.Equal(new DateTime(2026, 5, 10), TicketRepository.LoadTicketDetail("1").CompletedStatusConfirmedTimeUTC);
            Assert.Equal(SyncStatus.Synced, TicketRepository.LoadTicketDetail("3").SyncStatus);
        }

        [Fact]
        public void SaveTicketsWithoutChecking_ReplacesWhateverHasTheNumber()
        {
            TicketRepository.SaveTicket(NewTicket("1"));
            var sub = Modified("1", "9");
            // Unlike SaveTicket, this replaces stored master 1 with a sub of 9, but the
            // temporary-numbered ticket is still not stored.
            TicketRepository.SaveTicketsWithoutChecking(new[] { sub, NewTicket(Session.TemporaryTicketNumberPrefix + "1") });
            Assert.Equal("9", TicketRepository.LoadTicketDetail("1").MasterTicketNumber);
            Assert.Single(SQLiteDb.Conn.Table<Ticket>().ToList());
        }

        [Fact]
        public void SaveAndMergeDownloadedTickets_MergesEachKindAndSumsMasterTotals()
        {
            // Ticket 1 has a critical error, 2 holds an unsent local edit and 3 is synced with
            // local customer and plate details; only the downloaded 1 carries SubLocationId 5.
            var errored = Modified("1");
            errored.Sync.Status = SyncStatus.ErrorOccured;
            errored.Sync.LastErrorIsCritical = true;
            var local = Modified("2");
            local.PONumber = "LOCAL";
            var synced = NewTicket("3");
            synced.CustomerNumber = 500;
            synced.CustomerName = "Acme";
            synced.TruckPlateNumber = "PLATE";
            TicketRepository.SaveTickets(new[] { errored, local, synced });

            Func<string, Ticket> download = n => { var t = NewTicket(n); t.IdFromServer = "S" + n; t.SubLocationId = n == "1" ? "5" : null; return t; };
            var fromServer = new[] { "1", "2", "3", "4" }.Select(download).ToList();
            fromServer[2].CustomerNumber = 500;
            var sub1 = download("41");
            sub1.MasterTicketNumber = "4";
            sub1.TotalChargeExcTax = 10.00005m;
            sub1.Tax = 1m;
            var sub2 = download("42");
            sub2.MasterTicketNumber = "4";
            sub2.TotalChargeExcTax = 2.5m;
            sub2.Tax = 0.25m;
            var localsSub = download("21");
            localsSub.MasterTicketNumber = "2";
            localsSub.TotalChargeExcTax = 5m;
            fromServer.AddRange(new[] { sub1, sub2, localsSub });

            var result = TicketRepository.SaveAndMergeDownloadedTickets(fromServer);

            // The result lists every downloaded number, masters and subs alike.
            Assert.Equal(new[] { "1", "2", "21", "3", "4", "41", "42" }, result.Select(x => x.TicketNumber).OrderBy(x => x));
            var fixedTicket = TicketRepository.LoadTicketDetail("1");
            Assert.Equal("S1", fixedTicket.IdFromServer);
            // The errored ticket takes the server id, is set back to LocalModified and gets one
            // log entry that names that id.
            Assert.Equal(SyncStatus.LocalModified, fixedTicket.SyncStatus);
            Assert.Contains("S1", fixedTicket.Logs.Single().Message);
            var localMaster = TicketRepository.LoadTicketDetail("2");
            // The local edit wins over the download for ticket 2, yet its sub-ticket total (5) is
            // still computed from the downloaded sub 21.
            Assert.Equal(new object[] { "LOCAL", SyncStatus.LocalModified, 5m }, new object[] { localMaster.PONumber, localMaster.SyncStatus, localMaster.SubTicketsTotalChargeExcTax });
            var merged = TicketRepository.LoadTicketDetail("3");
            // Ticket 3 takes the server id but keeps its customer name and plate, and its
            // SubLocationId reads 1001 although the download has none.
            Assert.Equal(new object[] { "S3", "Acme", "PLATE", "1001" }, new object[] { merged.IdFromServer, merged.CustomerName, merged.TruckPlateNumber, merged.SubLocationId });
            var master = TicketRepository.LoadTicketDetail("4");
            // 10.00005 + 2.5 = 12.50005, stored as 12.5001, so the sum is rounded to four places
            // with midpoints going away from zero; tax is 1 + 0.25.
            Assert.Equal(12.5001m, master.SubTicketsTotalChargeExcTax);
            Assert.Equal(1.25m, master.SubTicketsTax);
            Assert.Equal(2, master.SubTickets.Count);
        }

        [Fact]
        public void OldErroredAndRecentTickets_AreFoundAndRemoved()
        {
            var old = NewTicket("1");
            old.UpdateTimeStamp = new DateTime(2026, 1, 1);
            var recent = NewTicket("2");
            recent.UpdateTimeStamp = new DateTime(2026, 5, 1);
            var errored = NewTicket("3");
            errored.Sync.Status = SyncStatus.ErrorOccured;
            TicketRepository.SaveTickets(new[] { old, recent, errored });

            // The most recent time is the latest UpdateTimeStamp among the stored tickets.
            Assert.Equal(new DateTime(2026, 5, 1), TicketRepository.GetMostRecentUpdatedTime());
            Assert.Equal("3", TicketRepository.GetTicketsWithError().Single().TicketNumber);

            // Ticket 1 falls before the cutoff and is removed together with its sync row, leaving
            // two SyncInfo rows.
            TicketRepository.RemoveOldTickets(new DateTime(2026, 3, 1));
            Assert.False(TicketRepository.TicketExists("1"));
            Assert.True(TicketRepository.TicketExists("2"));
            Assert.Equal(2, SQLiteDb.Conn.Table<SyncInfo>().Count());
        }
    }
}

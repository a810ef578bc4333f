/*
 * Checks CustomerRepository and PhotoRepository on a fresh cache. The tests cover which customers
 * get stored, and how photos keep their SyncInfo, are soft-deleted and are chosen for upload.
 */
using System.Collections.Generic;
using System.Linq;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using Xunit;

namespace WeighbridgeModule.Tests
{
    public class CustomerAndPhotoRepositoryTests : CacheTestBase
    {
        [Fact]
        public void SaveCustomers_StoresCustomersButNeverTheCodNumbers()
        {
            CustomerRepository.SaveCustomer(new Customer() { CustomerNumber = 1, Name = "Walk-in" });
            CustomerRepository.SaveCustomer(new Customer() { CustomerNumber = 500, Name = "Acme" });
            CustomerRepository.SaveCustomers(new List<Customer>() {
                new Customer() { CustomerNumber = 0 }, null, new Customer() { CustomerNumber = 501 }, new Customer() { CustomerNumber = 500, Name = "Acme Pty" } });

            // Numbers 1 and 0 are never stored and the null entry is skipped. Customer 500 is
            // overwritten by the later list, so two rows remain: 500 and 501.
            Assert.Equal(2, CustomerRepository.GetCustomersCount());
            Assert.Equal("Acme Pty", SQLiteDb.Conn.Find<Customer>(500m).Name);
            Assert.Null(SQLiteDb.Conn.Find<Customer>(1m));
        }

        /// <summary>
        /// The photo gets its own SyncInfo, LocalModified unless another status is given.
        /// </summary>
        static Photo NewPhoto(string ticket, SyncStatus status = SyncStatus.LocalModified)
        {
            return new Photo() { TicketNumber = ticket, Sync = new SyncInfo() { Status = status } };
        }

        [Fact]
        public void Photos_AreSavedWithTheirSyncInfoFoundAndSoftDeleted()
        {
            var photo = NewPhoto("T1");
            PhotoRepository.Save(photo);
            PhotoRepository.Save(NewPhoto("T2"));

            // Save fills the photo's Id and its SyncInfo's Id. The reloaded photo must carry the
            // same SyncInfo, and its SyncStatus reads through to it.
            var loaded = PhotoRepository.GetById(photo.Id.Value);
            Assert.Equal("T1", loaded.TicketNumber);
            Assert.Equal(photo.Sync.Id, loaded.Sync.Id);
            Assert.Equal(SyncStatus.LocalModified, loaded.SyncStatus);

            // Deleting keeps the row and sets Deleted. GetById still returns it, GetByTicketNumber
            // leaves it out, and other tickets' photos are untouched.
            PhotoRepository.DeletePhoto(loaded);
            Assert.Empty(PhotoRepository.GetByTicketNumber("T1"));
            Assert.True(PhotoRepository.GetById(photo.Id.Value).Deleted);
            Assert.Single(PhotoRepository.GetByTicketNumber("T2"));
        }

        [Fact]
        public void GetNewPhotos_SkipsSyncedCriticalAndUploadingPhotos()
        {
            var critical = NewPhoto("T1");
            critical.Sync.LastErrorIsCritical = true;
            var uploading = NewPhoto("T1");
            uploading.Sync.InProgress = true;
            var ready = NewPhoto("T1");
            foreach (var photo in new[] { critical, uploading, ready, NewPhoto("T1", SyncStatus.Synced) })
                PhotoRepository.Save(photo);

            // Only the LocalModified photo with no critical error and no upload in progress
            // qualifies. The Synced photo is left out as well.
            Assert.Equal(new[] { ready.Id }, PhotoRepository.GetNewPhotos().Select(x => x.Id));
        }
    }
}

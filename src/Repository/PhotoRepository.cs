/*
 * Loads and saves photo rows together with their SyncInfo rows in SQLite. Reads pass through
 * LoadSyncInfo, which attaches the sync record and copies its status into the photo's SyncStatus
 * column so SQL can filter on it. Save writes the sync record first so that its Id can be linked.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

using WeighbridgeModule.Model;

namespace WeighbridgeModule.Repository
{
    internal class PhotoRepository
    {
        public static Photo GetById(int id)
        {
            var p = SQLiteDb.Conn.Find<Photo>(id);
            LoadSyncInfo(p);
            return p;
        }

        public static List<Photo> GetByTicketNumber(string ticketNum)
        {
            var list = SQLiteDb.Conn.Table<Photo>().Where(item => item.TicketNumber == ticketNum && !item.Deleted).ToList();
            foreach (var p in list)
                LoadSyncInfo(p);

            return list;
        }

        /// <summary>
        /// A photo with no matching SyncInfo gets a fresh empty one, so callers can read Sync
        /// without a null check.
        /// </summary>
        private static void LoadSyncInfo(Photo photo)
        {
            if (photo == null)
                return;
            var query = SQLiteDb.Conn.Table<SyncInfo>().Where(item => photo.SyncInfoId == item.Id);
            photo.Sync = query.FirstOrDefault();
            if (photo.Sync == null)
                photo.Sync = new SyncInfo();

            photo.SyncStatus = photo.Sync.Status;
        }

        public static void Save(Photo item)
        {
            SQLiteDb.Conn.InsertOrReplace(item.Sync);
            // Id.Value is read, so Sync must have an Id once it has been written.
            item.SyncInfoId = item.Sync.Id.Value;

            item.SyncStatus = item.Sync.Status;
            SQLiteDb.Conn.InsertOrReplace(item);
        }

        public static List<Photo> GetNewPhotos()
        {
            var query = SQLiteDb.Conn.Table<Photo>().Where(item => item.SyncStatus == SyncStatus.LocalModified && !item.Deleted);
            var unSynced = new List<Photo>();
            foreach (var photo in query)
            {
                LoadSyncInfo(photo);

                // Status and deletion are filtered in SQL. Photos whose last error is critical or
                // whose sync is in progress are then dropped in memory.
                if(photo.Sync.LastErrorIsCritical == false && photo.Sync.InProgress == false)
                    unSynced.Add(photo);
            }
            return unSynced;
        }

        public static void DeletePhoto(Photo photo)
        {
            if (photo == null) return;
            // Soft delete: the row is kept but hidden from the queries above. A photo without an
            // Id is changed only in memory.
            photo.Deleted = true;
            if(photo.Id.HasValue)
                SQLiteDb.Conn.Update(photo);
        }
    }
}

/*
 * A photo row for a ticket. Its upload state is the SyncInfo row named by SyncInfoId, which is
 * held in Sync but not stored.
 */
using SQLite;

namespace WeighbridgeModule.Model
{
    public class Photo
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public string TicketNumber { get; set; }

        public bool Deleted { get; set; }

        public int SyncInfoId { get; set; }

        public SyncStatus SyncStatus { get; set; }

        [Ignore]
        public SyncInfo Sync { get; set; }
    }
}

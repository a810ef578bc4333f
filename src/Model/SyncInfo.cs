using System;
using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// The upload state of a ticket or photo.
    /// </summary>
    public class SyncInfo
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public SyncStatus Status { get; set; }

        public bool LastErrorIsCritical { get; set; }

        public bool InProgress { get; set; }

        public bool DoNotRetry { get; set; }

        public bool IsNewlyCreated { get; set; }

        public DateTime DownloadTimeUTC { get; set; }

        public DateTime LocalModifiedTimeUTC { get; set; }

        public void EndSync()
        {
            InProgress = false;
        }

        /// <summary>
        /// Clears the error, so that the item is uploaded again.
        /// </summary>
        public void ResetLastError()
        {
            LastErrorIsCritical = false;
            if (Status == SyncStatus.ErrorOccured)
                Status = SyncStatus.LocalModified;
        }

        /// <summary>
        /// Folds the stored record in: its row is kept, pending work stays pending, and the later
        /// times win.
        /// </summary>
        public void Merge(SyncInfo other)
        {
            if (other == null)
                return;
            Id = other.Id ?? Id;
            if (Status == SyncStatus.Synced)
                Status = other.Status;
            IsNewlyCreated = IsNewlyCreated && other.IsNewlyCreated;
            if (other.DownloadTimeUTC > DownloadTimeUTC)
                DownloadTimeUTC = other.DownloadTimeUTC;
            if (other.LocalModifiedTimeUTC > LocalModifiedTimeUTC)
                LocalModifiedTimeUTC = other.LocalModifiedTimeUTC;
        }

        public override string ToString()
        {
            return string.Format("#{0} {1}{2}{3}", Id, Status, InProgress ? ", uploading" : "", LastErrorIsCritical ? ", critical error" : "");
        }
    }
}

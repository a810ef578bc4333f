using System;
using System.IO;
using WeighbridgeModule.Model;
using Xunit;

// Every test points the program at its own cache, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeighbridgeModule.Tests
{
    /// <summary>
    /// Gives each test a fresh cache in a temporary app-data folder, for site 1001.
    /// </summary>
    public abstract class CacheTestBase : IDisposable
    {
        protected CacheTestBase()
        {
            Program.AppDataPath = Path.Combine(Path.GetTempPath(), "WeighbridgeTests", Guid.NewGuid().ToString("N"));
            Program.Settings = new Settings();
            Program.InstallationSettings = new InstallationSettings() { SiteNumber = "1001" };
            SQLiteDb.Open();
        }

        public virtual void Dispose()
        {
            SQLiteDb.Conn.Close();
            Directory.Delete(Program.AppDataPath, true);
        }

        protected static Ticket NewTicket(string number, string truck = "TRK1")
        {
            return new Ticket() { TicketNumber = number, TruckNumber = truck, SiteNumber = "1001", GenerationTime = new DateTime(2026, 5, 10) };
        }
    }
}

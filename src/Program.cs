/*
 * The program's entry point takes one truck number, opens the local cache and the back-office
 * session, then runs the ticket editor on that truck's open ticket or on a new one until the form
 * closes. OpenTicket looks for the truck's most recent Empty or InProgress ticket in the cache. If
 * there is none, it draws a new ticket number, resetting the counter once when no number can be
 * drawn. Settings and InstallationSettings are read once from XML files in the program's folder,
 * and a missing file gives an object with default values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using GenLib.Utils;
using RMSLib.AppData;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;
using WeighbridgeModule.ViewModel;

namespace WeighbridgeModule
{
    internal static class Program
    {
        static readonly string LogSource = "Program";

        /// <summary>
        /// WeighbridgeModule.exe TRUCKNUMBER: edits the truck's open ticket, or a new one.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Exit code 2 means a missing, extra or blank argument. In that case the program
            // returns before any UI or database work.
            if (args.Length != 1 || string.IsNullOrWhiteSpace(args[0]))
            {
                Console.Error.WriteLine("Usage: WeighbridgeModule.exe TRUCKNUMBER");
                return 2;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The cache is opened before OpenTicket queries TicketRepository.
            SQLiteDb.Open();
            var session = new Session(new BackOfficeService());
            var viewModel = new TicketViewModel(session, OpenTicket(args[0].Trim()));
            Application.Run(new TicketEditorForm(viewModel));
            // Reached only after the editor form closes.
            return 0;
        }

        /// <summary>
        /// The truck's latest open ticket from the cache, or a new ticket for the truck.
        /// </summary>
        internal static Ticket OpenTicket(string truckNumber)
        {
            var filter = new TicketSearchFilter()
            {
                TruckNumber = truckNumber,
                ExactMatch = true,
                IncludingStatus = new List<TicketStatus>() { TicketStatus.Empty, TicketStatus.InProgress }
            };
            // The status check is applied again to the returned list, so only Empty or InProgress
            // tickets are opened. Among them, the latest GenerationTime wins, and tickets without
            // one sort last.
            var open = TicketRepository.GetTickets(filter).Where(x => filter.IncludingStatus.Contains(x.Status))
                .OrderByDescending(x => x.GenerationTime).FirstOrDefault();
            if (open != null)
            {
                Logger.Info(LogSource, string.Format("Opening ticket {0} of truck {1}", open.TicketNumber, truckNumber));
                // The list entry is used only for its number. The full ticket is loaded
                // separately.
                return TicketRepository.LoadTicketDetail(open.TicketNumber);
            }

            // A new installation has no ticket number file yet.
            var number = SessionRepository.GenerateNextTicketNumber();
            if (number == null)
            {
                // The counter is reset to 1 and one more number is drawn. A second null is not
                // checked.
                SessionRepository.ResetTicketNumber(1);
                number = SessionRepository.GenerateNextTicketNumber();
            }
            Logger.Info(LogSource, string.Format("New ticket {0} for truck {1}", number, truckNumber));
            // The new ticket is not saved here. IsNewlyCreated stays true through SyncInfo.Merge
            // only if the other record is new too. The site and sub-location are both the
            // installation's site number, which is null when InstallationSettings.xml is missing.
            return new Ticket()
            {
                TicketNumber = number.ToString(),
                Status = TicketStatus.Empty,
                GenerationTime = DateTime.Now,
                TruckNumber = truckNumber,
                SiteNumber = InstallationSettings.SiteNumber,
                SubLocationId = InstallationSettings.SiteNumber,
                Sync = new SyncInfo() { IsNewlyCreated = true }
            };
        }

        /// <summary>
        /// The folder of the cache and the ticket number file.
        /// </summary>
        public static string AppDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WeighbridgeModule");

        /// <summary>
        /// Both settings objects are loaded once, during Program's static initialisation, from
        /// files beside the executable rather than from AppDataPath.
        /// </summary>
        public static Settings Settings { get; set; } = LoadSettingsFile<Settings>("Settings.xml");

        public static InstallationSettings InstallationSettings { get; set; } = LoadSettingsFile<InstallationSettings>("InstallationSettings.xml");

        /// <summary>
        /// Reads a settings file beside the program; a missing file gives the defaults.
        /// </summary>
        static T LoadSettingsFile<T>(string fileName) where T : new()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            // A file that exists but does not match type T makes XmlSerializer throw, and the
            // exception is not caught here.
            if (!File.Exists(path))
                return new T();
            using (var stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}

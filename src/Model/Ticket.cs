/*
 * Ticket is one cached ticket row. Its stored columns are the writable properties without
 * [Ignore]. The ignored properties carry the related sync state, sub-tickets, photos, logs and the
 * last trailer created in memory. Weights are kept as kilogram floats: WeightGross and WeightTare
 * are derived from the two weighings, and CreateTrailerTicket converts trailer weights from any
 * unit into kilograms. Merge fills this ticket's blank columns from another copy by reflection, so
 * any new stored property takes part in merging automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A weighbridge ticket. A truck ticket heads a chain of up to four trailer tickets, whose
    /// weights are stored in the truck ticket's Trailer1-4 columns.
    /// </summary>
    public class Ticket
    {
        [PrimaryKey]
        public string TicketNumber { get; set; }

        /// <summary>
        /// Null, empty or "0" means the ticket is not a sub-ticket; see IsSubTicket.
        /// </summary>
        public string MasterTicketNumber { get; set; }

        public TicketStatus Status { get; set; }

        public SyncStatus SyncStatus { get; set; }

        public int SyncInfoId { get; set; }

        public DateTime? UpdateTimeStamp { get; set; }

        public DateTime UpdateTimeForDisplayUtc { get; set; }

        public DateTime? CompletedStatusConfirmedTimeUTC { get; set; }

        /// <summary>
        /// Merge keeps the higher of the two versions.
        /// </summary>
        public int RowVersion { get; set; }

        public string IdFromServer { get; set; }

        public string RouteSumId { get; set; }

        public string BookingNum { get; set; }

        public DateTime? GenerationTime { get; set; }

        public decimal CustomerNumber { get; set; }

        public string CustomerName { get; set; }

        public string CustomerAddress { get; set; }

        public string CustomerClass { get; set; }

        public string TruckNumber { get; set; }

        public string TruckPlateNumber { get; set; }

        public string SiteNumber { get; set; }

        public string SubLocationId { get; set; }

        public string WasteType { get; set; }

        public string BillingUnit { get; set; }

        public string ContainerType { get; set; }

        public TicketServiceFunction ServiceFunction { get; set; }

        public decimal HaulerNumber { get; set; }

        public string PONumber { get; set; }

        public string AltRef1 { get; set; }

        public string SuburbName { get; set; }

        public string SuburbState { get; set; }

        public string SuburbPostCode { get; set; }

        /// <summary>
        /// Lines of "question: answer" separated by '\n'. Question.ConcateQuestionsAnswers writes
        /// them and Question.GetQuestions reads them.
        /// </summary>
        public string WasteTypeQuestionsAnswers { get; set; }

        public decimal TotalChargeExcTax { get; set; }

        public decimal Tax { get; set; }

        public decimal SubTicketsTotalChargeExcTax { get; set; }

        public decimal SubTicketsTax { get; set; }

        /// <summary>
        /// Trailers created with neither a gross nor a tare weight start disabled. Because false is
        /// the default value, Merge replaces a false here with the other copy's value.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// First and second weighing, in kg.
        /// </summary>
        public float WeightInKg { get; set; }

        public float WeightOutKg { get; set; }

        /// <summary>
        /// Gross and tare weights of trailers 1 to 4, in kg.
        /// </summary>
        public float WeightGrossTrailer1 { get; set; }
        public float WeightTareTrailer1 { get; set; }
        public float WeightGrossTrailer2 { get; set; }
        public float WeightTareTrailer2 { get; set; }
        public float WeightGrossTrailer3 { get; set; }
        public float WeightTareTrailer3 { get; set; }
        public float WeightGrossTrailer4 { get; set; }
        public float WeightTareTrailer4 { get; set; }

        /// <summary>
        /// Zero for the truck ticket. Each CreateTrailerTicket call gives the new trailer one more
        /// than its parent.
        /// </summary>
        public int TrailerIndex { get; set; }

        [Ignore]
        public SyncInfo Sync { get; set; } = new SyncInfo();

        [Ignore]
        public List<Ticket> SubTickets { get; set; } = new List<Ticket>();

        [Ignore]
        public List<Photo> Photos { get; set; } = new List<Photo>();

        [Ignore]
        public List<LogItem> Logs { get; set; } = new List<LogItem>();

        /// <summary>
        /// Set only by CreateTrailerTicket, and each call replaces it. A chain is built by calling
        /// CreateTrailerTicket on the trailer just returned.
        /// </summary>
        [Ignore]
        public Ticket TrailerTicket { get; private set; }

        /// <summary>
        /// The heavier of the two weighings.
        /// </summary>
        [Ignore]
        public Weight WeightGross { get { return new Weight(Math.Max(WeightInKg, WeightOutKg), WeightUnit.Kg); } }

        /// <summary>
        /// The lighter weighing, so in 800 kg and out 300 kg give gross 800 and tare 300 whichever
        /// order they came in.
        /// </summary>
        [Ignore]
        public Weight WeightTare { get { return new Weight(Math.Min(WeightInKg, WeightOutKg), WeightUnit.Kg); } }

        [Ignore]
        public bool IsSubTicket { get { return !string.IsNullOrEmpty(MasterTicketNumber) && MasterTicketNumber != "0"; } }

        [Ignore]
        public bool LinkedToExistingBooking { get { return !string.IsNullOrEmpty(BookingNum); } }

        [Ignore]
        public bool HasCompleted { get { return Status == TicketStatus.Completed; } }

        public WeightUnit GetBillingUnitForWeight()
        {
            // "T" in any case means tonnes. Any other value, including null, means kilograms.
            return string.Equals(BillingUnit, "T", StringComparison.InvariantCultureIgnoreCase) ? WeightUnit.Tonne : WeightUnit.Kg;
        }

        public void DiscardWeightIn() { WeightInKg = 0; }

        public void DiscardWeightOut() { WeightOutKg = 0; }

        /// <summary>
        /// Hangs a trailer with the given weights behind this ticket and returns it. A trailer
        /// with no weight is disabled.
        /// </summary>
        public Ticket CreateTrailerTicket(float gross, float tare, WeightUnit unit)
        {
            // The trailer shares this ticket's number and billing unit. Gross goes to WeightInKg
            // and tare to WeightOutKg, each converted to kg, so a gross of 2.5 in tonnes is stored
            // as 2500.
            TrailerTicket = new Ticket()
            {
                TicketNumber = TicketNumber,
                TrailerIndex = TrailerIndex + 1,
                BillingUnit = BillingUnit,
                Enabled = gross != 0 || tare != 0,
                WeightInKg = new Weight(gross, unit).ConvertTo(WeightUnit.Kg).Amount,
                WeightOutKg = new Weight(tare, unit).ConvertTo(WeightUnit.Kg).Amount,
            };
            return TrailerTicket;
        }

        public void AppendLog(LogType type, string message)
        {
            // The ticket number is copied at call time and the time is taken in UTC.
            Logs.Add(new LogItem() { TicketNumber = TicketNumber, Type = type, Message = message, TimeUTC = DateTime.UtcNow });
        }

        /// <summary>
        /// Folds the stored copy in: every stored column that this ticket leaves blank (null, empty
        /// or zero) takes the other's value, and the higher RowVersion is kept.
        /// </summary>
        public void Merge(Ticket other)
        {
            // Only writable properties without [Ignore] are visited, so Sync, SubTickets, Photos,
            // Logs and TrailerTicket are never merged.
            foreach (var property in typeof(Ticket).GetProperties().Where(p => p.CanWrite && p.GetCustomAttribute<IgnoreAttribute>() == null))
            {
                var value = property.GetValue(this);
                var type = property.PropertyType;
                // Blank means null, "", or a value type's default, such as 0, false,
                // DateTime.MinValue or an enum's first member. For example, Status Empty here
                // takes InProgress from the other copy. A weight zeroed by DiscardWeightIn is
                // likewise refilled.
                if (value == null || "".Equals(value) || (type.IsValueType && value.Equals(Activator.CreateInstance(type))))
                    property.SetValue(this, property.GetValue(other));
            }
            // The loop has already copied RowVersion if it was 0 here. This line covers two
            // non-zero versions: 3 and 5 give 5.
            RowVersion = Math.Max(RowVersion, other.RowVersion);
        }

        public override string ToString()
        {
            // The customer number uses the same "0.0#####" format as
            // Customer.FormatCustomerNumber, so 12 shows as 12.0.
            return string.Format("#{0} (Master={1}, Status={2}, RowVersion={3}, Truck={4}, Customer={5:0.0#####})",
                TicketNumber, MasterTicketNumber, Status, RowVersion, TruckNumber, CustomerNumber);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GenLib.Utils;
using RMSLib.AppData;
using WeighbridgeModule.Helper;
using WeighbridgeModule.Model;
using WeighbridgeModule.Repository;

namespace WeighbridgeModule.ViewModel
{
    /// <summary>
    /// The ticket being edited, with the rules the editor's views follow.
    /// </summary>
    internal class TicketViewModel
    {
        static readonly string LogSource = "TicketViewModel";

        public enum PurchaseOrderNumberSource { Manual, Booking }

        public TicketViewModel(Session session, Ticket ticket)
        {
            Session = session;
            Ticket = ticket;
            Truck = string.IsNullOrEmpty(ticket.TruckNumber) ? null : SQLiteDb.Conn.Find<Truck>(ticket.TruckNumber);
            LinkedBooking = SessionRepository.GetBooking(ticket.BookingNum);
            PONumberRequired = LinkedBooking != null && LinkedBooking.PurchaseOrderRequired;
        }

        public event EventHandler ValidationResultUpdated;
        public event EventHandler<BillingInfo> PriceCalculated;
        public event EventHandler CustomerChanged;

        public Ticket Ticket { get; }

        public Session Session { get; }

        public Truck Truck { get; }

        public Booking LinkedBooking { get; private set; }

        public ValidationResult ValidationResultForSaving { get; private set; } = new ValidationResult();

        public ValidationResult ValidationResultForCompleting { get; private set; } = new ValidationResult();

        /// <summary>
        /// A completed or void ticket is read-only.
        /// </summary>
        public bool AllowModify { get { return !Ticket.HasCompleted && Ticket.Status != TicketStatus.Void; } }

        public bool CriticalFieldsReadOnly { get { return !AllowModify; } }

        public bool BookingEditEnabled { get { return AllowModify; } }

        public bool UnlinkBookingEnabled { get { return AllowModify && Ticket.LinkedToExistingBooking; } }

        /// <summary>
        /// A booking's customer can't be changed.
        /// </summary>
        public bool CustomerEditEnabled { get { return AllowModify && !Ticket.LinkedToExistingBooking; } }

        public bool ContainerTypeEnabled { get { return AllowModify; } }

        public bool WasteTypeEnabled { get { return AllowModify; } }

        public bool HaulerNumberEnabled { get { return AllowModify; } }

        public bool SourceDestinationMandatory { get { return Program.Settings.SourceDestinationMandatory; } }

        /// <summary>
        /// The week before the ticket's day, and that day.
        /// </summary>
        public DateTime BookingStartDate { get { return TicketDay.AddDays(-7); } }

        public DateTime BookingEndDate { get { return TicketDay.AddDays(1); } }

        DateTime TicketDay { get { return (Ticket.GenerationTime ?? DateTime.Now).Date; } }

        public string PONumber { get { return Ticket.PONumber; } set { Ticket.PONumber = value; } }

        public bool PONumberRequired { get; set; }

        public PurchaseOrderNumberSource PONumberSource { get; set; }

        /// <summary>
        /// A PO number that came with the booking can't be changed.
        /// </summary>
        public bool PONumberReadOnly
        {
            get { return !AllowModify || (PONumberSource == PurchaseOrderNumberSource.Booking && !string.IsNullOrEmpty(Ticket.PONumber)); }
        }

        /// <summary>
        /// The truck is linked to another customer than the ticket's.
        /// </summary>
        public bool LinkedCustomerMismatched
        {
            get { return Truck != null && Truck.CustomerNumber != 0 && Truck.CustomerNumber != Ticket.CustomerNumber; }
        }

        public bool IsDefaultContainerTypeSelected
        {
            get { return !string.IsNullOrEmpty(Ticket.ContainerType) && string.Equals(Ticket.ContainerType, Session.DefaultContainerTypeId, StringComparison.InvariantCultureIgnoreCase); }
        }

        public bool IsContainerTypeValid
        {
            get { return SessionRepository.GetContainerTypes().Any(x => x.IsValid && string.Equals(x.Code, Ticket.ContainerType, StringComparison.InvariantCultureIgnoreCase)); }
        }

        /// <summary>
        /// A cached waste type of the ticket's code, unit and service function; a booking's
        /// ticket needs the code only.
        /// </summary>
        bool IsWasteTypeValid
        {
            get
            {
                return SessionRepository.GetWasteTypes().Any(x => string.Equals(x.Code, Ticket.WasteType, StringComparison.InvariantCultureIgnoreCase)
                    && (Ticket.LinkedToExistingBooking || (x.ServiceFunction == Ticket.ServiceFunction
                        && string.Equals(x.Uom ?? "", Ticket.BillingUnit ?? "", StringComparison.InvariantCultureIgnoreCase))));
            }
        }

        public void SetBookingNum(string text)
        {
            Ticket.BookingNum = string.IsNullOrWhiteSpace(text) ? null : text.Trim();
            LinkedBooking = SessionRepository.GetBooking(Ticket.BookingNum);
        }

        /// <summary>
        /// Links the booking: the ticket takes its number, customer, container and waste type.
        /// Null unlinks.
        /// </summary>
        public void SetBooking(Booking booking)
        {
            LinkedBooking = booking;
            if (booking == null)
            {
                Ticket.BookingNum = null;
                PONumberSource = PurchaseOrderNumberSource.Manual;
                PONumberRequired = false;
                return;
            }
            Ticket.BookingNum = booking.Id.Replace("|", ".");
            Ticket.CustomerNumber = booking.CustomerNumber;
            if (!string.IsNullOrEmpty(booking.ContainerType))
                Ticket.ContainerType = booking.ContainerType;
            if (!string.IsNullOrEmpty(booking.WasteType))
                Ticket.WasteType = booking.WasteType;
        }

        /// <summary>
        /// The customer's own number wins over the label's text. A price, when given, brings its
        /// waste type, unit, container type and service function.
        /// </summary>
        public void SetCustomer(string customerNumberText, Customer customer, BillingInfo price)
        {
            decimal number;
            if (customer != null)
                Ticket.CustomerNumber = customer.CustomerNumber;
            else if (decimal.TryParse(customerNumberText, out number))
                Ticket.CustomerNumber = number;
            Ticket.CustomerName = customer?.Name;
            Ticket.CustomerClass = customer?.Class;
            Ticket.CustomerAddress = customer?.GetFormattedAddress();
            Session.Customers.LastFound = customer;

            if (price != null)
            {
                Ticket.WasteType = price.WasteType;
                Ticket.BillingUnit = price.BillingUnit;
                Ticket.ServiceFunction = price.ServiceFunction;
                if (!string.IsNullOrEmpty(price.ContainerType))
                    Ticket.ContainerType = price.ContainerType;
            }
            Logger.Info(LogSource, string.Format("Customer {0:0.0#####} set on ticket {1}", Ticket.CustomerNumber, Ticket.TicketNumber));
            CustomerChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetSuburb(Suburb suburb)
        {
            Ticket.SuburbName = suburb.Name;
            Ticket.SuburbState = suburb.State;
            Ticket.SuburbPostCode = suburb.PostCode;
        }

        public void UpdateContainerType(string code)
        {
            Ticket.ContainerType = code;
        }

        /// <summary>
        /// Null leaves the ticket as it is.
        /// </summary>
        public void UpdateWasteType(WasteType wasteType)
        {
            if (wasteType == null)
                return;
            Ticket.WasteType = wasteType.Code;
            Ticket.BillingUnit = wasteType.Uom;
            Ticket.ServiceFunction = wasteType.ServiceFunction;
        }

        /// <summary>
        /// Sets the session's default container type; empty clears it.
        /// </summary>
        public void SetDefaultContainerType(string code)
        {
            Session.DefaultContainerTypeId = code;
            Validate();
        }

        public IList<WasteInventory> GetMatchedWasteInventory()
        {
            return SessionRepository.GetWasteInventory(Ticket.WasteType, null);
        }

        /// <summary>
        /// The site's "Not specified" entry, then the loaded sub-locations that take the ticket's
        /// waste type.
        /// </summary>
        public IList<Vendor> GetMatchedSubLocations()
        {
            var result = new List<Vendor>() { new Vendor() { Classification = VendorClassification.TipSite, Id = Program.InstallationSettings.SiteNumber, Name = "Not specified", Active = true } };
            result.AddRange(Session.Vendors.Where(x => x.Classification == VendorClassification.SubLocation
                && (x.WasteTypes ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(Ticket.WasteType, StringComparer.InvariantCultureIgnoreCase)));
            return result;
        }

        public IList<Vendor> GetMatchedHaulers()
        {
            return Session.Vendors.Where(x => x.Classification == VendorClassification.Hauler).OrderBy(x => x.VendorNumber).ToList();
        }

        /// <summary>
        /// -1 clears the sub-location.
        /// </summary>
        public void UpdateSubLocation(int index)
        {
            var subLocations = GetMatchedSubLocations();
            Ticket.SubLocationId = index >= 0 && index < subLocations.Count ? subLocations[index].Id : null;
        }

        /// <summary>
        /// -1 clears the hauler; an index past the list (the view's "Invalid Hauler" entry) keeps
        /// the stored number.
        /// </summary>
        public void UpdateHaulerNumber(int index)
        {
            var haulers = GetMatchedHaulers();
            if (index < haulers.Count)
                Ticket.HaulerNumber = index < 0 ? 0 : haulers[index].VendorNumber;
        }

        /// <summary>
        /// Prices the ticket with the customer's price, else its class's, else the generic one,
        /// and charges its net weight in its unit, or in the price's when it has none (or one unit,
        /// for a unit that is not a weight). A completed or void ticket keeps its charge unless
        /// forced.
        /// </summary>
        public async Task RecalculateTotalChargeAsync(bool force)
        {
            if (!force && !AllowModify)
                return;
            var price = await Task.Run(() => BillingRepository.GetBillingInfo(Ticket, BillingInfoSource.Customer)
                ?? BillingRepository.GetBillingInfo(Ticket, BillingInfoSource.CustomerClass)
                ?? BillingRepository.GetBillingInfo(Ticket, BillingInfoSource.Generic));

            var billingUnit = string.IsNullOrEmpty(Ticket.BillingUnit) ? price?.BillingUnit : Ticket.BillingUnit;
            var unit = string.Equals(billingUnit, "T", StringComparison.InvariantCultureIgnoreCase) ? WeightUnit.Tonne : WeightUnit.Kg;
            decimal quantity = 1;
            if (new[] { "T", "KG" }.Contains((billingUnit ?? "").ToUpperInvariant()))
            {
                quantity = 0;
                for (var t = Ticket; t != null; t = t.TrailerTicket)
                    if (t.Enabled)
                        quantity += (decimal)(t.WeightGross.ConvertTo(unit).Amount - t.WeightTare.ConvertTo(unit).Amount);
            }
            Ticket.TotalChargeExcTax = price == null ? 0 : BillingInfo.RoundMoney(quantity * price.UnitPrice, 2);
            Ticket.Tax = price == null ? 0 : BillingInfo.RoundMoney(Ticket.TotalChargeExcTax * price.TaxRate, 2);
            Logger.Info(LogSource, string.Format("Ticket {0} charge {1:0.00} + tax {2:0.00} (price #{3})", Ticket.TicketNumber, Ticket.TotalChargeExcTax, Ticket.Tax, price?.Id));

            PriceCalculated?.Invoke(this, price);
            Validate();
        }

        /// <summary>
        /// Saving needs a known customer, a required PO number and a mandatory hauler; completing
        /// needs the credit limit kept, a valid container and waste type, a suburb and a
        /// sub-location that takes the waste type.
        /// </summary>
        public void Validate()
        {
            var saving = new ValidationResult();
            var completing = new ValidationResult();

            if (!Customer.IsCODCustomer(Ticket.CustomerNumber) && string.IsNullOrEmpty(Ticket.CustomerName))
                saving.Add("CustomerNumber", ValidationResultType.Error, "The customer is unknown.");
            if (PONumberRequired && string.IsNullOrWhiteSpace(Ticket.PONumber))
                saving.Add("PONumber", ValidationResultType.Error, "The PO number is required.");
            if (SourceDestinationMandatory && Ticket.HaulerNumber == 0)
                saving.Add("HaulerNumber", ValidationResultType.Error, "The hauler number is required.");

            // The credit info is fetched into the customer that the editor looked up or set last.
            var customer = Session.Customers.LastFound;
            if (customer != null && customer.CustomerNumber == Ticket.CustomerNumber && customer.CreditLimit > 0)
            {
                if (customer.Balance > customer.CreditLimit)
                    completing.Add("CreditLimit", ValidationResultType.Error,
                        string.Format("The customer's balance {0:0.00} has passed the credit limit {1:0.00}.", customer.Balance, customer.CreditLimit));
                else if (customer.Balance + Ticket.TotalChargeExcTax + Ticket.Tax > customer.CreditLimit)
                    completing.Add("CreditLimit", ValidationResultType.Warning,
                        string.Format("This ticket's charge takes the customer's balance {0:0.00} past the credit limit {1:0.00}.", customer.Balance, customer.CreditLimit));
            }
            if (!IsContainerTypeValid)
                completing.Add("ContainerType", ValidationResultType.Error, "The container type is not valid.");
            if (!IsWasteTypeValid)
                completing.Add("WasteType", ValidationResultType.Error, "The waste type is not valid.");
            if (string.IsNullOrWhiteSpace(Ticket.SuburbName))
                completing.Add("SuburbName", ValidationResultType.Error, "The suburb is not specified.");
            if (!GetMatchedSubLocations().Any(x => x.Id.IsSame(Ticket.SubLocationId)))
                completing.Add("SubLocationId", ValidationResultType.Error, "The sub-location does not take this waste type.");

            ValidationResultForSaving = saving;
            ValidationResultForCompleting = completing;
            ValidationResultUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}

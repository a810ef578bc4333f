/*
 * Enumerations stored in cache rows. The first member of each is the type's default value, which
 * Ticket.Merge treats as blank.
 */
namespace WeighbridgeModule.Model
{
    public enum SyncStatus { Synced, LocalModified, ErrorOccured }

    public enum TicketStatus { Empty, InProgress, Completed, Void }

    public enum BillingInfoSource { Generic, CustomerClass, Customer }

    public enum BillingInfoJobType { Generic, Account, Cod }

    public enum CustomerStatus { Normal, CreditHold }

    public enum LogType { Info, Warning, Error }

    public enum OperationGroupMode { None, Collection, Delivery }

    /// <summary>
    /// Unspecified is the default. Tickets, waste types and billing info share these values.
    /// </summary>
    public enum TicketServiceFunction { Unspecified, In, Out }

    public enum VendorClassification { Hauler, SubLocation, TipSite }

    public enum WeightUnit { Kg, Tonne }
}

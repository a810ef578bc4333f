using WeighbridgeModule.Model;

namespace WeighbridgeModule
{
    /// <summary>
    /// The joints between the views, the cache and the back-office server.
    /// </summary>
    internal class Session
    {
        /// <summary>
        /// A sub-ticket carries a number with this prefix until its master renumbers it.
        /// </summary>
        public const string TemporaryTicketNumberPrefix = "TMP-";

        public static bool IsTemporaryTicketNumber(Ticket ticket)
        {
            return ticket.TicketNumber != null && ticket.TicketNumber.StartsWith(TemporaryTicketNumberPrefix);
        }
    }
}

/*
 * A log entry row whose Id is auto-incremented on insert. Ticket.AppendLog fills it with the
 * ticket number and a UTC time.
 */
using System;
using SQLite;

namespace WeighbridgeModule.Model
{
    public class LogItem
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public string TicketNumber { get; set; }

        public LogType Type { get; set; }

        public string Message { get; set; }

        public DateTime TimeUTC { get; set; }
    }
}

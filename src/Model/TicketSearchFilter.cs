using System;
using System.Collections.Generic;

namespace WeighbridgeModule.Model
{
    public class TicketSearchFilter
    {
        /// <summary>
        /// Only tickets updated after this time are found.
        /// </summary>
        public DateTime LastUpdatedTime { get; set; }

        public List<TicketStatus> IncludingStatus { get; set; } = new List<TicketStatus>();

        /// <summary>
        /// Truck or plate number.
        /// </summary>
        public string TruckNumber { get; set; }

        public bool ExactMatch { get; set; }
    }
}

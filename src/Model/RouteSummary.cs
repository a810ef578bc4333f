/*
 * A route summary row keyed by Id: a truck's service code and operation group for a route date.
 */
using System;
using SQLite;

namespace WeighbridgeModule.Model
{
    public class RouteSummary
    {
        [PrimaryKey]
        public string Id { get; set; }

        public DateTime RouteDate { get; set; }

        public string TruckNumber { get; set; }

        public string ServiceCode { get; set; }

        public OperationGroupMode OperationGroup { get; set; }
    }
}

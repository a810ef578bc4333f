/*
 * A cached booking row keyed by Id, with the truck, ticket, container and waste type details and
 * copies of the customer and service address fields. The Id setter changes every '.' to '|' before
 * storing, so "12.3" is kept and read back as "12|3". Callers that compare a raw id against Id
 * must make the same replacement first.
 */
using System;
using SQLite;

namespace WeighbridgeModule.Model
{
    public class Booking
    {
        /// <summary>
        /// Holds the Id after the '.'-to-'|' replacement. A null value stays null.
        /// </summary>
        string _id;

        /// <summary>
        /// Stored with each '.' as '|'.
        /// </summary>
        [PrimaryKey]
        public string Id { get { return _id; } set { _id = value?.Replace(".", "|"); } }

        public DateTime TransDate { get; set; }

        /// <summary>
        /// 'V' and 'I' bookings are never listed.
        /// </summary>
        public string TransStatus { get; set; }

        public string TruckNumber { get; set; }

        public string TicketNum { get; set; }

        public string ContainerType { get; set; }

        public string WasteType { get; set; }

        public string RemovedBinIDs { get; set; }

        public string PurchaseOrderNum { get; set; }

        public bool PurchaseOrderRequired { get; set; }

        public decimal CustomerNumber { get; set; }

        public string CustomerName { get; set; }

        public string CustomerClass { get; set; }

        public string CustomerFormattedAddress { get; set; }

        public string CustomerAddressLine1 { get; set; }

        public string CustomerAddressLine2 { get; set; }

        public string CustomerCity { get; set; }

        public string CustomerState { get; set; }

        public string CustomerPostalCode { get; set; }

        public string ServCity { get; set; }

        public string ServState { get; set; }

        public string ServZipCode { get; set; }
    }
}

using System;
using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A cached price. Dates are "yyyy-MM-dd" text; an empty one leaves that end of the range
    /// open.
    /// </summary>
    public class BillingInfo
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public BillingInfoSource Source { get; set; }

        public BillingInfoJobType JobType { get; set; }

        public decimal CustomerNumber { get; set; }

        public string CustomerClass { get; set; }

        public string ContractNumber { get; set; }

        public string WasteType { get; set; }

        public string BillingUnit { get; set; }

        public string ContainerType { get; set; }

        public TicketServiceFunction ServiceFunction { get; set; }

        public string SiteNumber { get; set; }

        public decimal HaulerNumber { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public decimal QuantityDeliveredPercent { get; set; }

        /// <summary>
        /// Price of one billing unit, excluding tax.
        /// </summary>
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// For example 0.1 for 10%.
        /// </summary>
        public decimal TaxRate { get; set; }

        public bool IsWithinDateRange(DateTime date)
        {
            var day = date.ToString("yyyy-MM-dd");
            return (string.IsNullOrEmpty(StartDate) || string.CompareOrdinal(StartDate, day) <= 0)
                && (string.IsNullOrEmpty(EndDate) || string.CompareOrdinal(day, EndDate) <= 0);
        }

        public static decimal RoundMoney(decimal value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
    }
}

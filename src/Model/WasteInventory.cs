using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// The stock of one waste type at a sub-location, as of yesterday.
    /// </summary>
    public class WasteInventory
    {
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// The site number formatted with "N0".
        /// </summary>
        public string SiteId { get; set; }

        public string WasteTypeCode { get; set; }

        public string SubLocationVendorId { get; set; }

        public decimal Capacity { get; set; }

        public decimal Stock { get; set; }

        public decimal UsedPercentage { get; set; }

        public string Uom { get; set; }
    }
}

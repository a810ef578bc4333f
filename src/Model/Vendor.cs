using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A hauler, or a sub-location of the site (Id is its site-like number).
    /// </summary>
    public class Vendor
    {
        [PrimaryKey]
        public decimal VendorNumber { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public VendorClassification Classification { get; set; }

        public string EaPermitNumber { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// Comma-separated codes of the waste types it takes.
        /// </summary>
        public string WasteTypes { get; set; }
    }
}

using SQLite;

namespace WeighbridgeModule.Model
{
    public class Truck
    {
        [PrimaryKey]
        public string TruckNumber { get; set; }

        /// <summary>
        /// The customer the truck is linked to.
        /// </summary>
        public decimal CustomerNumber { get; set; }

        /// <summary>
        /// Comma-separated codes of the container types it may carry; empty for any.
        /// </summary>
        public string ContainerTypes { get; set; }
    }
}

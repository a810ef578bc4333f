using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A rate card's waste type: the same code may come again with another unit or service
    /// function.
    /// </summary>
    public class WasteType
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public string Code { get; set; }

        public TicketServiceFunction ServiceFunction { get; set; }

        public string Uom { get; set; }

        public string Description { get; set; }

        public string SpecialInstructions { get; set; }

        /// <summary>
        /// Questions the operator must answer for this waste type, one a line.
        /// </summary>
        public string Questions { get; set; }
    }
}

using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// The site's invoice setting, a single row.
    /// </summary>
    public class InvoiceSetting
    {
        [PrimaryKey]
        public int Id { get; set; }
    }
}

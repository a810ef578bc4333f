/*
 * A service type row, keyed by its Code.
 */
using SQLite;

namespace WeighbridgeModule.Model
{
    public class ServiceType
    {
        [PrimaryKey]
        public string Code { get; set; }
    }
}

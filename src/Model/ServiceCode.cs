/*
 * A service code row keyed by Id, with its operation group.
 */
using SQLite;

namespace WeighbridgeModule.Model
{
    public class ServiceCode
    {
        [PrimaryKey]
        public string Id { get; set; }

        public OperationGroupMode OperationGroup { get; set; }
    }
}

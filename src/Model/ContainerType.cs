/*
 * A container type row keyed by Code, with a description and a validity flag.
 */
using SQLite;

namespace WeighbridgeModule.Model
{
    public class ContainerType
    {
        [PrimaryKey]
        public string Code { get; set; }

        public string Description { get; set; }

        public bool IsValid { get; set; }
    }
}

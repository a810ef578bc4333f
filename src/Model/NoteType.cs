/*
 * A note type row, keyed by its Code.
 */
using SQLite;

namespace WeighbridgeModule.Model
{
    public class NoteType
    {
        [PrimaryKey]
        public string Code { get; set; }
    }
}

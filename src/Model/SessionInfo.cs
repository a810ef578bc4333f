using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A named session value, stored as text.
    /// </summary>
    public class SessionInfo
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}

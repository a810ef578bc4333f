using SQLite;

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A user logged in on this machine.
    /// </summary>
    public class User
    {
        [PrimaryKey]
        public string UserName { get; set; }
    }
}

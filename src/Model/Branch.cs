/*
 * A branch, identified only by its code.
 */
namespace WeighbridgeModule.Model
{
    public class Branch
    {
        public string Code { get; set; }
    }
}

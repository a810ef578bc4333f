/*
 * A terms code, identified only by its code.
 */
namespace WeighbridgeModule.Model
{
    public class TermsCode
    {
        public string Code { get; set; }
    }
}

namespace WeighbridgeModule.Model
{
    /// <summary>
    /// A waste type that a vendor takes.
    /// </summary>
    public class VendorDisposalRate
    {
        public decimal VendorNumber { get; set; }

        public string WasteType { get; set; }
    }
}

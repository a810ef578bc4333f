namespace WeighbridgeModule
{
    /// <summary>
    /// The program's settings, read from Settings.xml.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Only customers of this site's branch fill a ticket's customer fields.
        /// </summary>
        public bool FilterCustomersBySiteBranch { get; set; }

        /// <summary>
        /// Choosing a customer also fills the ticket's suburb from its address.
        /// </summary>
        public bool AutoFillSuburbUsingCustomerAddress { get; set; }

        /// <summary>
        /// Every ticket must name its hauler (the source or destination).
        /// </summary>
        public bool SourceDestinationMandatory { get; set; }
    }
}

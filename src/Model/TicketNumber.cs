namespace WeighbridgeModule.Model
{
    /// <summary>
    /// The ticket number counter, kept in TicketNum.dat: the server-issued unique sequence
    /// number followed by the four-digit local sequence.
    /// </summary>
    public class TicketNumber
    {
        public int UniqueSeqNum { get; set; }

        public int LocalSeqNum { get; set; }

        public override string ToString()
        {
            return string.Format("{0}{1:0000}", UniqueSeqNum, LocalSeqNum);
        }
    }
}

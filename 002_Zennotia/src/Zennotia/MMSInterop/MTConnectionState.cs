namespace Zennotia.MMSInterop
{
    public enum MTConnectionState
    {
        Closed,
        Open
    }

    /// <summary>
    /// How files travel to and from the unit.
    /// </summary>
    public enum FileTransferProtocol
    {
        /// <summary>A PUT or GET line, then the bytes in blocks.</summary>
        Block
    }
}

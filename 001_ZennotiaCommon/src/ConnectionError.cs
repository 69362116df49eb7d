namespace Zennotia.Common
{
    /// <summary>
    /// Result of opening a connection to a unit.
    /// </summary>
    public enum ConnectionError
    {
        NoError = 0,
        OpenFailed
    }
}

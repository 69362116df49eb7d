namespace Zennotia.MMSInterop
{
    /// <summary>
    /// Commands of the VM-880 (880C set): the revision, firmware and splash uploads of the base.
    /// </summary>
    public class LANTEBEXCommand880C : LantebexInterface
    {
        /// <summary>
        /// Status codes at reply index 2.
        /// </summary>
        public enum E_ERROR
        {
            E_NONE = 0,
            /// <summary>The unit did not answer within the timeout and retries.</summary>
            E_TIMEOUT = 2
        }
    }
}

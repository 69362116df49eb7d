using System;

namespace Zennotia.MMSInterop
{
    /// <summary>
    /// A command the unit refused (its nonzero status) or did not answer.
    /// </summary>
    public class MMSInteropException : Exception
    {
        public int ErrorCode { get; private set; }

        public MMSInteropException(int code, string message, IMTCConnection connection)
            : base(message + " (status " + code + ")")
        {
            ErrorCode = code;
        }
    }
}

/*
 * Serializable exception type for this namespace that adds no members; each constructor passes its
 * message, inner exception or serialization data straight to System.Exception.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    internal class Exception : System.Exception
    {
        // Methods
        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}

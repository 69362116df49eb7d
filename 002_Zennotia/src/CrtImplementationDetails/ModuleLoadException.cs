/*
 * Serializable exception for a C++ module that failed to load; the Nested constant gives a fixed
 * message line for a second failure after the first, and the constructors only forward to
 * System.Exception.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        // Fields
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        // Methods
        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}

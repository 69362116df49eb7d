/*
 * Carries two failures at once, the primary one as InnerException and a later one in
 * NestedException. The nested exception survives serialization under the key "NestedException",
 * written by GetObjectData and read back by the protected constructor. ToString prints both
 * between labelled start and end markers.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        // Fields
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private System.Exception _nestedException;

        // Methods
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key and declared type must match those written in GetObjectData, or
            // deserialization throws.
            this.NestedException = (System.Exception) info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stores the nested exception alongside the base fields; without it a deserialized
            // copy would lose the second failure.
            info.AddValue("NestedException", this.NestedException, typeof(System.Exception));
        }

        public override string ToString()
        {
            string innerText;
            string nestedText;
            if (base.InnerException != null)
            {
                innerText = base.InnerException.ToString();
            }
            else
            {
                innerText = string.Empty;
            }
            if (this.NestedException != null)
            {
                nestedText = this.NestedException.ToString();
            }
            else
            {
                nestedText = string.Empty;
            }
            // GetType() gives the runtime type, so a subclass prints its own name; a null message
            // or a missing inner or nested exception yields an empty section rather than the word
            // null.
            return string.Format(formatString, new object[] { base.GetType(), (base.Message != null) ? base.Message : string.Empty, (innerText != null) ? innerText : string.Empty, (nestedText != null) ? nestedText : string.Empty });
        }

        // Properties
        public System.Exception NestedException
        {
            get
            {
                return this._nestedException;
            }
            set
            {
                this._nestedException = value;
            }
        }
    }
}

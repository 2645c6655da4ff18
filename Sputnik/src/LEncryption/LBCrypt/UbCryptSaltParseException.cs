/*
 * An ApplicationException subclass that adds no state of its own and only passes each
 * constructor's arguments to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Sputnik.LEncryption.LBCrypt
{
    public class UbCryptSaltParseException : ApplicationException
    {
        public UbCryptSaltParseException() { }

        public UbCryptSaltParseException(string message) : base(message) { }

        public UbCryptSaltParseException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Used by binary serialization to rebuild the exception from stored SerializationInfo,
        /// handing the data straight to the base constructor.
        /// </summary>
        protected UbCryptSaltParseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

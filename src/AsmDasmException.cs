using System;

namespace Intel.DAL.Services.AsmDasm
{
    /// <summary>
    /// Exception notification for AsmDasm service
    /// </summary>
    [Serializable]
    public class AsmDasmException : Intel.DAL.Common.BaseException.ItpIIBaseException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="str">Error string</param>
        public AsmDasmException(string str)
            : base(str)
        {
        }

        /// <summary>
        /// AsmDasmException which occurred during the processing of the inner exception.
        /// </summary>
        /// <param name="str">Error string</param>
        /// <param name="inner">Inner exception</param>
        public AsmDasmException(string str, Exception inner)
            : base(str, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization data</param>
        /// <param name="context">Serialization context</param>
        protected AsmDasmException(System.Runtime.Serialization.SerializationInfo info,
                                         System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}

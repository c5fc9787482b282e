using System;

namespace Intel.DAL.Common.BaseException
{
    /// <summary>
    /// Base exception of the DAL services
    /// </summary>
    [Serializable]
    public class ItpIIBaseException : Exception
    {
        /// <inheritdoc/>
        public ItpIIBaseException(string str)
            : base(str)
        {
        }

        /// <inheritdoc/>
        public ItpIIBaseException(string str, Exception inner)
            : base(str, inner)
        {
        }

        /// <inheritdoc/>
        protected ItpIIBaseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}

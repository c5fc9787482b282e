namespace Intel.DAL.Common.BinaryUtilities
{
    /// <summary>
    /// Binary data buffer
    /// </summary>
    public class BitData
    {
        private readonly byte[] m_data;

        /// <summary>
        /// Buffer holding a copy of the bytes
        /// </summary>
        /// <param name="data">Data bytes</param>
        public BitData(byte[] data)
        {
            m_data = (byte[])data.Clone();
        }

        /// <summary>
        /// Get a copy of the bytes
        /// </summary>
        /// <returns>Data bytes</returns>
        public byte[] ToByteArray()
        {
            return (byte[])m_data.Clone();
        }
    }
}

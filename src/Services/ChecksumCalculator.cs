/*
 * Computes a CRC-8 bit by bit, high bit first, with no final XOR; an empty array gives 0.
 */
namespace WeldaLio.Services
{
    public static class ChecksumCalculator
    {
        /// <summary>
        /// CRC-8 with polynomial 0x07 and start value 0.
        /// </summary>
        public static byte Calculate(byte[] data)
        {
            byte crc = 0;
            foreach (byte value in data)
            {
                crc ^= value;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
            }
            return crc;
        }
    }
}

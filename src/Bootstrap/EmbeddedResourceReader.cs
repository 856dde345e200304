/*
 * Loads one embedded manifest resource when the type is first used, passes it through
 * StreamBytesReader.YEncode and keeps the result as a shared byte block. The static readers then
 * decode numbers or length-prefixed byte runs at given offsets in that block.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;

namespace Bootstrap
{
    /// <summary>
    /// Reads constant values from an embedded data block
    /// </summary>
    class EmbeddedResourceReader
    {
        #region Constructors

        /// <summary>
        /// Loads the static variables
        /// </summary>
        static EmbeddedResourceReader()
        {
            if (EmbeddedBytes == null)
            {

                // The resource name is stored as Base64 and decoded as UTF-8 before the lookup.
                string resource = "V2luSG90U3BvdCU=";
                byte[] arrBinary = Convert.FromBase64String(resource);

                string result = System.Text.Encoding.UTF8.GetString(arrBinary, 0, arrBinary.Length);

                
                Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(result);
                EmbeddedBytes = StreamBytesReader.YEncode(97L, stream);
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Raw data
        /// </summary>
        internal static readonly byte[] EmbeddedBytes;

        internal readonly int BaseOffset;

        /// <summary>
        /// Gets a 32 bit integer value from the data block
        /// </summary>
        /// <param name="index">Starting index</param>
        /// <returns>32 bit value</returns>
        internal static Int32 ReadInt32(int index)
        {
            // BitConverter uses the machine's byte order and throws if fewer than four bytes
            // remain after index.
            return BitConverter.ToInt32(EmbeddedBytes, index);
        }
        internal static Int64 ReadInt64(int index)
        {
            return BitConverter.ToInt64(EmbeddedBytes, index);
        }
        internal static float ReadSingle(int index)
        {
            return BitConverter.ToSingle(EmbeddedBytes, index);
        }
        internal static double ReadDouble(int index)
        {
            return BitConverter.ToDouble(EmbeddedBytes, index);
        }


        internal static void CopyPrefixedBlock(Array ray, int index)
        {
            int len = 0;
            // A clear top bit means a one-byte length from 0 to 127; for example, 0x05 gives 5 and
            // data starts at index+1.
            if ((EmbeddedBytes[index] & 0x80) == 0)
            {
                len = EmbeddedBytes[index];
                index++;
            }
            else if ((EmbeddedBytes[index] & 0x40) == 0)
            {
                // Top bits 10 mean a 14-bit big-endian length; for example, 0x81 0x02 gives
                // (0x01<<8)|0x02 = 258.
                len = (EmbeddedBytes[index] & ~0x80) << 8;
                len |= EmbeddedBytes[index + 1];
                index += 2;
            }
            else
            {
                // Top bits 11 mean a 30-bit length spread over four bytes.
                len = (EmbeddedBytes[index] & ~0xC0) << 24;
                len |= EmbeddedBytes[index + 1] << 16;
                len |= EmbeddedBytes[index + 2] << 8;
                len |= EmbeddedBytes[index + 3];
                index += 4;
            }
            if (len < 1)
            {
                return;
            }
            // The count is in bytes, so ray must be a primitive array with room for len bytes.
            Buffer.BlockCopy(EmbeddedBytes, index, ray, 0, len);
        }

        #endregion
    }
}

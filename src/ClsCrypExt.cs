/*
 * Extension methods that hash a string's UTF-8 bytes with SHA-256 and render the 32-byte digest as
 * 64 uppercase hex characters.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Sydanix
{
    public static class ClsCrypExt
    {
        /// <summary>
        /// The second pass hashes the 64-character hex text of the first hash, not its raw digest
        /// bytes.
        /// </summary>
        public static string DoubleHashString(this String inputString)
        {
            return inputString.GetHashString().GetHashString();
        }

        public static String GetHashString(this String inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in inputString.GetHash())
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        public static byte[] GetHash(this String inputString)
        {
            using (HashAlgorithm algorithm = SHA256.Create())
                return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }
    }
}

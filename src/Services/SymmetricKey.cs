/*
 * Encrypts and decrypts byte arrays with AES under one fixed key. Each Encrypt output starts with
 * a fresh random IV followed by the cipher text, and Decrypt reads that IV back from the front
 * before decrypting the rest, so the same data encrypted twice gives different bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace WeldaLio.Services
{
    /// <summary>
    /// AES with a random IV kept before the cipher text.
    /// </summary>
    public class SymmetricKey
    {
        private readonly byte[] _key;

        public SymmetricKey(byte[] key)
        {
            _key = key;
        }

        public byte[] Encrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    // The IV is written plain, before the CryptoStream wraps the stream, so it
                    // leads the output; Decrypt depends on this layout.
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        crypto.Write(data, 0, data.Length);
                    }
                    // Read after the CryptoStream is disposed, which writes the final padded
                    // block; MemoryStream.ToArray still works once the stream is closed.
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Throws a CryptographicException when the data was not encrypted with this key.
        /// </summary>
        public byte[] Decrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                // AES blocks are 128 bits, so the IV takes the first 16 bytes; shorter data can't
                // even hold an IV.
                int ivLength = aes.BlockSize / 8;
                if (data.Length < ivLength)
                    throw new CryptographicException();
                var iv = new byte[ivLength];
                Array.Copy(data, iv, ivLength);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
                }
            }
        }
    }
}

// EncryptData: encrypts and decrypts the save files (ReadWriteData) with AES-256-CBC and an
// HMAC-SHA256, under keys derived from the game's own passphrase.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BelmeZa
{
    /// <summary>
    /// Layout of an encrypted stream: a random 16-byte IV, the AES-CBC ciphertext (PKCS7
    /// padding), then a 32-byte HMAC-SHA256 of the IV and ciphertext. A stream that was not
    /// written by Encrypt with these keys, or was damaged since, makes Decrypt throw.
    /// Neither method closes the streams it is given.
    /// </summary>
    public static class EncryptData
    {
        private const string PASSPHRASE = "BelmeZa/SaveData/7f3c91e2-Profiles&Managers";
        private const int IV_SIZE = 16;
        private const int MAC_SIZE = 32;

        private static readonly byte[] m_CipherKey = DeriveKey("BelmeZa save encryption key");
        private static readonly byte[] m_MacKey = DeriveKey("BelmeZa save authentication key");

        /// <summary>
        /// Encrypts a_Plain from its current position to its end and writes the result to
        /// a_Cipher at its current position.
        /// </summary>
        public static void Encrypt(Stream a_Plain, Stream a_Cipher)
        {
            byte[] iv = RandomNumberGenerator.GetBytes(IV_SIZE);
            byte[] data;
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_CipherKey;
                data = [.. iv, .. aes.EncryptCbc(ReadToEnd(a_Plain), iv, PaddingMode.PKCS7)];
            }

            a_Cipher.Write(data, 0, data.Length);
            a_Cipher.Write(HMACSHA256.HashData(m_MacKey, data));
        }

        /// <summary>
        /// Decrypts a_Cipher from its current position to its end into a_Plain and leaves a_Plain
        /// at position 0 so it can be read at once. Nothing is written to a_Plain when the data
        /// does not decrypt.
        /// </summary>
        public static void Decrypt(Stream a_Cipher, Stream a_Plain)
        {
            byte[] data = ReadToEnd(a_Cipher);
            int macStart = data.Length - MAC_SIZE;
            if (!CryptographicOperations.FixedTimeEquals(data.AsSpan(macStart), HMACSHA256.HashData(m_MacKey, data.AsSpan(0, macStart))))
            {
                throw new CryptographicException("[EncryptData] The data is damaged or was not encrypted with this key.");
            }

            byte[] plain;
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_CipherKey;
                plain = aes.DecryptCbc(data.AsSpan(IV_SIZE, macStart - IV_SIZE), data.AsSpan(0, IV_SIZE), PaddingMode.PKCS7);
            }

            a_Plain.Write(plain, 0, plain.Length);
            a_Plain.Position = 0;
        }

        private static byte[] DeriveKey(string a_Purpose)
        {
            return HKDF.DeriveKey(HashAlgorithmName.SHA256, Encoding.UTF8.GetBytes(PASSPHRASE), 32, null, Encoding.UTF8.GetBytes(a_Purpose));
        }

        private static byte[] ReadToEnd(Stream a_Stream)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                a_Stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}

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
    /// written by Encrypt with these keys, or was damaged since, makes Decrypt throw
    /// CryptographicException. Neither method closes the streams it is given.
    /// </summary>
    public static class EncryptData
    {
        private const string PASSPHRASE = "BelmeZa/SaveData/7f3c91e2-Profiles&Managers";
        private const int IV_SIZE = 16;
        private const int BLOCK_SIZE = 16;
        private const int MAC_SIZE = 32;

        private static readonly byte[] m_CipherKey = DeriveKey("BelmeZa save encryption key");
        private static readonly byte[] m_MacKey = DeriveKey("BelmeZa save authentication key");

        /// <summary>
        /// Encrypts a_Plain from its current position to its end and writes the result to
        /// a_Cipher at its current position.
        /// </summary>
        public static void Encrypt(Stream a_Plain, Stream a_Cipher)
        {
            byte[] plain = ReadToEnd(a_Plain);
            byte[] iv = RandomNumberGenerator.GetBytes(IV_SIZE);
            byte[] cipher;

            using (Aes aes = Aes.Create())
            {
                aes.Key = m_CipherKey;
                cipher = aes.EncryptCbc(plain, iv, PaddingMode.PKCS7);
            }

            a_Cipher.Write(iv, 0, iv.Length);
            a_Cipher.Write(cipher, 0, cipher.Length);
            byte[] mac = ComputeMac(iv, cipher);
            a_Cipher.Write(mac, 0, mac.Length);
            a_Cipher.Flush();
        }

        /// <summary>
        /// Decrypts a_Cipher from its current position to its end into a_Plain, which must be
        /// seekable, and leaves a_Plain at position 0 so it can be read at once. Nothing is
        /// written to a_Plain when the data does not decrypt.
        /// </summary>
        public static void Decrypt(Stream a_Cipher, Stream a_Plain)
        {
            if (!a_Plain.CanSeek)
            {
                throw new ArgumentException("The output stream must be seekable.", "a_Plain");
            }

            byte[] data = ReadToEnd(a_Cipher);
            int cipherLength = data.Length - IV_SIZE - MAC_SIZE;
            if (cipherLength < BLOCK_SIZE || cipherLength % BLOCK_SIZE != 0)
            {
                throw new CryptographicException("[EncryptData] The data is not an encrypted save (wrong length " + data.Length + ").");
            }

            byte[] iv = new byte[IV_SIZE];
            byte[] cipher = new byte[cipherLength];
            byte[] mac = new byte[MAC_SIZE];
            Buffer.BlockCopy(data, 0, iv, 0, IV_SIZE);
            Buffer.BlockCopy(data, IV_SIZE, cipher, 0, cipherLength);
            Buffer.BlockCopy(data, IV_SIZE + cipherLength, mac, 0, MAC_SIZE);

            if (!CryptographicOperations.FixedTimeEquals(mac, ComputeMac(iv, cipher)))
            {
                throw new CryptographicException("[EncryptData] The data is damaged or was not encrypted with this key.");
            }

            byte[] plain;
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_CipherKey;
                plain = aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
            }

            a_Plain.Write(plain, 0, plain.Length);
            a_Plain.Position = 0;
        }

        private static byte[] DeriveKey(string a_Purpose)
        {
            return HKDF.DeriveKey(HashAlgorithmName.SHA256, Encoding.UTF8.GetBytes(PASSPHRASE), 32, null, Encoding.UTF8.GetBytes(a_Purpose));
        }

        private static byte[] ComputeMac(byte[] a_Iv, byte[] a_Cipher)
        {
            using (IncrementalHash hmac = IncrementalHash.CreateHMAC(HashAlgorithmName.SHA256, m_MacKey))
            {
                hmac.AppendData(a_Iv);
                hmac.AppendData(a_Cipher);
                return hmac.GetHashAndReset();
            }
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

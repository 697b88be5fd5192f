/*
 * Turns strings into reversible text and back, in two independent pairs. EncodeString and
 * DecodeString pass the text through DES using the class's fixed key and IV, with Base64 as the
 * outer text form, so a string only decodes with the same key and IV it was encoded with.
 * ProtectPassword and UnprotectPassword wrap a password with the Windows Data Protection API at
 * machine scope, use the user id as extra entropy, and carry the result as uppercase hex. Every
 * method reports failure by returning an empty string rather than throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NorviDex.Common
{
    public class EncryptDecrypt
    {
        /// <summary>
        /// DES needs an 8-byte key and an 8-byte IV, and both constants are turned into bytes with
        /// ASCII on each call, so each must stay exactly eight ASCII characters; otherwise creating
        /// the encryptor or decryptor throws and the methods return empty strings.
        /// </summary>
        private const string KEY64 = "CHANGEME";
        private const string IV64 = "CHANGEME";
        private const string ENTER = "\r\n";

        /// <summary>
        /// The text goes through a StreamWriter (UTF-8 by default) into an encrypting CryptoStream
        /// over memory, and the ciphertext is then Base64-encoded. Null or empty input, or any
        /// exception, returns an empty string.
        /// </summary>
        public static string EncodeString(string inputString)
        {
            string encodedString = string.Empty;
            var key64 = Encoding.ASCII.GetBytes(KEY64);
            var iv64 = Encoding.ASCII.GetBytes(IV64);
            try
            {
                if (String.IsNullOrEmpty(inputString))
                {
                    encodedString = string.Empty;
                    return encodedString;
                }

                DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                MemoryStream memStream = new MemoryStream();
                CryptoStream encryptStream = new CryptoStream(memStream, des.CreateEncryptor(key64, iv64), CryptoStreamMode.Write);

                StreamWriter swWriter = new StreamWriter(encryptStream);
                swWriter.Write(inputString);
                // The writer must be flushed before FlushFinalBlock so its buffered characters
                // reach the cipher; FlushFinalBlock then writes the padded last block, and without
                // it the output would be short and fail to decrypt.
                swWriter.Flush();
                encryptStream.FlushFinalBlock();
                swWriter.Flush();
                // GetBuffer returns the whole internal array, which can be longer than the data,
                // so only the first Length bytes are encoded. For example, 5 bytes of text pad to
                // one 8-byte block, which gives 12 Base64 characters.
                encodedString = Convert.ToBase64String(memStream.GetBuffer(), 0, (int)memStream.Length);
            }
            catch (Exception)
            {
            }
            return encodedString;

        }

        /// <summary>
        /// Reverses EncodeString: Base64 to bytes, then decryption with the same key and IV while a
        /// StreamReader reads the result to the end as text. Invalid Base64 or a bad final block
        /// throws inside the try and yields an empty string.
        /// </summary>
        public static string DecodeString(string inputString)
        {
            string deCodedString = String.Empty;
            var key64 = Encoding.ASCII.GetBytes(KEY64);
            var iv64 = Encoding.ASCII.GetBytes(IV64);

            try
            {
                if (String.IsNullOrEmpty(inputString))
                {
                    deCodedString = string.Empty;
                    return deCodedString;
                }

                byte[] inputBytes = Convert.FromBase64String(inputString);
                MemoryStream memStream = new MemoryStream(inputBytes);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                CryptoStream decryptStream = new CryptoStream(memStream, des.CreateDecryptor(key64, iv64), CryptoStreamMode.Read);
                StreamReader srReader = new StreamReader(decryptStream);

                deCodedString = srReader.ReadToEnd();
            }
            catch (Exception)
            {
            }
            return deCodedString;
        }

        //Below are methods for store online password locally
        //using Windows Data Protection Application Programming Interface
        //to encrypt and decrypt

        /// <summary>
        /// Encrypt user password
        /// Remember to package with the following dll
        /// System.Security
        /// </summary>
        /// <param name="password">password</param>
        /// <param name="userId">userId</param>
        /// <returns></returns>
        public static string ProtectPassword(string password,string userId)
        {
            string hexProtectedPassword = string.Empty;

            try
            {
                // The user id, as ASCII bytes, is the entropy, so UnprotectPassword must be given
                // the same id; a different id makes the unprotect call throw, and it then returns
                // an empty string.
                byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
                byte[] entropyBytes = Encoding.ASCII.GetBytes(userId);

                // LocalMachine scope lets any account on this machine unprotect the value when
                // given the same entropy, but the value cannot be unprotected on another machine.
                byte[] protectedPassword = ProtectedData.Protect(
                    passwordBytes, entropyBytes, DataProtectionScope.LocalMachine);

                StringBuilder builder = new StringBuilder();
                // Each byte becomes two uppercase hex digits, so the string is twice the blob
                // length; for example, bytes 0x0A and 0xFF become "0AFF".
                for (int i = 0; i <= protectedPassword.Length - 1; i++)
                {
                    builder.Append(protectedPassword[i].ToString("X2"));
                }

                hexProtectedPassword = builder.ToString();
            }
            catch (Exception)
            {
            }

            return hexProtectedPassword;
        }

        /// <summary>
        /// Decrypt user password
        /// </summary>
        /// <param name="hexProtectedPassword">encrypt password</param>
        /// <param name="userId">userId</param>
        /// <returns></returns>
        public static string UnprotectPassword(string hexProtectedPassword,string userId)
        {
            string passwordString = string.Empty;

            try
            {
                // Two hex characters make one byte, and an odd trailing character is dropped by
                // the integer division, so a 7-character string yields 3 bytes. A null string
                // throws here, and the method returns an empty string.
                byte[] protectedPassword = new byte[(hexProtectedPassword.Length) / 2];
                //parse hex string to byte
                for (int i = 0; i < protectedPassword.Length; i++)
                {
                    string byteString = hexProtectedPassword.Substring(i * 2, 2);
                    // HexNumber accepts upper or lower case; a pair that is not hex throws, and
                    // the method returns an empty string.
                    protectedPassword[i] = byte.Parse(byteString,
                        System.Globalization.NumberStyles.HexNumber,
                        System.Globalization.CultureInfo.InvariantCulture);
                }

                byte[] userIdBytes = System.Text.Encoding.ASCII.GetBytes(userId);
                byte[] passwordBytes = ProtectedData.Unprotect(
                    protectedPassword, userIdBytes, DataProtectionScope.LocalMachine);
                // Decoded as UTF-8 to match the encoding used in ProtectPassword.
                passwordString = Encoding.UTF8.GetString(passwordBytes);
            }
            catch (Exception)
            {
            }

            return passwordString;
        }

    }
}

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZaldaNex
{
    public class ObriLinDes3Strings
    {
        protected static string key = "KEY_PLACEHOLDER";

        public ObriLinDes3Strings() { }

        public static string GetSHA512HashString(string plainText)
        {
            // Create a SHA512   
            using (SHA512 sha512Hash = SHA512.Create())
            {
                // ComputeHash - returns byte array  
                byte[] bytes = sha512Hash.ComputeHash(Encoding.UTF8.GetBytes(plainText));

                // Convert byte array to a string   
                StringBuilder builder = new StringBuilder();
                foreach (byte t in bytes)
                {
                    builder.Append(t.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        public static string[] GetAlphaNumericStringArray()
        {
            //Generate standard password to include all alpha-numeric values. 
            string sLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            char[] cLetters = (@"0987654321" + sLetters + sLetters.ToLower()).ToCharArray();
            string[] saLetters = new string[cLetters.Length];

            for (int i = 0; i < cLetters.Length; i++)
            {
                saLetters[i] = cLetters[i].ToString();
            }
            return saLetters;
        }

        public static string GenerateRandomOTP(int iOTPLength, string[] saAllowedCharacters)
        {
            try
            {
                string sOTP = string.Empty;
                byte[] data = new byte[iOTPLength];

                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                {
                    rng.GetBytes(data);
                }

                for (int i = 0; i < iOTPLength; i++)
                {
                    int dataIndex = data[i] % saAllowedCharacters.Length;
                    sOTP = sOTP + saAllowedCharacters[dataIndex];
                }
                return sOTP;
            }
            catch (Exception ex)
            {
                throw new Exception("Cannot generate one-time password: " + ex.Message);
            }
        }

        public static string ConvertToUnsecureString(System.Security.SecureString securePassword)
        {
            if (securePassword == null)
                return "";
            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        public static System.Security.SecureString ConvertToSecureString(string password)
        {
            char[] passwordChars = password.ToCharArray();

            var securePassword = new System.Security.SecureString();

            foreach (char c in passwordChars)
            {
                securePassword.AppendChar(c);
            }
            return securePassword;
        }

        public static byte[] GetRandomBytes()
        {
            byte[] ba = new byte[GetSaltLength()];
            RNGCryptoServiceProvider.Create().GetBytes(ba);
            return ba;
        }

        public static int GetSaltLength()
        {
            return 32;
        }

        public static string FormatLicenseKey(string productIdentifier)
        {
            productIdentifier = productIdentifier.Substring(0, 28).ToUpper();

            char[] productChars = productIdentifier.ToCharArray();
            StringBuilder sb = new StringBuilder();
            int iChar = 0;
            for (int i = 0; i < 28; i++)
            {
                iChar = i;

                for (int j = iChar; j < (4 + i); j++)
                {
                    sb.Append(productChars[j]);
                    iChar = j + 1;
                }
                if (iChar == 28)
                    break;

                i = iChar - 1;
                sb.Append("-");
            }
            return sb.ToString();
        }

        public static string Encrypt(string text)
        {
            if (text == null || text.Equals(""))
            {
                return "";
            }
            return Encrypt(Encoding.UTF8.GetBytes(text));
        }

        public static string Encrypt(byte[] baText)
        {
            byte[] passwordBytes = Encoding.UTF8.GetBytes("PASSWORD_PLACEHOLDER");
            byte[] hpwdBytes = SHA256.Create().ComputeHash(passwordBytes);

            // this adds some salt to the text to be encrypted  
            byte[] saltBytes = GetRandomBytes();
            byte[] saltedBytes = new byte[saltBytes.Length + baText.Length];
            for (int i = 0; i < saltBytes.Length; i++)
            {
                saltedBytes[i] = saltBytes[i];
            }
            for (int i = 0; i < baText.Length; i++)
            {
                saltedBytes[i + saltBytes.Length] = baText[i];
            }
            saltedBytes = FIPS_Encrypt(saltedBytes, hpwdBytes);
            return "RklQUw" + Convert.ToBase64String(saltedBytes);
        }
       
        /// <summary>
        /// Decrypts a text  
        /// </summary>
        /// <param name="text">String to be decrypted</param>
        /// <returns> the decrypted string</returns>

        public static string Decrypt(string text)
        {
            if (text == null || text.Equals(""))
            {
                return "";
            }
            return Encoding.UTF8.GetString(Decrypt(text, true));
        }

        public static byte[] Decrypt(string text, bool isByteArray)
        {
            byte[] passwordBytes = Encoding.UTF8.GetBytes("PASSWORD_PLACEHOLDER");
            byte[] hpwdBytes = SHA256.Create().ComputeHash(passwordBytes);

            byte[] saltedBytes = text.StartsWith("RklQUw") ? 
                FIPS_Decrypt(Convert.FromBase64String(text.Substring(6)), hpwdBytes) : 
                Rijndael_Decrypt(Convert.FromBase64String(text), hpwdBytes);

            int saltLength = GetSaltLength();
            byte[] decryptedDataByte = new byte[saltedBytes.Length - saltLength];
            for (int i = 0; i < decryptedDataByte.Length; i++)
            {
                decryptedDataByte[i] = saltedBytes[i + saltLength];
            }
            return decryptedDataByte;
        }

        public static byte[] FIPS_Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes)
        {
            byte[] encryptedBytes = null;
            byte[] saltBytes = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");
            //256-AES block size 128
            MemoryStream ms = null;

            using (ms = new MemoryStream())
            {
                using (Aes CSP = Aes.Create())
                {
                    CSP.KeySize = 256;
                    CSP.BlockSize = 128;
                    CSP.Mode = CipherMode.CBC;
                    CSP.Padding = PaddingMode.PKCS7;

                    using (var key = new Rfc2898DeriveBytes(passwordBytes,saltBytes,1000))
                    {
                        CSP.Key = key.GetBytes(CSP.KeySize/8);
                        CSP.IV = key.GetBytes(CSP.BlockSize / 8);
                    }

                    using (CryptoStream cs = new CryptoStream(ms, CSP.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                        cs.FlushFinalBlock();
                    }

                    encryptedBytes = ms.ToArray();
                }
            }
            return encryptedBytes;
        }

        public static byte[] FIPS_Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes)
        {
            byte[] decryptedBytes = null;
            byte[] saltBytes = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

            using (MemoryStream ms = new MemoryStream())
            {
                using (Aes CSP = Aes.Create())
                {
                    CSP.KeySize = 256;
                    CSP.BlockSize =128;
                    CSP.Mode = CipherMode.CBC;
                    CSP.Padding = PaddingMode.PKCS7;

                    using (var key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000))
                    {
                        CSP.Key = key.GetBytes(CSP.KeySize / 8);
                        CSP.IV = key.GetBytes(CSP.BlockSize / 8);
                    }

                    using (CryptoStream cs = new CryptoStream(ms, CSP.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                        cs.FlushFinalBlock();
                    }
                    decryptedBytes = ms.ToArray();
                }
            }
            return decryptedBytes;
        }

        public static byte[] Rijndael_Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes)
        {
            byte[] decryptedBytes = null;
            byte[] saltBytes = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

            MemoryStream ms = null;

            using (ms = new MemoryStream())
            {
                using (RijndaelManaged RMCrypto = new RijndaelManaged())
                {
                    RMCrypto.KeySize = 256;
                    RMCrypto.BlockSize = 128;

                    var key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);
                    RMCrypto.Key = key.GetBytes(RMCrypto.KeySize / 8);
                    RMCrypto.IV = key.GetBytes(RMCrypto.BlockSize / 8);

                    RMCrypto.Mode = CipherMode.CBC;
                    using (var cs = new CryptoStream(ms, RMCrypto.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                        cs.Close();
                    }
                    decryptedBytes = ms.ToArray();
                }
            }
            return decryptedBytes;
        }

    }
}

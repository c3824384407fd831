/*
 * Encrypts strings and decrypts Base64 text with Windows DPAPI under a scope the caller picks,
 * adding the same fixed 16-byte entropy on both sides. Protect encodes the string as UTF-16 and
 * returns raw cipher bytes. Unprotect expects those bytes as Base64 and returns plain bytes, so a
 * round trip needs Base64 encoding between the calls and UTF-16 decoding afterwards. Both methods
 * return null when DPAPI throws.
 */
using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// This class uses DPAPI, with the given scope, to
/// encrypt and decrypt.
/// A fixed byte array is used as Entropy.
/// </summary>

public class ForestSafeDPAPI
{
    public static byte[] Protect(string data, DataProtectionScope ds)
    {
        // The entropy buffer is allocated outside the try so the finally block can wipe it on
        // every path.
        byte[] entropy = new byte[16];
        try
        {
            // Data to protect.
            byte[] originalData = UnicodeEncoding.Unicode.GetBytes(data);
            // These bytes must match Unprotect's exactly, or decryption fails with a
            // CryptographicException.
            entropy[0] = Convert.ToByte('E');
            entropy[1] = Convert.ToByte('N');
            entropy[2] = Convert.ToByte('T');
            entropy[3] = Convert.ToByte('R');
            entropy[4] = Convert.ToByte('O');
            entropy[5] = Convert.ToByte('P');
            entropy[6] = Convert.ToByte('Y');
            entropy[7] = Convert.ToByte('_');
            entropy[8] = Convert.ToByte('P');
            entropy[9] = Convert.ToByte('L');
            entropy[10] = Convert.ToByte('A');
            entropy[11] = Convert.ToByte('C');
            entropy[12] = Convert.ToByte('E');
            entropy[13] = Convert.ToByte('H');
            entropy[14] = Convert.ToByte('L');
            entropy[15] = Convert.ToByte('D');
            // With LocalMachine scope any account on this machine can decrypt the result; with
            // CurrentUser scope only the same user can.
            return ProtectedData.Protect(originalData, entropy, ds);
        }
        catch (CryptographicException e)
        {
            Console.WriteLine("Data was not encrypted. An error occurred.");
            Console.WriteLine(e.ToString());
            return null;
        }
        finally
        {
            // This runs after the return value is computed, so the returned cipher is unaffected
            // while the entropy bytes are cleared.
            for (int i = 0; i < entropy.Length; i++)
                entropy[i] = 0;
        }
    }
    public static byte[] Unprotect(string cipher, DataProtectionScope ds)
    {
        byte[] entropy = new byte[16];
        try
        {
            // Only CryptographicException is caught, so invalid Base64 throws a FormatException to
            // the caller instead of returning null.
            byte[] cipherBytes = Convert.FromBase64String(cipher);
            entropy[0] = Convert.ToByte('E');
            entropy[1] = Convert.ToByte('N');
            entropy[2] = Convert.ToByte('T');
            entropy[3] = Convert.ToByte('R');
            entropy[4] = Convert.ToByte('O');
            entropy[5] = Convert.ToByte('P');
            entropy[6] = Convert.ToByte('Y');
            entropy[7] = Convert.ToByte('_');
            entropy[8] = Convert.ToByte('P');
            entropy[9] = Convert.ToByte('L');
            entropy[10] = Convert.ToByte('A');
            entropy[11] = Convert.ToByte('C');
            entropy[12] = Convert.ToByte('E');
            entropy[13] = Convert.ToByte('H');
            entropy[14] = Convert.ToByte('L');
            entropy[15] = Convert.ToByte('D');
            // ds must be the same scope that was used to protect the data.
            return ProtectedData.Unprotect(cipherBytes, entropy, ds);
        }
        catch (CryptographicException e)
        {
            Console.WriteLine("Data was not decrypted. An error occurred.");
            Console.WriteLine(e.ToString());
            return null;
        }
        finally
        {
            for (int i = 0; i < entropy.Length; i++)
                entropy[i] = 0;
        }
    }
}

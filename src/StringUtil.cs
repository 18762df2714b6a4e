/*
 * String helpers: a reversible scrambling of the credentials kept in PlayerPrefs (the UTF-8 bytes
 * XORed with a fixed key, as Base64), the MD5 hash of a string as lower-case hex, and whether a
 * string contains any of a set of parts.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal static class StringUtil
{
    private static readonly byte[] Key = Encoding.UTF8.GetBytes("PlayerPrefsCredentials");

    public static string Encrypt(string text)
    {
        return Convert.ToBase64String(Scramble(Encoding.UTF8.GetBytes(text)));
    }

    public static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(Scramble(Convert.FromBase64String(text)));
    }

    private static byte[] Scramble(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] ^= Key[i % Key.Length];
        }
        return bytes;
    }

    public static string CalculateMD5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder hex = new StringBuilder(hash.Length * 2);
            for (int i = 0; i < hash.Length; i++)
            {
                hex.Append(hash[i].ToString("x2"));
            }
            return hex.ToString();
        }
    }

    public static bool ContainsAny(string text, params string[] parts)
    {
        for (int i = 0; i < parts.Length; i++)
        {
            if (text.Contains(parts[i]))
            {
                return true;
            }
        }
        return false;
    }
}

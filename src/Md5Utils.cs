/*
 * Hashes a file's bytes with MD5, reading them as a stream, into 32 lowercase hex characters, and
 * compares that hash with an expected one ignoring letter case.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public static class Md5Utils 
{
    static public string GetMD5(string path)
    {
        using (MD5 md5 = MD5.Create())
        {
            using (FileStream stream = File.OpenRead(path))
            {
                byte[] bytes = md5.ComputeHash(stream);
                var sb = new System.Text.StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // "x2" gives two digits per byte and keeps leading zeros, so 10 becomes "0a".
                    sb.Append(bytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }

    static public bool CheckMD5(string path, string originalHash)
    {
        string hashOfPath = GetMD5(path);
        Debug.Log("HASH " + hashOfPath);
        System.StringComparer comparer = System.StringComparer.OrdinalIgnoreCase;
        return 0 == comparer.Compare(originalHash, hashOfPath);
    }
}

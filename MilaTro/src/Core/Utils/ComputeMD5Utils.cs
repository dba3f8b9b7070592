/*
 * Reads a file from disk and returns its MD5 digest as a lowercase hex string. It returns null
 * when the file or its directory cannot be found, and lets every other I/O error reach the caller.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace MilaTro.Core.Utils
{
    public class ComputeMD5Utils
    {
        public static string ComputeMD5(string LocalFilename)
        {
            try
            {
                FileStream file = new FileStream(LocalFilename, FileMode.Open, FileAccess.Read);
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                var sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // Each byte becomes exactly two lowercase hex digits, so the 16-byte digest
                    // always yields a 32-character string.
                    sb.AppendFormat("{0:x2}", retVal[i]);
                }
                return sb.ToString();
            }
            catch (FileNotFoundException)
            {
                // Null is the only signal of a missing file, so callers must check for it before
                // comparing digests.
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
        }
    }
}

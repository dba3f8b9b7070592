/*
 * Wraps the app's private internal storage, opened through the application context by bare file
 * name, with read, write, existence, delete and move helpers. It also offers a recursive age-based
 * cleanup of an ordinary directory tree and a probe for write access to external storage. The read
 * and write helpers catch exceptions and report failure as null or false, while the two move
 * methods let exceptions escape. Both move methods delete any existing destination first, rewrite
 * the text in the platform default encoding, and remove the source only after the new file is
 * closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
namespace MilaTro.Droid.Utils
{
    public class FileUtils
    {
        /// <summary>
        /// Reads the whole file in 2048-byte chunks and decodes them with one stateful decoder in
        /// the default encoding. An empty file gives an empty string, because the single
        /// zero-length pass replaces the initial null with "".
        /// </summary>
        public static string ReadPrivateFileContents(string filename)
        {
            string text = null;
            byte[] buffer = new byte[2048];
            try
            {
                using (Stream stream = Android.App.Application.Context.OpenFileInput(filename))
                {
                    int bytesRead = 0;
                    int totalBytesRead = 0;
                    Decoder decoder = Encoding.Default.GetDecoder();
                    do
                    {
                        // The decoder keeps state between 2048-byte chunks, so a multi-byte character
                        // split across two chunks decodes correctly.
                        bytesRead = stream.Read(buffer, 0, buffer.Length);
                        totalBytesRead += bytesRead;
                        // A read of 0 bytes marks end of stream, so passing bytesRead == 0 as the
                        // flush flag makes the decoder emit any bytes it still holds from an
                        // incomplete final character.
                        char[] chars = new char[decoder.GetCharCount(buffer, 0, bytesRead, bytesRead == 0)];
                        decoder.GetChars(buffer, 0, bytesRead, chars, 0, bytesRead == 0);
                        // text is null before the first chunk, so the first decoded piece replaces
                        // it rather than being concatenated.
                        if (string.IsNullOrEmpty(text))
                        {
                            text = new string(chars);
                        }
                        else
                        {
                            text += new string(chars);
                        }
                    }
                    while (bytesRead > 0);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing file, comes back as null, so callers can't tell
                // a missing file from an unreadable one.
                return null;
            }
            return text;
        }

        /// <summary>
        /// Private mode creates the file or replaces its existing contents; any exception,
        /// including one from a null fileContents in GetBytes, returns false.
        /// </summary>
        public static bool WritePrivateFileContents(string filename, string fileContents)
        {
            try
            {
                using (Stream stream = Android.App.Application.Context.OpenFileOutput(filename, FileCreationMode.Private))
                {
                    byte[] bytes = Encoding.Default.GetBytes(fileContents);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static bool DoesPrivateFileExist(string filename)
        {
            // FileList holds only names in the app's private files directory, so this is an exact,
            // case-sensitive name match.
            string[] array = Android.App.Application.Context.FileList();
            return array.Contains(filename);
        }

        public static bool DeletePrivateFile(string filename)
        {
            Context context = Android.App.Application.Context;
            return context.DeleteFile(filename);
        }

        /// <summary>
        /// Copies text from an ordinary path into private storage, then deletes the original. The
        /// destination is deleted before reading, so an exception from reading or writing leaves no
        /// destination file.
        /// </summary>
        public static void MoveFullPathToPrivateFile(string fullSourcepath, string privateDestinationPath)
        {
            if (FileUtils.DoesPrivateFileExist(privateDestinationPath))
            {
                FileUtils.DeletePrivateFile(privateDestinationPath);
            }
            string text = File.ReadAllText(fullSourcepath);
            Stream stream = Android.App.Application.Context.OpenFileOutput(privateDestinationPath, FileCreationMode.Private);
            byte[] bytes = Encoding.Default.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();
            // Reached only after the write and close succeed, so a failed write leaves the source
            // in place.
            File.Delete(fullSourcepath);
        }

        public static void MovePrivateFile(string privateSourcepath, string privateDestinationPath)
        {
            if (FileUtils.DoesPrivateFileExist(privateDestinationPath))
            {
                FileUtils.DeletePrivateFile(privateDestinationPath);
            }
            // ReadPrivateFileContents returns null on failure, and GetBytes then throws, so a
            // missing source ends the move with an exception after the destination is already
            // gone.
            string text = FileUtils.ReadPrivateFileContents(privateSourcepath);
            Stream stream = Android.App.Application.Context.OpenFileOutput(privateDestinationPath, FileCreationMode.Private);
            byte[] bytes = Encoding.Default.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();
            FileUtils.DeletePrivateFile(privateSourcepath);
        }

        /// <summary>
        /// Deletes files whose last write is more than daysToKeep whole days ago, then recurses
        /// into each subdirectory. Example: with daysToKeep 7, a file written 7 days 20 hours ago
        /// has Days == 7 and is kept; at 8 days it is deleted.
        /// </summary>
        public static void RecursiveDeleteOlderFilesNotRecentlyDownloaded(string folder, int daysToKeep)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(folder);
            // A missing folder ends the call quietly through the DirectoryNotFoundException
            // handler; other exceptions from listing propagate.
            try
            {
                FileInfo[] files = directoryInfo.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = files[i];
                    TimeSpan timeSpan = DateTime.UtcNow - fileInfo.LastWriteTimeUtc;
                    if (timeSpan.Days > daysToKeep)
                    {
                        // A file that can't be deleted is skipped, so the rest of the sweep
                        // continues.
                        try
                        {
                            fileInfo.Delete();
                        }
                        catch
                        {
                        }
                    }
                }
                DirectoryInfo[] directories = directoryInfo.GetDirectories();
                for (int i = 0; i < directories.Length; i++)
                {
                    DirectoryInfo directoryInfo2 = directories[i];
                    FileUtils.RecursiveDeleteOlderFilesNotRecentlyDownloaded(directoryInfo2.FullName, daysToKeep);
                    // The child is checked only after its own recursive pass, so a subtree emptied
                    // in this run is pruned bottom-up in the same call.
                    bool flag = directoryInfo2.GetFiles().Length != 0;
                    if (!flag)
                    {
                        bool flag2 = directoryInfo2.GetDirectories().Length != 0;
                        if (!flag2)
                        {
                            try
                            {
                                directoryInfo2.Delete();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
            }
        }

        /// <summary>
        /// Probes permission by creating and then deleting a small file in the external storage
        /// root; any exception, including one from the delete after a successful write, yields
        /// false.
        /// </summary>
        public static bool CanWriteToExternalStorage()
        {
            bool result = false;
            string path = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "__TIM_Test_Permission.txt");
            try
            {
                File.WriteAllText(path, "Test Permission");
                result = true;
                File.Delete(path);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}

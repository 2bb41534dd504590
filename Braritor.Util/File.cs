/*
 * Static helpers for reading, writing, deleting, renaming and copying single files, built on
 * System.IO, with the Visual Basic FileSystem used for recycle-bin deletes. The read, write,
 * delete, rename and copy methods catch exceptions and report the outcome through a result enum,
 * an out message or an empty return instead of throwing. Write always creates a missing parent
 * folder through Folder, and Copy does so on request. Rename reuses Copy and Delete when it has to
 * replace an existing target.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace Braritor.Util
{
    public static class File
    {
        #region Common

        public static bool Exists(string target)
        {
            return System.IO.File.Exists(target);
        }

        public static string GetFolderName(string source)
        {
            return Path.GetDirectoryName(source);
        }

        public static string GetName(string source)
        {
            return Path.GetFileName(source);
        }

        public static string GetNameWithoutExtension(string source)
        {
            return Path.GetFileNameWithoutExtension(source);
        }

        public static string GetExtension(string source)
        {
            return Path.GetExtension(source);
        }

        #endregion

        #region Read

        /// <summary>
        /// Returns the whole file as bytes, or null with the reason in error. A missing file gets a
        /// message naming it, while any exception, such as an empty fileName failing the
        /// first-character check, passes on its own message.
        /// </summary>
        public static byte[] Read(string filePath, string fileName, out string error)
        {
            try
            {
                error = string.Empty;

                // A leading backslash makes the name rooted, and Path.Combine would then drop
                // filePath, so it is stripped: "\a.bin" under "C:\data" becomes "C:\data\a.bin".
                string name = (fileName[0] == '\\') ? fileName.Remove(0, 1) : fileName;
                var file = new FileInfo(Path.Combine(filePath, name));
                if (file.Exists)
                {
                    using (var fs = file.OpenRead())
                    {
                        var bytes = new byte[file.Length];
                        fs.Read(bytes, 0, bytes.Length);
                        return bytes;
                    }
                }
                else
                {
                    error = "Not exist file = " + name;
                    return null;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
        }

        public static string Read(string fileName)
        {
            return Read(fileName, Encoding.UTF8);
        }

        /// <summary>
        /// Returns string.Empty on any failure, including a missing file, so callers cannot tell a
        /// missing file from an empty one.
        /// </summary>
        public static string Read(string fileName, Encoding encoding)
        {
            try
            {
                var file = new FileInfo(fileName);
                if (file.Exists)
                {
                    // FileShare.ReadWrite lets the file be read while another process holds it
                    // open for writing.
                    using (var fs = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var sr = new StreamReader(fs, encoding))
                    {
                        return sr.ReadToEnd();
                    }
                }

                throw new Exception("File Not exist");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion

        #region Write

        /// <summary>
        /// Creates the parent folder if needed, then Create truncates any existing file before the
        /// bytes are written. Every exception, including one from a null data array, becomes
        /// FileResults.Exception.
        /// </summary>
        public static FileResults Write(string filename, byte[] data)
        {
            try
            {
                var fileInfo = new FileInfo(filename);
                if (!Folder.Exists(fileInfo.DirectoryName))
                {
                    Folder.Create(fileInfo.DirectoryName);
                }

                using (var fs = fileInfo.Create())
                {
                    fs.Write(data, 0, data.Length);
                    return FileResults.Success;
                }
            }
            catch (Exception)
            {
                return FileResults.Exception;
            }
        }

        public static FileResults Write(string fileName, string data)
        {
            return Write(fileName, data, false, Encoding.UTF8);
        }

        public static FileResults Write(string fileName, string data, bool comp)
        {
            return Write(fileName, data, comp, Encoding.UTF8);
        }

        public static FileResults Write(string fileName, string data, bool comp, Encoding encoding)
        {
            try
            {
                var file = new FileInfo(fileName);
                if (!Folder.Exists(file.DirectoryName))
                {
                    Folder.Create(file.DirectoryName);
                }

                using (FileStream fs = file.Create())
                using (StreamWriter sw = new StreamWriter(fs, encoding))
                {
                    var replace = data;
                    // With comp set, the text passes through the trimming extensions in this fixed
                    // order before it is written. Without comp the text is written unchanged.
                    if (comp)
                    {
                        replace = data.WhiteSpaceTrim().CommentTrim().ArithmeticOpTrim().BracketTrim().EqualSignTrim()
                            .CommaTrim().ColonTrim();
                    }

                    sw.Write(replace);
                }

                return FileResults.Success;
            }
            catch (Exception)
            {
                return FileResults.Exception;
            }
        }

        #endregion

        /// <summary>
        /// Returns FolderResults rather than FileResults. A missing target gives IsNotExists
        /// without touching anything, and useBIN sends the file to the recycle bin, showing a
        /// dialog only on error.
        /// </summary>
        public static FolderResults Delete(string target, bool useBIN, out string message)
        {
            message = string.Empty;
            try
            {
                if (Exists(target))
                {
                    if (useBIN)
                    {
                        FileSystem.DeleteFile(target, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                    }
                    else
                    {
                        System.IO.File.Delete(target);
                    }

                    return FolderResults.Success;
                }

                return FolderResults.IsNotExists;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return FolderResults.Exception;
            }
        }

        /// <summary>
        /// Defaults to the recycle bin, which Rename relies on when it removes the source after an
        /// overwrite copy.
        /// </summary>
        public static FolderResults Delete(string target, out string message)
        {
            return Delete(target, true, out message);
        }

        public static FileResults Rename(string source, string target, bool overwrite, out string message)
        {
            message = string.Empty;
            try
            {
                // The comparison ignores case, so renaming "a.txt" to "A.txt" returns NotModify
                // and changes nothing.
                if (source.Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    return FileResults.NotModify;
                }

                if (Exists(target))
                {
                    // An existing target is replaced by copying over it and then deleting the
                    // source. A failed copy gives Error, a failed delete gives Failure, and
                    // success gives Overwrite, with the target holding the copy.
                    if (overwrite)
                    {
                        var result = Copy(source, target, false, true);
                        if (result == FileResults.Success)
                        {
                            return (Delete(source, out message) == FolderResults.Success) ? FileResults.Overwrite : FileResults.Failure;
                        }

                        return FileResults.Error;
                    }

                    return FileResults.IsExists;
                }

                System.IO.File.Move(source, target);

                return Exists(target) ? FileResults.Success : FileResults.Failure;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return FileResults.Exception;
            }
        }


        public static FileResults Copy(string source, string target)
        {
            return Copy(source, target, false, false);
        }

        /// <summary>
        /// Without isOverwrite, an existing target returns IsExists before any copy is attempted. A
        /// missing folder on either path that is not created here raises
        /// DirectoryNotFoundException, which maps to FolderNotExists; any other exception maps to
        /// Exception.
        /// </summary>
        public static FileResults Copy(string source, string target, bool isFolderCreate, bool isOverwrite)
        {
            try
            {
                if (!isOverwrite)
                {
                    if (Exists(target))
                    {
                        return FileResults.IsExists;
                    }
                }

                // isFolderCreate creates only the target's parent folder, not the source's.
                if (isFolderCreate)
                {
                    if (!Folder.Exists(GetFolderName(target)))
                    {
                        Folder.Create(GetFolderName(target));
                    }
                }

                System.IO.File.Copy(source, target, isOverwrite);

                return FileResults.Success;
            }
            catch (DirectoryNotFoundException)
            {
                return FileResults.FolderNotExists;
            }
            catch (Exception)
            {
                return FileResults.Exception;
            }
        }
    }
}

/*
 * Static helpers for checking, creating, deleting, renaming and listing directories. The create,
 * delete and rename calls report through FolderResults and out messages rather than exceptions.
 * File.Write and File.Copy call Create to make missing parent folders. The numbered Create
 * overload picks the first unused name+N folder under a path.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;

namespace Braritor.Util
{
    public static class Folder
    {
        public static bool Exists(string target)
        {
            return Directory.Exists(target);
        }

        public static string GetFolderName(string source)
        {
            return Path.GetDirectoryName(source);
        }

        public static string GetName(string source)
        {
            return Path.GetFileName(source);
        }


        /// <summary>
        /// Returns IsExists without changing anything when the folder is already there. Otherwise
        /// it creates the folder, along with any missing parents, and checks afterwards that it
        /// exists.
        /// </summary>
        public static FolderResults Create(string name)
        {
            try
            {
                if (Exists(name))
                {
                    return FolderResults.IsExists;
                }
                else
                {
                    Directory.CreateDirectory(name);
                    return Exists(name) ? FolderResults.Success : FolderResults.Failure;
                }
            }
            catch (Exception)
            {
                return FolderResults.Exception;
            }
        }

        /// <summary>
        /// Probes name1, name2 and so on until one is free; a limit of zero or below means no cap.
        /// With name "Data", limit 3 and Data1 and Data2 present, Data3 is created and folder is
        /// "Data3". If Data1 to Data3 all exist, index reaches 4 and OverCount is returned. On an
        /// exception, folder carries the exception message instead of a name.
        /// </summary>
        public static FolderResults Create(string path, string name, int limit, out string folder)
        {
            folder = string.Empty;
            try
            {
                string temp = name;
                int index = 1;
                string dir_p = Path.Combine(path, temp + index);
                // The limit is checked only when it is positive, so the loop stops either at the
                // first free name or at one past the limit.
                while ((0 < limit ? index <= limit : true) && Directory.Exists(dir_p))
                {
                    dir_p = Path.Combine(path, temp + ++index);
                }

                if (0 < limit && index > limit)
                {
                    return FolderResults.OverCount;
                }

                var di = Directory.CreateDirectory(dir_p);
                if (di.Exists)
                {
                    // di.Name is the folder's own name, not its full path.
                    folder = di.Name;
                    return FolderResults.Success;
                }

                return FolderResults.Failure;
            }
            catch (Exception ex)
            {
                folder = ex.Message;
                return FolderResults.Exception;
            }
        }

        public static FolderResults Delete(string target, bool useBIN)
        {
            string message = string.Empty;
            return Delete(target, useBIN, out message);
        }

        /// <summary>
        /// A missing target still returns Success, unlike File.Delete, which reports IsNotExists.
        /// The direct delete is recursive. The recycle-bin path throws when the user cancels, which
        /// is caught and reported as Exception.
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
                        FileSystem.DeleteDirectory(target, UIOption.OnlyErrorDialogs,
                            RecycleOption.SendToRecycleBin,
                            UICancelOption.ThrowException);
                    }
                    else
                    {
                        Directory.Delete(target, true);
                    }
                }

                return FolderResults.Success;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return FolderResults.Exception;
            }
        }


        public static FolderResults Rename(string source, string target, out string message)
        {
            message = string.Empty;
            try
            {
                // The comparison ignores case, so a rename that changes only letter case returns
                // NotModify.
                if (source.Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    return FolderResults.NotModify;
                }

                if (Exists(target))
                {
                    return FolderResults.IsExists;
                }

                Directory.Move(source, target);

                return Exists(target) ? FolderResults.Success : FolderResults.Failure;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return FolderResults.Exception;
            }
        }

        /// <summary>
        /// Lists only the files directly in the folder. Like TotalSize, these methods throw if the
        /// folder is missing rather than returning a result code.
        /// </summary>
        public static FileInfo[] GetFiles(string target)
        {
            return new DirectoryInfo(target).GetFiles();
        }

        public static FileInfo[] GetFiles(string target, string pattern)
        {
            return new DirectoryInfo(target).GetFiles(pattern);
        }

        public static FileInfo[] GetFiles(string target, System.IO.SearchOption option)
        {
            return new DirectoryInfo(target).GetFiles("*.*", option);
        }

        /// <summary>
        /// Sums the sizes of the files directly in the folder, without counting subfolders; an
        /// empty folder gives 0.
        /// </summary>
        public static long TotalSize(string target)
        {
            return new DirectoryInfo(target).GetFiles().Sum(f => f.Length);
        }
    }
}

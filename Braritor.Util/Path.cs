/*
 * Exposes a few System.IO.Path operations under the same class name in this namespace, each
 * passing its argument straight through; the calls are fully qualified because this class would
 * otherwise hide System.IO.Path here.
 */
using System.IO;

namespace Braritor.Util
{
    public static class Path
    {
        public static string Combine(params string[] paths)
        {
            return System.IO.Path.Combine(paths);
        }

        public static string GetDirectoryName(string path)
        {
            return System.IO.Path.GetDirectoryName(path);
        }

        public static string GetFileName(string path)
        {
            return System.IO.Path.GetFileName(path);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return System.IO.Path.GetFileNameWithoutExtension(path);
        }

        public static string GetExtension(string path)
        {
            return System.IO.Path.GetExtension(path);
        }
    }
}

/*
 * Exercises the File and Folder helpers against a fresh temporary folder per test. xUnit creates a
 * new instance for each test, so _Root is unique, and it calls Dispose afterwards to delete that
 * folder. _Write asserts success so that each later step can rely on the file existing. The
 * helpers report through FileResults and FolderResults codes, and most assertions check those
 * codes before looking at the disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Braritor.Util;
using Xunit;
using File = Braritor.Util.File;
using Path = System.IO.Path;

namespace Braritor.Tests.Util
{
    public class FileFolderTests : IDisposable
    {
        private readonly string _Root = Path.Combine(Path.GetTempPath(), "util-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Folder.Delete(_Root, false);
        }

        private string _Write(string name, string text)
        {
            var path = Path.Combine(_Root, name);
            Assert.Equal(FileResults.Success, File.Write(path, text));
            return path;
        }

        [Fact]
        public void Write_CreatesFolder_AndReadsBack()
        {
            // The sub folder does not exist yet, so Write has to create it.
            var path = _Write("sub/a.txt", "한글 text");

            Assert.Equal("한글 text", File.Read(path));
            // The byte overload returns the file as stored, UTF-8 BOM first, and accepts a name
            // starting with a backslash joined to the folder.
            Assert.Equal(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("한글 text")),
                File.Read(Path.Combine(_Root, "sub"), "\\a.txt", out var error));
            Assert.Equal(string.Empty, error);
            // For a missing file, the byte overload gives null plus an error text, while the text
            // overload gives an empty string.
            Assert.Null(File.Read(_Root, "none.txt", out error));
            Assert.Equal("Not exist file = none.txt", error);
            Assert.Equal(string.Empty, File.Read(Path.Combine(_Root, "none.txt")));
            Assert.Equal(FileResults.Success, File.Write(Path.Combine(_Root, "b.bin"), new byte[] {1, 2}));
            Assert.Equal(new byte[] {1, 2}, File.Read(_Root, "b.bin", out error));
        }

        [Fact]
        public void Read_FileThatCannotBeOpenedForWriting()
        {
            var path = _Write("ro.txt", "read only");
            System.IO.File.SetAttributes(path, FileAttributes.ReadOnly);
            Assert.Equal("read only", File.Read(path));

            // root는 읽기 전용 속성을 넘어 쓰기로 열 수 있으므로, 쓰기로 열리지 않는 sysfs 파일로도 본다.
            const string sys = "/sys/devices/system/cpu/online";
            // Guarded by Exists, so the sysfs check is skipped where that file is absent.
            if (System.IO.File.Exists(sys))
            {
                Assert.NotEmpty(File.Read(sys));
                Assert.Equal(System.IO.File.ReadAllText(sys), File.Read(sys));
            }
        }

        /// <summary>
        /// With the third argument true, the script is compacted: comments, blank lines and spaces
        /// around operators and punctuation are removed, while quoted strings, template literals
        /// and regex literals stay as written. In row 5, "b + +c" becomes "b+ +c" because "b++c"
        /// would read as an increment. In row 6, the slash after a++ is division, not the start of
        /// a regex.
        /// </summary>
        [Theory]
        [InlineData("var a = 1 + 2;  // sum\r\n\r\n  if (a > 2) {\r\n    b = [a , 3];\r\n  }\r\n",
            "var a=1+2;\r\nif(a > 2){\r\nb=[a,3];\r\n}")]
        [InlineData("s = 'a , b' + \"x = y\"; t = `p : q`", "s='a , b'+\"x = y\"; t=`p : q`")]
        [InlineData("s = \"// no\"; /* c */ t = { k : 1 };", "s=\"// no\"; t={k:1};")]
        [InlineData("a = 1 /* x\n y */ b = c", "a=1\nb=c")]
        [InlineData("a = b + +c - -d / /r e/.exec(x) * 2", "a=b+ +c- -d/ /r e/.exec(x)*2")]
        [InlineData("x = a++ / 2 / b", "x=a++/2/b")]
        [InlineData("x = /=/g , y = `a //\n  b`\n\n  return /a b/.test(s) ? 1 : 2",
            "x=/=/g,y=`a //\n  b`\nreturn /a b/.test(s)? 1:2")]
        public void WriteCompacted_DropsCommentsAndSpaces_KeepsMeaning(string script, string expected)
        {
            var path = Path.Combine(_Root, "s.js");

            Assert.Equal(FileResults.Success, File.Write(path, script, true));

            Assert.Equal(expected, File.Read(path));
        }

        [Fact]
        public void CopyRenameDelete()
        {
            var a = _Write("a.txt", "A");
            var b = _Write("b.txt", "B");
            var c = Path.Combine(_Root, "new", "c.txt");

            // Copy(a, c) fails while c's folder is missing but Copy(a, c, true, false) succeeds,
            // so the third argument lets Copy create folders. Copy(a, b, false, true) succeeds
            // where Copy(a, b) gave IsExists, so the fourth argument allows overwriting.
            Assert.Equal(FileResults.IsExists, File.Copy(a, b));
            Assert.Equal(FileResults.FolderNotExists, File.Copy(a, c));
            Assert.Equal(FileResults.Success, File.Copy(a, c, true, false));
            Assert.Equal(FileResults.Success, File.Copy(a, b, false, true));
            Assert.Equal("A", File.Read(b));

            // The upper-cased path is treated as the same name, so the comparison ignores case.
            Assert.Equal(FileResults.NotModify, File.Rename(a, a.ToUpper(), false, out _));
            Assert.Equal(FileResults.IsExists, File.Rename(a, b, false, out _));
            var d = Path.Combine(_Root, "d.txt");
            Assert.Equal(FileResults.Success, File.Rename(a, d, false, out _));
            Assert.False(File.Exists(a));
            // a has already been renamed away, so renaming it again gives Exception and a
            // non-empty message.
            Assert.Equal(FileResults.Exception, File.Rename(a, Path.Combine(_Root, "e.txt"), false, out var message));
            Assert.NotEmpty(message);

            // File.Delete reports through FolderResults, and a second delete of the same file
            // gives IsNotExists.
            Assert.Equal(FolderResults.Success, File.Delete(d, false, out _));
            Assert.False(File.Exists(d));
            Assert.Equal(FolderResults.IsNotExists, File.Delete(d, false, out _));
        }

        [Fact]
        public void FolderCreate_PlainAndNumbered()
        {
            Assert.Equal(FolderResults.Success, Folder.Create(Path.Combine(_Root, "p")));
            Assert.Equal(FolderResults.IsExists, Folder.Create(Path.Combine(_Root, "p")));

            // Numbered creation appends the next free number to "n", up to the count of 2. The
            // third call gives OverCount and creates nothing, while a count of 0 lifts the limit
            // and gives n3.
            Assert.Equal(FolderResults.Success, Folder.Create(_Root, "n", 2, out var folder));
            Assert.Equal("n1", folder);
            Assert.Equal(FolderResults.Success, Folder.Create(_Root, "n", 2, out folder));
            Assert.Equal("n2", folder);
            Assert.Equal(FolderResults.OverCount, Folder.Create(_Root, "n", 2, out folder));
            Assert.False(Folder.Exists(Path.Combine(_Root, "n3")));
            Assert.Equal(FolderResults.Success, Folder.Create(_Root, "n", 0, out folder));
            Assert.Equal("n3", folder);
        }

        [Fact]
        public void FolderRenameDelete_FilesAndSize()
        {
            _Write("f/a.txt", "12345");
            _Write("f/b.log", "123");
            _Write("f/s/c.txt", "1");
            var f = Path.Combine(_Root, "f");
            var g = Path.Combine(_Root, "g");

            Assert.Equal(2, Folder.GetFiles(f).Length);
            Assert.Equal("a.txt", Assert.Single(Folder.GetFiles(f, "*.txt")).Name);
            Assert.Equal(3, Folder.GetFiles(f, SearchOption.AllDirectories).Length);
            // 14 = (5 + 3) + (3 + 3): a.txt and b.log with one BOM each. s/c.txt sits in the
            // subfolder and is not counted.
            Assert.Equal(5 + 3 + 2 * 3, Folder.TotalSize(f)); // UTF-8 BOM 3 bytes each

            Assert.Equal(FolderResults.NotModify, Folder.Rename(f, f, out _));
            Assert.Equal(FolderResults.Success, Folder.Rename(f, g, out _));
            Assert.False(Folder.Exists(f));
            // f no longer exists, yet the result is IsExists because g exists, so the target check
            // comes before the source check.
            Assert.Equal(FolderResults.IsExists, Folder.Rename(f, g, out _));
            // A missing source with a free target gives Exception.
            Assert.Equal(FolderResults.Exception, Folder.Rename(f, Path.Combine(_Root, "h"), out _));

            Assert.Equal(FolderResults.Success, Folder.Delete(g, false, out _));
            Assert.False(Folder.Exists(g));
        }
    }
}

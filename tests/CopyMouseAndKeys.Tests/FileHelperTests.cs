using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CopyMouseAndKeys.Tests
{
    public class FileHelperTests
    {
        [Fact]
        public void WritesAndReadsTextFiles()
        {
            // Creates an empty file, so the first write overwrites an existing file.
            string path = Path.GetTempFileName();
            FileHelper.WriteOverFile(path, "旧内容");
            FileHelper.WriteOverFile(path, "[参数]");
            FileHelper.WriteFile(path, "");
            FileHelper.WriteFile(path, "第一行");
            FileHelper.WriteFile(path, "a[1");

            // WriteOverFile replaces the content and WriteFile appends one line. CRLF is
            // normalised before comparing.
            Assert.Equal("[参数]\n\n第一行\na[1\n", FileHelper.ReadAllContent(path).Replace("\r\n", "\n"));
            // The blank line and the [参数] line are left out, but a[1 is kept.
            Assert.Equal(new List<string> { "第一行", "a[1" }, FileHelper.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void MissingFileGivesNullOrThrows()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.Null(FileHelper.ReadAllContent(path));
            Assert.Throws<FileNotFoundException>(() => FileHelper.ReadAllText(path));
        }
    }
}

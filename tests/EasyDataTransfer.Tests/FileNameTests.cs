/*
 * Checks the Utilities file-name helpers: which names are refused, how a leading "..\" is cleaned,
 * and where a conflict number goes.
 */
using System.IO;
using Xunit;

namespace EasyDataTransfer.Tests
{
    public class FileNameTests
    {
        static FileNameTests()
        {
            // The static constructor points the per-user folders at the scratch home before any
            // test in the class runs.
            TestHome.Use();
        }

        [Fact]
        public void NamesOfDotsAndSpacesAreRefusedAndLeadingBackslashesKept()
        {
            Assert.False(Utilities.isLegalFileName("..."));
            Assert.False(Utilities.isLegalFileName(" "));
            Assert.True(Utilities.isLegalFileName("a.txt"));
            Assert.Equal(@"\a.txt", Utilities.GetLegalFilename(@"\a.txt"));
            // The ".." part is dropped, but the backslash after it stays.
            Assert.Equal(@"\b\c", Utilities.GetLegalFilename(@"..\b\c"));
        }

        [Fact]
        public void ConflictNumberGoesIntoTheFileNameNotADottedFolder()
        {
            string folder = Path.Combine(TestHome.Path, "127.0.0.1_user");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "IMG0001"), "");
            File.WriteAllText(Path.Combine(folder, "a.jpg"), "");

            // With no extension, "(1)" goes at the very end.
            Assert.Equal(Path.Combine(folder, "IMG0001") + "(1)", Utilities.checkNameConflict(Path.Combine(folder, "IMG0001")));
            // With an extension, the number goes before the dot.
            Assert.Equal(Path.Combine(folder, "a(1).jpg"), Utilities.checkNameConflict(Path.Combine(folder, "a.jpg")));
        }
    }
}

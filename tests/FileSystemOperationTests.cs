/*
 * Exercises the FileSystemOperation helpers against real files and folders in a TempDir, which
 * builds paths with File(relative) and is disposed at the end of each test. Each test arranges
 * files with System.IO, calls the helpers, and checks two things: the returned codes or sentinel
 * strings such as 1/0, 0/-1/-2, "NONE" and "SHORT", and what ends up on disk. Some tests reach
 * beyond the temporary folder. The hash test needs a tmp folder and a log beside the running
 * program and removes them in finally. The process test copies /bin/sleep, so it needs a Unix-like
 * host with chmod.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Common.Tests
{
    public class FileSystemOperationTests
    {
        [Fact]
        public void CopiesMovesRenamesAndDeletes()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("a.txt"), "alpha");
                Directory.CreateDirectory(dir.File("src/sub"));
                File.WriteAllText(dir.File("src/one.txt"), "1");
                File.WriteAllText(dir.File("src/sub/two.txt"), "2");

                // FileCopy returns 1 when it copies; b.txt does not exist yet here.
                Assert.Equal(1, FileSystemOperation.FileCopy(dir.File("a.txt"), dir.File("b.txt")));
                Assert.Equal("alpha", File.ReadAllText(dir.File("b.txt")));
                // With overwrite set to false and b.txt already present, the result is 0 and no
                // exception escapes.
                Assert.Equal(0, FileSystemOperation.FileCopy(dir.File("a.txt"), dir.File("b.txt"), false));
                // A missing source also gives 0.
                Assert.Equal(0, FileSystemOperation.FileCopy(dir.File("none.txt"), dir.File("c.txt")));
                // The file name is taken after the last backslash, as a Windows caller writes it.
                Assert.Equal(1, FileSystemOperation.CopyFileNum(dir.Path + "\\a.txt", dir.File("aim/deep")));
                // CopyFileNum creates the missing folders aim/deep and keeps the source file's own
                // name.
                Assert.Equal("alpha", File.ReadAllText(dir.File("aim/deep/a.txt")));
                // CopyFile takes a target folder and a new file name separately.
                FileSystemOperation.CopyFile(dir.Path + "\\a.txt", dir.File("aim"), "renamed.txt");
                Assert.True(File.Exists(dir.File("aim/renamed.txt")));
                // A missing source gives 0 here as well.
                Assert.Equal(0, FileSystemOperation.CopyFileNum(dir.Path + "\\none.txt", dir.File("aim")));

                // CopyFolder recreates the subfolder structure, so two.txt lands in tree/sub.
                FileSystemOperation.CopyFolder(dir.File("src"), dir.File("tree"));
                Assert.Equal("2", File.ReadAllText(dir.File("tree/sub/two.txt")));
                // CopyFolderFile flattens the tree: files from every level go straight into the
                // target, and no subfolder is made.
                FileSystemOperation.CopyFolderFile(dir.File("src"), dir.File("flat"));
                Assert.True(File.Exists(dir.File("flat/one.txt")) && File.Exists(dir.File("flat/two.txt")));
                Assert.False(Directory.Exists(dir.File("flat/sub")));

                FileSystemOperation fso = new FileSystemOperation();
                // FileRename takes the folder, the old name and the new name. It returns 1 even
                // though a.txt already exists, and b.txt is gone afterwards.
                Assert.Equal(1, fso.FileRename(dir.Path, "b.txt", "a.txt"));
                Assert.False(File.Exists(dir.File("b.txt")));
                // Renaming a missing file returns 0.
                Assert.Equal(0, fso.FileRename(dir.Path, "b.txt", "c.txt"));

                // DeleteFDWithoutSelf empties the folder but keeps the folder itself.
                FileSystemOperation.DeleteFDWithoutSelf(dir.File("tree"));
                Assert.True(Directory.Exists(dir.File("tree")));
                Assert.Empty(Directory.GetFileSystemEntries(dir.File("tree")));
                // DeleteFile accepts a folder path as well as a file path.
                FileSystemOperation.DeleteFile(dir.File("tree"));
                FileSystemOperation.DeleteFile(dir.File("a.txt"));
                Assert.False(Directory.Exists(dir.File("tree")) || File.Exists(dir.File("a.txt")));

                // Both missing levels are created in one call.
                FileSystemOperation.CreateFolderIfNotExist(dir.File("made/here"));
                Assert.True(Directory.Exists(dir.File("made/here")));
                // getFatherPath returns the parent with no trailing separator; for the root "/" it
                // returns an empty string.
                Assert.Equal(dir.File("made"), FileSystemOperation.getFatherPath(dir.File("made/here")));
                Assert.Equal("", FileSystemOperation.getFatherPath("/"));
            }
        }

        [Fact]
        public void FindsTheEncodingFromTheBytes()
        {
            using (TempDir dir = new TempDir())
            {
                // WriteFile creates the missing "new" folder and takes the encoding by name.
                FileSystemOperation.WriteFile(dir.File("new/u8.txt"), "第一行\r\n\r\n第二行", "utf-8");
                Assert.Equal(Encoding.UTF8, FileSystemOperation.GetFileType(dir.File("new/u8.txt")));
                // ReadSingleFile returns only the first line.
                Assert.Equal("第一行", FileSystemOperation.ReadSingleFile(dir.File("new/u8.txt")));
                // ReadMultiFileToList leaves out the blank line between the two text lines.
                Assert.Equal(new List<string> { "第一行", "第二行" }, FileSystemOperation.ReadMultiFileToList(dir.File("new/u8.txt")));
                // ReadMultiFileToStr puts the separator after every line, the blank one included:
                // three lines give "第一行|", "|" and "第二行|". The text comes back right although
                // GB2312 is named, so here the named encoding does not decide the decoding.
                Assert.Equal("第一行||第二行|", FileSystemOperation.ReadMultiFileToStr(dir.File("new/u8.txt"), "GB2312", "|"));

                // "unicode" names UTF-16 little endian, which GetFileType reports as
                // Encoding.Unicode.
                FileSystemOperation.WriteFile(dir.File("u16.txt"), "Abc", "unicode");
                Assert.Equal(Encoding.Unicode, FileSystemOperation.GetFileType(dir.File("u16.txt")));
                Assert.Equal("Abc", FileSystemOperation.ReadSingleFile(dir.File("u16.txt")));
                // The bytes FE FF are the big-endian UTF-16 byte order mark, followed by "A" and
                // "b".
                File.WriteAllBytes(dir.File("be.txt"), new byte[] { 0xFE, 0xFF, 0x00, 0x41, 0x00, 0x62 });
                Assert.Equal(Encoding.BigEndianUnicode, FileSystemOperation.GetFileType(dir.File("be.txt")));
                Assert.Equal("Ab", FileSystemOperation.ReadSingleFile(dir.File("be.txt")));
                // GBK bytes are no UTF-8, so the system's default encoding is taken.
                File.WriteAllBytes(dir.File("gbk.txt"), new byte[] { 0xD6, 0xD0, 0xCE, 0xC4 });
                Assert.Equal(Encoding.Default, FileSystemOperation.GetFileType(dir.File("gbk.txt")));

                // A missing file gives empty results rather than an exception, for all three
                // readers.
                Assert.Equal("", FileSystemOperation.ReadSingleFile(dir.File("none.txt")));
                Assert.Empty(FileSystemOperation.ReadMultiFileToList(dir.File("none.txt")));
                Assert.Equal("", FileSystemOperation.ReadMultiFileToStr(dir.File("none.txt")));
            }
        }

        [Fact]
        public void ListsAFolderTreeAsOneLine()
        {
            using (TempDir dir = new TempDir())
            {
                Directory.CreateDirectory(dir.File("sub"));
                File.WriteAllText(dir.File("a.txt"), "");
                File.WriteAllText(dir.File("sub/b.txt"), "");
                // Files are marked [F] and folders [P], each entry followed by "-". The contents
                // of sub follow right after its [P] entry.
                Assert.Equal("[F]a.txt-[P]sub-[F]b.txt-", new FileSystemOperation().ReadFoldList(dir.Path));
                // A missing folder gives an empty string.
                Assert.Equal("", new FileSystemOperation().ReadFoldList(dir.File("none")));
            }
        }

        [Fact]
        public void KeepsKeyValueData()
        {
            using (TempDir dir = new TempDir())
            {
                string data = dir.File("sim.dat");
                // Writing to a missing file creates it and returns 1.
                Assert.Equal(1, FileSystemOperation.SetValueToSimDataFile(data, "name", "Bob"));
                // Lines are added by hand in the same key:value form, one with an empty value.
                File.AppendAllText(data, "age:\r\nk1:1\r\n");
                FileSystemOperation.SetValueToSimDataFile(data, "NAME", "Al");
                FileSystemOperation.SetValueToSimDataFile(data, "age", "30");
                Assert.Equal("Al", FileSystemOperation.GetValueFromSimDataFile(data, "Name"));
                Assert.Equal("30", FileSystemOperation.GetValueFromSimDataFile(data, "age"));
                // An unknown key gives an empty string.
                Assert.Equal("", FileSystemOperation.GetValueFromSimDataFile(data, "none"));
                // Only the value changes, even where the key holds the old value's text.
                FileSystemOperation.SetValueToSimDataFile(data, "k1", "2");
                // Each key keeps a single line in its original place, so updates add no
                // duplicates.
                Assert.Equal(new List<string> { "name:Al", "age:30", "k1:2" }, FileSystemOperation.ReadMultiFileToList(data));
            }
        }

        [Fact]
        public void TellsTheFileTypeFromTheFirstBytes()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllBytes(dir.File("z.bin"), new byte[] { 0x50, 0x4B, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 });
                // GetFileHexCode reads the first 16 bytes as two uppercase hex digits each, so the
                // 17th byte (17) is left out.
                string code = FileSystemOperation.GetFileHexCode(dir.File("z.bin"));
                Assert.Equal("504B030405060708090A0B0C0D0E0F10", code);
                File.WriteAllText(dir.File("short.txt"), "tiny");
                // A 4-byte file is shorter than 16 bytes and gives "SHORT"; a missing file gives
                // "NONE".
                Assert.Equal("SHORT", FileSystemOperation.GetFileHexCode(dir.File("short.txt")));
                Assert.Equal("NONE", FileSystemOperation.GetFileHexCode(dir.File("none")));
                FileSystemOperation fso = new FileSystemOperation();
                // The code is the first two bytes written in decimal and joined: 0x50 is 80 and
                // 0x4B is 75, giving "8075". Several names can share one code.
                Assert.Equal("ZIP,XLSX,PPTX,MMAP", fso.ExtensionCodeToName("8075"));
                // 137 and 80 are the decimal values of the PNG signature's first two bytes, 0x89
                // and 0x50.
                Assert.Equal("PNG", fso.ExtensionCodeToName("13780"));
                // A code with no entry gives "NONE".
                Assert.Equal("NONE", fso.ExtensionCodeToName("1"));
            }
        }

        [Fact]
        public void TellsPictureFacts()
        {
            using (TempDir dir = new TempDir())
            {
                // 4 x 3 pixels at 72 dpi, blue but for a red top left and a green bottom right.
                File.WriteAllBytes(dir.File("p.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAACXBIWXMAAAsTAAALEwEAmpwYAAAAFUlEQVR42mP4zwAE/2EIwULm/GcAAOBGC/XxewZrAAAAAElFTkSuQmCC"));
                FileSystemOperation fso = new FileSystemOperation();
                // GetPicSizeStr builds "W" + width + "H" + height + "S" + the file length in
                // bytes.
                Assert.Equal("W4H3S" + new FileInfo(dir.File("p.png")).Length, fso.GetPicSizeStr(dir.File("p.png")));
                // Five sampled points appear as index#RRGGBB, joined by "_".
                Assert.Equal("0#0000FF_1#0000FF_2#FF0000_3#0000FF_4#00FF00", fso.GetPicColorStr(dir.File("p.png")));
                // (3, 2) is the bottom-right pixel of the 4 x 3 picture.
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), fso.GetPicPointColor(dir.File("p.png"), 3, 2).ToArgb());
                // x = 4 lies outside a 4-pixel width, and the fixed colour ARGB(1, 2, 3) comes
                // back instead of an exception.
                Assert.Equal(Color.FromArgb(1, 2, 3), fso.GetPicPointColor(dir.File("p.png"), 4, 0));
                // The third argument compares to one decimal place.
                Assert.Equal(72f, fso.getImgResolution(dir.File("p.png")), 1);
                Assert.Equal(new Size(4, 3), fso.FileToBitmap(dir.File("p.png")).Size);

                File.WriteAllText(dir.File("t.png"), "this is no picture, only text");
                // A file that is not a picture gives "0000" for its size string. Every colour
                // becomes "GGGGGG", which cannot be valid hex, and the bitmap is null.
                Assert.Equal("0000", fso.GetPicSizeStr(dir.File("t.png")));
                Assert.Equal("0#GGGGGG_1#GGGGGG_2#GGGGGG_3#GGGGGG_4#GGGGGG", fso.GetPicColorStr(dir.File("t.png")));
                Assert.Null(fso.FileToBitmap(dir.File("t.png")));
                Assert.Null(fso.FileToBitmap(dir.File("none.png")));
                // A missing file reports a resolution of 0.
                Assert.Equal(0f, fso.getImgResolution(dir.File("none.png")));
            }
        }

        [Fact]
        public void TellsFileFacts()
        {
            using (TempDir dir = new TempDir())
            {
                File.WriteAllText(dir.File("abc.txt"), "abc");
                FileSystemOperation fso = new FileSystemOperation();
                // GetFileSize returns the byte count as text and GetFilenSize as a number; a
                // missing file gives "0" and 0.
                Assert.Equal("3", fso.GetFileSize(dir.File("abc.txt")));
                Assert.Equal(3, fso.GetFilenSize(dir.File("abc.txt")));
                Assert.Equal("0", fso.GetFileSize(dir.File("none")));
                Assert.Equal(0, fso.GetFilenSize(dir.File("none")));
                // Backdating by three days and one minute keeps the whole-day count at 3.
                File.SetLastWriteTime(dir.File("abc.txt"), DateTime.Now.AddDays(-3).AddMinutes(-1));
                // With a second argument of 1 the span is counted in whole days.
                Assert.Equal(3, fso.getFileModiSpanTime(dir.File("abc.txt"), 1));
                // The default span is in seconds; the 120-second margin covers the extra minute
                // plus the time the test takes to run.
                Assert.InRange(fso.getFileModiSpanTime(dir.File("abc.txt")), 3 * 86400, 3 * 86400 + 120);
                // For a missing file, the modification time comes back as about one year before
                // now.
                Assert.InRange(fso.getFileModiTime(dir.File("none")), DateTime.Now.AddDays(-365).AddMinutes(-1), DateTime.Now.AddDays(-364));

                Assert.False(FileSystemOperation.IsFileInUse(dir.File("abc.txt")));
                using (new FileStream(dir.File("abc.txt"), FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // While this stream holds the file with only read sharing, the file counts as
                    // in use; once the stream is closed it does not.
                    Assert.True(FileSystemOperation.IsFileInUse(dir.File("abc.txt")));
                }
                // A missing file is not reported as in use.
                Assert.False(FileSystemOperation.IsFileInUse(dir.File("none")));
            }
        }

        [Fact]
        public void HashesAFileThroughTheTmpFolderBesideTheProgram()
        {
            // The program here is the test host, so its folder gets the tmp folder and the log
            // uplog5.rar for the test's length.
            string tmp = Path.Combine(Application.StartupPath, "tmp");
            // The log sits beside the program, outside the temporary folder.
            string log = Path.Combine(Application.StartupPath, "uplog5.rar");
            // Whether the log existed beforehand is recorded, so that finally deletes only a log
            // this test created.
            bool hadLog = File.Exists(log);
            using (TempDir dir = new TempDir())
            {
                try
                {
                    File.WriteAllText(dir.File("abc.txt"), "abc");
                    // The tmp folder must not exist at first; without it the result is an error
                    // string instead of a hash.
                    Assert.False(Directory.Exists(tmp));
                    Assert.Equal("ERROR6LANZXRD863170666TL89945166", FileSystemOperation.GetMD5FromFile(dir.File("abc.txt")));
                    Directory.CreateDirectory(tmp);
                    // With tmp present, the result is the uppercase hex MD5 of "abc".
                    Assert.Equal("900150983CD24FB0D6963F7D28E17F72", FileSystemOperation.GetMD5FromFile(dir.File("abc.txt")));
                    // Nothing is left behind in tmp after hashing.
                    Assert.Empty(Directory.GetFiles(tmp));
                    // The log gains an entry labelled VAL that holds six characters from inside
                    // the hash.
                    Assert.Contains("_VAL_0983CD", File.ReadAllText(log));
                    // A missing file gives a different error string.
                    Assert.Equal("ERRORNOFILERD863951666TL89945166", FileSystemOperation.GetMD5FromFile(dir.File("none")));
                }
                finally
                {
                    // Cleanup runs even when an assertion fails, so later runs again start without
                    // tmp.
                    if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
                    if (!hadLog) File.Delete(log);
                }
            }
        }

        [Fact]
        public void WritesAndReadsBytes()
        {
            using (TempDir dir = new TempDir())
            {
                FileSystemOperation fso = new FileSystemOperation();
                // Bytes2File returns 0 on success.
                Assert.Equal(0, fso.Bytes2File(dir.File("b.bin"), new byte[] { 1, 2, 3, 4 }));
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, fso.File2Bytes(dir.File("b.bin")));
                // A shorter content replaces the file whole.
                Assert.Equal(0, fso.Bytes2File(dir.File("b.bin"), new byte[] { 9 }));
                Assert.Equal(new byte[] { 9 }, fso.File2Bytes(dir.File("b.bin")));
                // An empty array gives -1.
                Assert.Equal(-1, fso.Bytes2File(dir.File("e.bin"), new byte[0]));
                // A missing folder gives -2; unlike WriteFile, Bytes2File does not create folders.
                Assert.Equal(-2, fso.Bytes2File(dir.File("no/such/folder/b.bin"), new byte[] { 1 }));
                // A missing file reads as an empty array.
                Assert.Empty(fso.File2Bytes(dir.File("none")));
            }
        }

        [Fact]
        public void FindsAndEndsProgramsByName()
        {
            using (TempDir dir = new TempDir())
            {
                // The random suffix keeps the name from matching another running process.
                string name = "cmnsleep" + new Random().Next(1000, 9999);
                File.Copy("/bin/sleep", dir.File(name));
                // chmod makes sure the copy is executable before it is started.
                Process.Start("chmod", "+x " + dir.File(name)).WaitForExit();
                Process sleeper = Process.Start(dir.File(name), "30");
                try
                {
                    // The pause gives the new process time to appear in the process list.
                    System.Threading.Thread.Sleep(300);
                    // The name still matches with surrounding spaces and in upper case, so the
                    // comparison trims and ignores case.
                    Assert.True(FileSystemOperation.FindRunApp(" " + name.ToUpper() + " "));
                    // CloseRunApp ends the process found by name; the next line waits up to five
                    // seconds for it to exit.
                    FileSystemOperation.CloseRunApp(name);
                    Assert.True(sleeper.WaitForExit(5000));
                    Assert.False(FileSystemOperation.FindRunApp(name));
                    Assert.False(FileSystemOperation.FindRunApp("x"));
                    // An unrelated name and a null name both give false rather than throwing.
                    Assert.False(FileSystemOperation.FindRunApp(null));
                }
                finally
                {
                    // The sleeper is killed if it is still running, so no process outlives a
                    // failed test.
                    if (!sleeper.HasExited) sleeper.Kill();
                }
            }
        }

        [Fact]
        public void FindsNoWindowForAnUnknownTitle()
        {
            // A title with a fresh GUID matches no window, and FindWindow returns IntPtr.Zero.
            Assert.Equal(IntPtr.Zero, FileSystemOperation.FindWindow("no window has this title " + Guid.NewGuid()));
            // CloseWindow returns without throwing when no window matches.
            FileSystemOperation.CloseWindow("no window has this title " + Guid.NewGuid());
        }

        [Fact]
        public void ZipsAndUnzips()
        {
            using (TempDir dir = new TempDir())
            {
                Directory.CreateDirectory(dir.File("docs/sub"));
                File.WriteAllText(dir.File("docs/a.txt"), "alpha");
                File.WriteAllText(dir.File("docs/sub/b.txt"), "beta");
                // ZipPath accepts a folder as well as a single file.
                FileSystemOperation.ZipPath(dir.File("docs"), dir.File("docs.zip"));
                FileSystemOperation.ZipPath(dir.File("docs/a.txt"), dir.File("one.zip"));
                FileSystemOperation fso = new FileSystemOperation();
                // Unzipping recreates the subfolder.
                fso.UnZipFile(dir.File("docs.zip"), dir.File("out"));
                Assert.Equal("beta", File.ReadAllText(dir.File("out/sub/b.txt")));
                fso.UnZipFile(dir.File("one.zip"), dir.File("one"));
                // A zipped single file lands directly in the target folder.
                Assert.Equal("alpha", File.ReadAllText(dir.File("one/a.txt")));
                // Without the password nothing is extracted.
                FileSystemOperation.ZipPath(dir.File("docs/a.txt"), dir.File("locked.zip"), "secret");
                // Without the password no exception escapes; the file simply is not extracted.
                fso.UnZipFile(dir.File("locked.zip"), dir.File("locked"));
                Assert.False(File.Exists(dir.File("locked/a.txt")));
                // An entry that climbs out of the target folder is passed over.
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                {
                    // The zip library is used directly here to build an entry whose path starts
                    // with "../".
                    zip.AddEntry("../evil.txt", "x");
                    zip.AddEntry("good.txt", "y");
                    zip.Save(dir.File("slip.zip"));
                }
                fso.UnZipFile(dir.File("slip.zip"), dir.File("slip"));
                Assert.True(File.Exists(dir.File("slip/good.txt")));
                // evil.txt would appear in the temporary folder itself if the "../" path were
                // followed.
                Assert.False(File.Exists(dir.File("evil.txt")));
            }
        }

        [Fact]
        public void BuildsOfficeRelationshipPaths()
        {
            // GetRelsFile puts a _rels folder beside the part and appends ".rels"; the doubled
            // slash disappears. Slashes are unified before comparing, since the result's
            // separators are not fixed.
            Assert.Equal(@"C:\doc\word\_rels\document.xml.rels", FileSystemOperation.GetRelsFile("C:/doc/word//document.xml").Replace('/', '\\'));
            Assert.Equal("C:/media/a.png", FileSystemOperation.GetTargetFile(@"C:\doc\word\_rels\document.xml.rels", "file:///C:/media/a.png"));
            // A bare name such as "a.b" gives "0".
            Assert.Equal("0", FileSystemOperation.GetTargetFile(@"C:\doc\word\_rels\document.xml.rels", "a.b"));
        }

        [Fact]
        public void WritesALogAndClearsItPast10000Bytes()
        {
            using (TempDir dir = new TempDir())
            {
                FileSystemOperation.WriteLog(dir.File("app.log"), "LBL", "first");
                // Each line ends with the label and the message, joined by underscores.
                Assert.EndsWith("_LBL_first", File.ReadAllLines(dir.File("app.log"))[0]);
                FileSystemOperation.WriteLog(dir.File("app.log"), "LBL", new string('x', 9000));
                // A log of about 9000 bytes is kept.
                Assert.True(new FileInfo(dir.File("app.log")).Length > 9000);
                // Once this write would take the file past 10000 bytes, the file ends up empty,
                // the new message included.
                FileSystemOperation.WriteLog(dir.File("app.log"), "LBL", new string('y', 1000));
                Assert.Equal("", File.ReadAllText(dir.File("app.log")));
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Common.Tests
{
    public class OtherTests
    {
        /// <summary>
        /// The cmd.exe stand-in in stubs/, found by walking up from the test's folder.
        /// </summary>
        static string CmdStandIn()
        {
            DirectoryInfo at = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(at.FullName, "stubs", "cmd.sh"))) at = at.Parent;
            return Path.Combine(at.FullName, "stubs", "cmd.sh");
        }

        static string WaitForText(string file, string text)
        {
            for (int i = 0; i < 100 && !(File.Exists(file) && File.ReadAllText(file).Contains(text)); i++) Thread.Sleep(50);
            return File.ReadAllText(file);
        }

        [Fact]
        public void RunsACommandLine()
        {
            using (TempDir dir = new TempDir())
            {
                // Mono looks the literal name up in the working folder first, and then starts
                // the same name with its backslashes read as folders.
                Directory.CreateDirectory(dir.File("C:/Windows/System32"));
                Process.Start("ln", "-s " + CmdStandIn() + " \"" + dir.File(@"C:\Windows\System32\cmd.exe") + "\"").WaitForExit();
                Process.Start("ln", "-s " + CmdStandIn() + " " + dir.File("C:/Windows/System32/cmd.exe")).WaitForExit();
                new Other().DosCommand("echo hi > out.txt");
                Assert.Equal("hi\n", WaitForText(dir.File("out.txt"), "hi"));
                new Other().DosCommand("echo two >> out.txt");
                Assert.Equal("hi\ntwo\n", WaitForText(dir.File("out.txt"), "two"));
                // Output larger than a pipe holds does not stop the command.
                new Other().DosCommand("seq 1 100000; echo done > big.txt");
                Assert.Equal("done\n", WaitForText(dir.File("big.txt"), "done"));
            }
        }
    }
}

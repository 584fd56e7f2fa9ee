using System;
using System.IO;
using Xunit;

// Several tests change the working folder or the environment, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Common.Tests
{
    /// <summary>
    /// A temp folder of the test's own, made the working folder for the test's length.
    /// </summary>
    public sealed class TempDir : IDisposable
    {
        readonly string m_oldDir;

        public TempDir()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "commontest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            m_oldDir = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Path);
        }

        public string Path { get; private set; }

        public string File(string name)
        {
            return System.IO.Path.Combine(Path, name);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(m_oldDir);
            try { Directory.Delete(Path, true); } catch { }
        }
    }
}

using System;
using System.IO;

namespace Tests
{
    /// <summary>A temporary folder, removed after the test.</summary>
    public class TempFolder : IDisposable
    {
        public string Path { get; } = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(Path, true);
    }
}

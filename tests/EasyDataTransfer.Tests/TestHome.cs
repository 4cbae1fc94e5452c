using System;
using System.IO;

namespace EasyDataTransfer.Tests
{
    /// <summary>
    /// Points the per-user folders (settings file, log) at a scratch folder, so the tests never
    /// touch the settings of a real user.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "edt-tests-" + Guid.NewGuid().ToString("N"));

        public static void Use()
        {
            Directory.CreateDirectory(Path);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path);
        }
    }
}

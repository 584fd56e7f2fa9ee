/*
 * Writes and reads values under a fresh HKEY_CURRENT_USER key through OpertionRegedit, in both
 * calling forms: separate root, subkey and name, or one "root\subkey,name" string. It checks
 * GetRegList and the "NONE" result for missing keys or values, and the key tree is deleted in
 * finally.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace Common.Tests
{
    public class OpertionRegeditTests
    {
        [Fact]
        public void WritesAndReadsValuesUnderTheTestsOwnKey()
        {
            // A GUID in "N" form keeps the key from clashing with real data or earlier runs.
            string sub = @"Software\CommonTests_" + Guid.NewGuid().ToString("N");
            OpertionRegedit reg = new OpertionRegedit();
            try
            {
                reg.SetRegistry("HKEY_CURRENT_USER", sub, "name", "Alice");
                reg.SetRegistry(@"HKEY_CURRENT_USER\" + sub + ",city", "Wuhan");
                // A multi-string value is written directly through Registry, since SetRegistry is
                // given only single strings here.
                Registry.CurrentUser.OpenSubKey(sub, true).SetValue("list", new[] { "a", "b" }, RegistryValueKind.MultiString);
                Assert.Equal("Alice", reg.GetRegistry("HKEY_CURRENT_USER", sub, "name"));
                Assert.Equal("Wuhan", reg.GetRegistry(@"HKEY_CURRENT_USER\" + sub + ",city"));
                // Multi-string items are each followed by "~".
                Assert.Equal("a~b~", reg.GetRegistry("HKEY_CURRENT_USER", sub, "list"));
                // GetRegList lists each value as "name|value": here name, city and list.
                Assert.Equal(3, reg.GetRegList("HKEY_CURRENT_USER", sub).Count);
                Assert.Contains("city|Wuhan", reg.GetRegList("HKEY_CURRENT_USER", sub));
                // A missing subkey gives "NONE".
                Assert.Equal("NONE", reg.GetRegistry("HKEY_CURRENT_USER", sub + @"\missing", "name"));
                // The true argument makes the comparison ignore case.
                Assert.Equal("NONE", reg.GetRegistry("HKEY_CURRENT_USER", sub, "missing"), true);
                // Unlike GetRegistry, GetRegList on a missing subkey throws.
                Assert.ThrowsAny<Exception>(() => reg.GetRegList("HKEY_CURRENT_USER", sub + @"\missing"));
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw if the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(sub, false);
            }
        }
    }
}

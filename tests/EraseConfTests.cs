/*
 * Checks that loading settings when FolderList.conf is missing returns no rows and creates an
 * empty file in the current directory, and that rows written back load unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using eraser;
using Xunit;

namespace Eraser.Tests
{
    [Collection("CurrentDirectory")]
    public class EraseConfTests
    {
        [Fact]
        public void WrittenRowsLoadBackAndAMissingFileIsCreated()
        {
            string dir = EraserTests.NewFolder();
            Environment.CurrentDirectory = dir;
            EraseConf ec = new EraseConf();

            Assert.Empty(ec.loadSettings());
            Assert.True(File.Exists(Path.Combine(dir, "FolderList.conf")));

            List<string[]> rows = new List<string[]>();
            rows.Add(new string[] { "/a", "60", "*.log", "True", "0", "False" });
            rows.Add(new string[] { "/b", "7", "*.*", "False", "1", "True" });
            Assert.True(ec.writeSettings(rows));
            // The appended line starts with #, so loading must drop it; otherwise the loaded list
            // has a third row and the equality check fails.
            File.AppendAllText(Path.Combine(dir, "FolderList.conf"), "#comment\r\n");

            List<string[]> loaded = ec.loadSettings();
            Assert.Equal(rows, loaded);
            Directory.Delete(dir, true);
        }
    }
}

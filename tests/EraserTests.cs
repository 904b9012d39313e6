/*
 * Runs Eraser.exe as a child process against throwaway temp folders and checks both its console
 * output and what is left on disk. The helpers build files of a chosen size and age. The tests
 * cover filtering by name, age and size, recursion with removal of emptied folders, skipping a
 * file that cannot be deleted, and rejecting bad arguments.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Eraser.Tests
{
    public class EraserTests
    {
        static string Run(params string[] args)
        {
            Process p = new Process();
            p.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Eraser.exe");
            // Arguments are joined with spaces, so callers wrap the folder path in quotes to keep
            // a path containing spaces as one argument.
            p.StartInfo.Arguments = string.Join(" ", args);
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.Start();
            // Reading all output before WaitForExit keeps the child from blocking on a full output
            // pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        public static string MakeFile(string path, int bytes, int daysAgo)
        {
            File.WriteAllBytes(path, new byte[bytes]);
            // Backdating the write time sets the file's age, which the /D threshold is checked
            // against.
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-daysAgo));
            return path;
        }

        public static string NewFolder()
        {
            // A GUID in "N" format gives a unique folder name of 32 hex digits with no separators.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ErasesOldFilesRecursivelyBySizeAndRemovesEmptiedFolders()
        {
            string dir = NewFolder();
            string sub = Path.Combine(dir, "sub");
            Directory.CreateDirectory(sub);
            Directory.CreateDirectory(Path.Combine(dir, "empty"));
            MakeFile(Path.Combine(dir, "old.log"), 2048, 100);
            MakeFile(Path.Combine(dir, "small.log"), 10, 100);
            MakeFile(Path.Combine(dir, "new.log"), 2048, 1);
            MakeFile(Path.Combine(dir, "old.txt"), 2048, 100);
            MakeFile(Path.Combine(sub, "old.log"), 2048, 100);

            // The count is 2, dir/old.log and sub/old.log. old.txt fails the *.log filter,
            // small.log fails the size, and new.log at 1 day is younger than 60. sub, once
            // emptied, and the already empty folder are then removed.
            string output = Run("/P:\"" + dir + "\"", "/D:60", "/F:*.log", "/R:yes", "/S:1", "/E:yes");

            Assert.Contains("file deleted 2", output);
            Assert.False(File.Exists(Path.Combine(dir, "old.log")));
            Assert.True(File.Exists(Path.Combine(dir, "small.log")));
            Assert.True(File.Exists(Path.Combine(dir, "new.log")));
            Assert.True(File.Exists(Path.Combine(dir, "old.txt")));
            Assert.False(Directory.Exists(sub));
            Assert.False(Directory.Exists(Path.Combine(dir, "empty")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AFileThatCannotBeDeletedIsSkippedAndNotCounted()
        {
            string dir = NewFolder();
            MakeFile(Path.Combine(dir, "a.log"), 10, 100);
            string locked = MakeFile(Path.Combine(dir, "b.log"), 10, 100);
            MakeFile(Path.Combine(dir, "c.log"), 10, 100);
            // chattr +i sets the Linux immutable attribute, so deleting b.log fails while a.log
            // and c.log, as old as it, are still removed and counted.
            Process.Start("chattr", "+i \"" + locked + "\"").WaitForExit();

            string output = Run("/P:\"" + dir + "\"", "/D:60");

            // The attribute is cleared before the asserts, so that Directory.Delete can remove the
            // folder.
            Process.Start("chattr", "-i \"" + locked + "\"").WaitForExit();
            Assert.Contains("file deleted 2", output);
            Assert.Equal(new[] { locked }, Directory.GetFiles(dir));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void BadArgumentsPrintTheirMessageAndDeleteNothing()
        {
            string dir = NewFolder();
            string old = MakeFile(Path.Combine(dir, "old.log"), 10, 100);

            // Each call lacks or spoils one argument: no /D, a missing folder, a non-numeric age,
            // an unknown switch. Each call must print its message and leave old.log in place.
            Assert.Contains("Usage:", Run("/P:\"" + dir + "\""));
            Assert.Contains("not exists!", Run("/P:\"" + Path.Combine(dir, "missing") + "\"", "/D:60"));
            Assert.Contains("error converting abc to number", Run("/P:\"" + dir + "\"", "/D:abc"));
            Assert.Contains("the parameter /X:1 is not valid!", Run("/P:\"" + dir + "\"", "/X:1"));

            Assert.True(File.Exists(old));
            Directory.Delete(dir, true);
        }
    }
}

/*
 * Calls the service's timer handler directly against a FolderList.conf in the current directory,
 * one pipe-separated six-field row per line. One test checks that a row runs the erasure, that its
 * count reaches LastRun.log, and that a malformed row is logged to EraseService.log. The other
 * overlaps two ticks and checks that the second does nothing.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Eraser.Tests
{
    [Collection("CurrentDirectory")]
    public class EraserServiceTests
    {
        [Fact]
        public void TickRunsEraserForEachRowAndLogsErrors()
        {
            string dir = EraserTests.NewFolder();
            string old = EraserTests.MakeFile(Path.Combine(dir, "old.log"), 2048, 100);
            string small = EraserTests.MakeFile(Path.Combine(dir, "small.log"), 10, 100);
            string young = EraserTests.MakeFile(Path.Combine(dir, "new.log"), 10, 1);
            global::EraserService.EraserService service = new global::EraserService.EraserService();
            string conf = Path.Combine(Environment.CurrentDirectory, "FolderList.conf");

            // With age 60 and size 1, only old.log goes. small.log is kept at 10 bytes and new.log
            // at 1 day old, so the logged count is 1.
            File.WriteAllText(conf, dir + "|60|*.log|False|1|False\r\n");
            service.timer_Tick(null, null);

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(small));
            Assert.True(File.Exists(young));
            Assert.Contains("file deleted 1", File.ReadAllText("LastRun.log"));

            // The fourth field "maybe" is not a Boolean, so the row fails to parse and the failure
            // text, containing "valid Boolean", goes to the error log.
            File.WriteAllText(conf, dir + "|60|*.log|maybe|0|False\r\n");
            service.timer_Tick(null, null);

            Assert.Contains("valid Boolean", File.ReadAllText("EraseService.log"));
            File.Delete(conf);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ATickThatFiresDuringARunIsSkipped()
        {
            string dir = EraserTests.NewFolder();
            string old = EraserTests.MakeFile(Path.Combine(dir, "old.log"), 10, 100);
            global::EraserService.EraserService service = new global::EraserService.EraserService();
            string conf = Path.Combine(Environment.CurrentDirectory, "FolderList.conf");
            File.WriteAllText(conf, dir + "|60|*.log|False|0|False\r\n");

            Thread first = new Thread(() => service.timer_Tick(null, null));
            first.Start();
            // Eraser.exe waits a second after its last line, so the first run is still going.
            for (int i = 0; i < 3000 && File.Exists(old); i++) Thread.Sleep(10);
            // If this tick ran, it would find old.log already gone and overwrite LastRun.log with
            // a count of 0, which the last assert rules out.
            service.timer_Tick(null, null);
            first.Join();

            Assert.Contains("file deleted 1", File.ReadAllText("LastRun.log"));
            Assert.DoesNotContain("file deleted 0", File.ReadAllText("LastRun.log"));
            File.Delete(conf);
            Directory.Delete(dir, true);
        }
    }
}

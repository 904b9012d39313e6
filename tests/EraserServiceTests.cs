using System;
using System.IO;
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

            File.WriteAllText(conf, dir + "|60|*.log|False|1|False\r\n");
            service.timer_Tick(null, null);

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(small));
            Assert.True(File.Exists(young));
            Assert.Contains("file deleted 1", File.ReadAllText("LastRun.log"));

            File.WriteAllText(conf, dir + "|60|*.log|maybe|0|False\r\n");
            service.timer_Tick(null, null);

            Assert.Contains("valid Boolean", File.ReadAllText("EraseService.log"));
            File.Delete(conf);
            Directory.Delete(dir, true);
        }
    }
}

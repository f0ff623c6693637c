using System.IO;
using Xunit;

namespace CYROVIA.Tests
{
    public class LogOutputTests
    {
        [Fact]
        public void WriteAsyncAppendsTheEntryToTheLogFile()
        {
            var log = LogOutput.GetInstance();

            log.WriteAsync(LogOutput.Event.Error, "cut data was not sent", LogOutput.TypeCritical, LogOutput.ObjectContainer(42)).Wait();

            string text = File.ReadAllText(log.LogFilePath);
            Assert.Contains("[PlatformInfo]", text);
            Assert.Contains("Event: Error", text);
            Assert.Contains("Message: cut data was not sent", text);
            // The boxed 42 is an int, so its class name shows as Int32.
            Assert.Contains("[ClassName: Int32]", text);
        }
    }
}

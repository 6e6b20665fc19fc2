/*
 * Tests the CSV copy a new-layout handler makes of each insert. The line always comes back in
 * display, but it goes to a file only while UseTxtFile is set, under
 * TxtFilePath/yyyy/MM/TestScale_dd.csv. A file that another writer has locked skips the line but
 * not the insert. The test changes the shared settings singleton and puts them back in finally.
 */
using System;
using System.IO;
using MTeScaleServer.Utility;
using Xunit;

namespace MTeScaleServer.DatabaseManager.Tests
{
    public class CsvTests : TestRecordsTable
    {
        [Fact]
        public void CsvCopyGoesToTheDaysFileUnderOneHeader()
        {
            AppSettings settings = ApplicationSettings.Instance.AppSettings;
            string configured = settings.TxtFilePath;
            // A fresh temp folder, so the day's file starts out absent and holds only this test's
            // lines.
            settings.TxtFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            TestNewFormatTable handler = new TestNewFormatTable(_connection);
            string display = "";
            try
            {
                handler.InsertData(new TestRecord { Name = "apple" }, "1", ref display);
                // Every value, the last one too, is followed by a comma.
                Assert.Equal("1,apple,", display);
                // With UseTxtFile off, not even the folder is made.
                Assert.False(Directory.Exists(settings.TxtFilePath));

                settings.UseTxtFile = true;
                handler.InsertData(new TestRecord { Name = "pear" }, "2", ref display);
                handler.InsertData(new TestRecord { Name = "plum" }, "3", ref display);

                DateTime now = DateTime.Now;
                string file = Path.Combine(settings.TxtFilePath, now.ToString("yyyy"), now.ToString("MM"), "TestScale_" + now.ToString("dd") + ".csv");
                // The header comes once, when the file is made; the third insert adds no second
                // header.
                Assert.Equal(new[] { "sequencenumber,name,", "2,pear,", "3,plum," }, File.ReadAllLines(file));

                // A day's file that another writer holds costs the CSV line only, not the record.
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    Assert.True(handler.InsertData(new TestRecord { Name = "fig" }, "4", ref display));
                Assert.Equal("4,fig,", display);
                // Still three lines, so "fig" went to display only.
                Assert.Equal(3, File.ReadAllLines(file).Length);
            }
            finally
            {
                if (Directory.Exists(settings.TxtFilePath))
                    Directory.Delete(settings.TxtFilePath, true);
                // The settings are a process-wide singleton, so other tests would see these values
                // if they stayed.
                settings.UseTxtFile = false;
                settings.TxtFilePath = configured;
            }
        }
    }
}

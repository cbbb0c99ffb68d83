/*
 * Unit tests for the SCAN helpers. They cover CSV parsing, the date check, regex and CSV-format
 * helpers, the file and folder helpers, the SHA-1 hash, the log writer and the data-grid column's
 * paint event. Each test calls the helper directly and asserts on its result or on what it leaves
 * on disk. The log test and the file test use real files, in the exe folder and the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELLAVEL;
using SCAN;
using SCAN.lib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another; the name matches the log file that the
    /// LogWriter test deletes and rewrites.
    /// </summary>
    [Collection("log.txt")]
    public class ScanHelperTests
    {
        [Fact]
        public void CsvParser_KeepsAQuotedComma_UndoublesAQuote_AndDropsATrailingEmptyField()
        {
            // Quotes are stripped, a comma inside quotes stays in the field, a doubled quote
            // becomes one, two adjacent commas give an empty field, and the comma at the end adds
            // no field.
            Assert.Equal(new[] { "x,y", "a\"b", "", "c" }, CsvParser.Parse("\"x,y\",\"a\"\"b\",,c,"));
            // An empty line yields no fields at all, not one empty field.
            Assert.Empty(CsvParser.Parse(""));
        }

        [Fact]
        public void DateTimeUtils_ChecksTheRangesOfDayAndMonthOnly()
        {
            // There is no calendar check, so 31 February passes, and a two-digit year is accepted.
            Assert.True(DateTimeUtils.validate("31/2/20"));
            Assert.True(DateTimeUtils.validate("01-12-2024"));
            // The day comes first, so 32 fails as a day while 13 in the second place fails as a
            // month.
            Assert.False(DateTimeUtils.validate("32/1/2020"));
            Assert.False(DateTimeUtils.validate("1/13/2020"));
            // Only two parts, with no year, is rejected.
            Assert.False(DateTimeUtils.validate("1/1"));
        }

        [Fact]
        public void Utils_RegexPatternGivesGroupOneOfEachMatch_AndCsvFormatQuotesEachPlaceholder()
        {
            // Matching is case-sensitive, so "ID=1" is skipped, and "id=x" fails \d+; only the
            // first group's text of each match is returned.
            Assert.Equal(new[] { "1", "22" }, Utils.regexPattern("ID=1; id=22; id=x", @"id=(\d+)"));
            // With no capturing group the result is empty, even though the pattern matches.
            Assert.Empty(Utils.regexPattern("id=1", @"id=\d+"));
            // Groups two and three are ignored, so two matches give "a" twice.
            Assert.Equal(new[] { "a", "a" }, Utils.regexPattern("abcabc", "(a)(b)(c)"));
            // All 600 matches come back, so the list is not cut short.
            Assert.Equal(600, Utils.regexPattern(String.Concat(Enumerable.Repeat("id=1;", 600)), @"id=(\d)").Count);
            // There is one quoted placeholder per column, joined by commas; zero columns give an
            // empty string.
            Assert.Equal("\"{0}\",\"{1}\",\"{2}\"", Utils.getCsvFormatString(3));
            Assert.Equal("", Utils.getCsvFormatString(0));
        }

        [Fact]
        public void Utils_ListsRemovesFilesAndFolders_AndFileUtilWrites()
        {
            // A fresh GUID folder keeps runs from meeting leftovers of earlier ones.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Utils.mkdir(Path.Combine(dir, "sub"));
            Assert.True(FileUtil.Write(Path.Combine(dir, "a.csv"), "1,2"));
            FileUtil.Write(Path.Combine(dir, "b.txt"), "");
            FileUtil.Write(Path.Combine(dir, "sub", "c.csv"), "");

            Assert.Equal("1,2", File.ReadAllText(Path.Combine(dir, "a.csv")));
            // The listing is not recursive and filters by pattern, so sub/c.csv and b.txt are left
            // out.
            Assert.Equal(new[] { "a.csv" }, Utils.listFile(dir, "*.csv").Select(f => f.Name));

            Utils.removeFile(Path.Combine(dir, "b.txt"));
            Assert.Equal(new[] { "a.csv" }, Directory.GetFiles(dir).Select(Path.GetFileName));

            // With false, only the files directly in dir go, and the subfolder and its file stay.
            Utils.removeDirectory(dir, false);
            Assert.Empty(Directory.GetFiles(dir));
            Assert.True(File.Exists(Path.Combine(dir, "sub", "c.csv")));

            // With true, everything inside is removed but dir itself remains, hence the
            // Directory.Delete after.
            Utils.removeDirectory(dir, true);
            Assert.Empty(Directory.GetFileSystemEntries(dir));
            Directory.Delete(dir);
        }

        [Fact]
        public void Cipher_GivesTheSha1OfTheBytes()
        {
            // This is the standard SHA-1 test vector for "abc"; the "x2" format gives lowercase
            // hex, two digits per byte.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Cipher.Hash(Encoding.ASCII.GetBytes("abc"), "x2"));
        }

        [Fact]
        public void LogWriter_WritesATimestampedLineBesideTheExe_AndNothingWhileDisabled()
        {
            string log = Path.Combine(Program.AppFolder, "log.txt");
            // The log is deleted first so that lines[0] is this test's first entry.
            File.Delete(log);
            LogWriter logger = LogWriter.getInstance();

            logger.Log("first");
            LogWriter.Disable = true;
            try
            {
                logger.Log("second");
            }
            finally
            {
                // Resetting in finally keeps a failed call from leaving logging switched off for
                // later tests.
                LogWriter.Disable = false;
            }
            logger.Log(new[] { "x", "y" });

            string[] lines = File.ReadAllLines(log);
            // Each entry is a "yyyy-MM-dd HH:mm:ss| " timestamp followed by the message; "second"
            // is absent because it was logged while disabled.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\| first$", lines[0]);
            // An array is written as quoted items over several lines: the first item on the
            // timestamped line, each later item on its own line, then a closing bracket.
            Assert.EndsWith("| [\"x\"", lines[1]);
            Assert.Equal(new[] { ",\"y\"", "]" }, lines.Skip(2));
        }

        [Fact]
        public void DataGridTextBoxColumnStyle_HandsPaintToOnPaint()
        {
            DataGridTextBoxColumnStyle column = new DataGridTextBoxColumnStyle();
            List<int> painted = new List<int>();
            column.OnPaint += (g, bounds, source, rowNum, back, fore, alignToRight) => painted.Add(rowNum);
            // Paint is not public, so reflection picks out the seven-argument overload by its
            // exact parameter types.
            MethodInfo paint = typeof(DataGridTextBoxColumnStyle).GetMethod("Paint", BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(Graphics), typeof(Rectangle), typeof(CurrencyManager), typeof(int), typeof(Brush), typeof(Brush), typeof(bool) }, null);

            using (Bitmap bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                paint.Invoke(column, new object[] { g, Rectangle.Empty, null, 4, Brushes.White, Brushes.Black, false });
            }

            // The handler ran once and got the row number passed to Paint.
            Assert.Equal(new[] { 4 }, painted);
        }
    }
}

/*
 * Checks the CSV writer and reader against literal text and against each other. The writer quotes
 * any field that holds a comma, a quote or a line break, and doubles its quotes; the reader undoes
 * both. A ReadLine call that takes a delimiter string splits a stream only at that whole string.
 * Each test builds its input in a temporary file or in memory, so the tests share no state.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using CsvReadWrite;
using Xunit;

namespace Tests
{
    public class CsvReadWriteTests
    {
        [Fact]
        public void CsvWriter_QuotesAFieldHoldingACommaAQuoteOrALineBreak_AndCsvReaderReadsItBack()
        {
            string path = Path.GetTempFileName();
            using (CsvWriter writer = new CsvWriter(path, new UTF8Encoding(false)))
            {
                writer.NewLine = "\r\n";
                // The null field is written as nothing between two commas and reads back as an
                // empty string, not null; "x\ny" with a bare LF is quoted as well.
                writer.WriteRow(new List<string> { "a,b", "say \"hi\"", "x\r\ny", "x\ny", null, "plain" });
                writer.WriteRow(new List<string> { "next" });
            }

            // Traced: "say \"hi\"" becomes "say ""hi""" inside quotes, while "plain" and "next"
            // hold nothing that needs quoting and stay bare.
            Assert.Equal("\"a,b\",\"say \"\"hi\"\"\",\"x\r\ny\",\"x\ny\",,plain\r\nnext\r\n", File.ReadAllText(path));
            using (CsvReader reader = new CsvReader(path, new UTF8Encoding(false)))
            {
                Assert.Equal(new[] { "a,b", "say \"hi\"", "x\r\ny", "x\ny", "", "plain" }, reader.ReadRow());
                Assert.Equal(new[] { "next" }, reader.ReadRow());
            }
            File.Delete(path);
        }

        [Fact]
        public void CsvReader_ReadRowSplitsAtCommasOutsideQuotesAndTrimsQuotes_ThenReadToEndTakesTheRest()
        {
            // A double-quoted field holding a comma and a single-quoted field both lose their
            // quotes, and the empty line between rows reads as a row of one empty field.
            using (CsvReader reader = new CsvReader(new StringBuilder("\"a,b\",'c'\n\nx,y\nz\n")))
            {
                Assert.Equal(new[] { "a,b", "c" }, reader.ReadRow());
                Assert.Equal(new[] { "" }, reader.ReadRow());

                // ReadToEnd starts after the rows already read, so it gives only the last two
                // lines; after it, ReadRow gives null.
                List<List<string>> rest = reader.ReadToEnd();

                Assert.Equal(new[] { "x", "y" }, rest[0]);
                Assert.Equal(new[] { "z" }, rest[1]);
                Assert.Equal(2, rest.Count);
                Assert.Null(reader.ReadRow());
            }
        }

        [Fact]
        public void ReadLineWithADelimiter_EndsAtTheTwoCharacters_AndGivesNullAtTheEnd()
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes("ab\rc\r\nde"))))
            {
                // The bare CR inside "ab\rc" does not end the line, only the whole "\r\n" does;
                // the last line, with no delimiter, still comes back before the null.
                Assert.Equal("ab\rc", reader.ReadLine("\r\n"));
                Assert.Equal("de", reader.ReadLine("\r\n"));
                Assert.Null(reader.ReadLine("\r\n"));
            }
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes("x\n\ny"))))
            {
                // Two LFs in a row give an empty string between "x" and "y".
                Assert.Equal(new[] { "x", "", "y", null }, new[] { reader.ReadLine("\n"), reader.ReadLine("\n"), reader.ReadLine("\n"), reader.ReadLine("\n") });
            }
        }
    }
}

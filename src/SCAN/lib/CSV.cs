/*
 * Three separate static helpers: a splitter for one CSV line, a writer that replaces a file with a
 * string, and a check that a string looks like a day-month-year date.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SCAN.lib
{
    class CsvParser
    {
        public static List<string> Parse(string line)
        {
            bool inQuotes = false;
            // True after the first quote of a doubled pair inside quotes, so the second one is
            // kept: "a""b" gives a"b.
            bool quoteDoubled = false;
            List<string> fields = new List<string>();
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];

                switch (ch)
                {
                    case '"':
                        // A quote outside quoting is dropped and opens quoting wherever it stands,
                        // so a"b"c gives abc.
                        if (!inQuotes) inQuotes = true;
                        else
                        {
                            if (!quoteDoubled)
                            {
                                if (i + 1 < line.Length && line[i + 1] == '"')
                                    quoteDoubled = true;
                                else
                                    inQuotes = false;
                            }
                            else
                            {
                                sb.Append(ch);
                                quoteDoubled = false;
                            }
                        }
                        break;
                    case ',':
                        if (inQuotes) sb.Append(ch);
                        else
                        {
                            fields.Add(sb.ToString());
                            sb.Length = 0;
                        }
                        break;
                    default:
                        sb.Append(ch);
                        break;
                }
            }

            // A last field is added only when non-empty: "a," gives one field and an empty line
            // gives an empty list, while ",a" still gives an empty first field.
            if (sb.Length > 0) fields.Add(sb.ToString());

            return fields;
        }
    }

    class FileUtil
    {
        public static bool Write(string outputFile, string data)
        {
            bool OK = false;
            // The file is created or overwritten; a failing open or write throws instead of
            // returning false.
            using (StreamWriter outfile = new StreamWriter(outputFile))
            {
                outfile.Write(data);
                OK = true;
            }

            return OK;
        }
    }

    class DateTimeUtils 
    {
        public static bool validate(string date)
        {
            // Day 1 to 31, then month 1 to 12, each with or without a leading zero, then a 2 to 4
            // digit year, joined by - or / in any mix; day 31 with month 2 still passes.
            string pattern =@"^(0[1-9]|[1-2][0-9]|3[0-1]|[1-9])([\-/](0[1-9]|1[0-2]|[1-9])([\-/](\d{2,4})))$";
            Match match = Regex.Match(date, pattern, RegexOptions.IgnoreCase);
            return match.Success;

        }
    }
}

/*
 * Unit tests for several helpers in Zennotia.Common: CSV writing and parsing with per-line error
 * reporting, UTC and GPS time conversion across a leap second, complex arithmetic, buffering and
 * writing binary files, and VT100 escape output. Each test builds its input in memory or in a
 * temporary file. It then checks the exact text, bytes or numbers produced, so any change to
 * quoting, formatting or arithmetic shows up as a failed assertion.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Xunit;
using Zennotia.Common;
using Zennotia.Common.MathLib;

namespace Zennotia.Tests.Common
{
    public class CSVFileTests
    {
        [Fact]
        public void RowsWithQuotesSeparatorsAndSpacesRoundTrip()
        {
            CSVFile csv = new CSVFile();
            // The first row holds each case that needs quoting: an embedded quote, the separator,
            // leading and trailing spaces, and the empty string. The second row mixes numbers with
            // null.
            object[][] table = { new object[] { "plain", "he said \"hi\"", "a,b", " padded ", "" }, new object[] { 42, 1.5, null } };
            string text = csv.ToCSV(table);
            // Quotes inside a field are doubled, and each row ends with a bare newline. Null is
            // written like the empty string, as a quoted empty field.
            Assert.Equal("plain,\"he said \"\"hi\"\"\",\"a,b\",\" padded \",\"\"\n42,1.5,\"\"\n", text);

            ArrayList errors;
            ArrayList rows = csv.ParseString(text, out errors);
            Assert.Empty(errors);
            Assert.Equal(new object[] { "plain", "he said \"hi\"", "a,b", " padded ", "" }, ((ArrayList)rows[0]).ToArray());
            // Parsing gives back strings only, so the numbers return as their text.
            Assert.Equal(new object[] { "42", "1.5", "" }, ((ArrayList)rows[1]).ToArray());
        }

        [Fact]
        public void BadLinesAreReportedWithTheirNumberAndSkipped()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "a,b\n\"open,c\n\n\"x\" y,z\nun\"quoted\nlast,\n");
            ArrayList errors;
            ArrayList rows = new CSVFile().ParseFile(path, out errors);
            // Each error carries the one-based line number and a tab before the message text.
            Assert.Equal(new[] { "Line#: 2\tUnmatched quotes.", "Line#: 4\tExtra charaters after right quote.", "Line#: 5\tUnquoted quote detected." }, errors.ToArray());
            Assert.Equal(2, rows.Count);
            // A trailing separator yields a final empty field.
            Assert.Equal(new object[] { "last", "" }, ((ArrayList)rows[1]).ToArray());
        }

        [Fact]
        public void ParseFileOfAMissingFileGivesNullAndTheError()
        {
            ArrayList errors;
            // A missing file yields null rather than an empty list, and the failure is put in
            // errors.
            Assert.Null(new CSVFile().ParseFile("/nonexistent/points.csv", out errors));
            Assert.Single(errors);
        }

        [Fact]
        public void SeparatorAndQuoteMustBeOneCharacter()
        {
            // Separator and quote are each a single character; a longer string throws.
            Assert.Throws<ArgumentException>(() => new CSVFile(";;"));
            Assert.Throws<ArgumentException>(() => new CSVFile(";", "''"));
            ArrayList errors;
            // With ' as the quote, the doubled '' inside a quoted field reads as one quote, and
            // the quoted ; stays inside its field.
            ArrayList rows = new CSVFile(";", "'").ParseString("'a;b';'it''s'", out errors);
            Assert.Equal(new object[] { "a;b", "it's" }, ((ArrayList)rows[0]).ToArray());
        }
    }

    public class GPSTimeTests
    {
        [Fact]
        public void UtcToGpsAndBackAcrossTheEndOf2008LeapSecondAndAfter2017()
        {
            DateTime before = new DateTime(2008, 12, 31, 23, 59, 59);
            DateTime after = new DateTime(2009, 1, 1, 0, 0, 0);
            GPSTime gpsBefore = new GPSTime(before);
            GPSTime gpsAfter = new GPSTime(after);
            // The two times are one wall-clock second apart but two GPS seconds apart, because the
            // leap second inserted at the end of that year counts in GPS time.
            Assert.Equal(2u, gpsAfter.GPSSeconds - gpsBefore.GPSSeconds);
            // GPS seconds are the whole seconds since GPS_EPOCH plus the 15 leap seconds
            // accumulated by then.
            Assert.Equal((uint)((after - GPSTime.GPS_EPOCH).TotalSeconds + 15), gpsAfter.GPSSeconds);
            Assert.Equal(1512, gpsAfter.GPSWeeks);
            // Time of week is four whole days since the week began plus the 15 leap seconds.
            Assert.Equal(4 * 86400 + 15, gpsAfter.TOWSec);
            Assert.Equal(after, gpsAfter.TimeUTC);
            Assert.Equal(before, gpsBefore.TimeUTC);
            // Building from week and time of week gives back the same GPS seconds.
            Assert.Equal(gpsAfter.GPSSeconds, new GPSTime(1512, 4 * 86400 + 15).GPSSeconds);

            DateTime in2024 = new DateTime(2024, 1, 1, 0, 0, 0);
            GPSTime gps2024 = new GPSTime(in2024);
            // 18 leap seconds apply here: 1388102418 is 1388102400 elapsed seconds plus 18, which
            // is 2295 weeks of 604800 s plus 86418, one day plus 18 seconds.
            Assert.Equal(1388102418u, gps2024.GPSSeconds);
            Assert.Equal(2295, gps2024.GPSWeeks);
            Assert.Equal(86418, gps2024.TOWSec);
            Assert.Equal(in2024, gps2024.TimeUTC);
        }

        [Fact]
        public void TimesBeforeTheEpochAreRefused()
        {
            // Conversion refuses dates earlier than GPS_EPOCH with an ArgumentException.
            Assert.Throws<ArgumentException>(() => GPSTime.UtcToGPS(new DateTime(1979, 1, 1)));
            // No leap second had been added since the epoch by this date, so the count is 0.
            Assert.Equal(0, GPSTime.GetLeapSecondsCount(new DateTime(1981, 6, 30)));
        }
    }

    public class ComplexTests
    {
        [Fact]
        public void FourOperationsAndDivisionByZero()
        {
            Complex a = new Complex(3, 2), b = new Complex(1, -1);
            Assert.Equal(new Complex(4, 1), a + b);
            Assert.Equal(new Complex(2, 3), a - b);
            Assert.Equal(new Complex(5, -1), a * b);
            // (3+2i)/(1-i) = (3+2i)(1+i)/2 = (1+5i)/2, which is 0.5 + 2.5i. The product is 3 - 3i
            // + 2i + 2 = 5 - i.
            Assert.Equal(new Complex(0.5, 2.5), a / b);
            // A zero divisor throws instead of giving infinite or NaN parts.
            Assert.Throws<DivideByZeroException>(() => a / new Complex(0, 0));
        }
    }

    public class BinaryFileTests
    {
        [Fact]
        public void LoadAppendAndWrite()
        {
            // The trailing separator lets dir + file name form a path; LoadFile and WriteFile are
            // given this same directory string.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(dir + "in.bin", new byte[] { 1, 2, 3 });
            BinaryFile file = new BinaryFile();
            file.LoadFile(dir, "in.bin");
            // The loaded file is not held open, so it can be written again at once.
            File.WriteAllBytes(dir + "in.bin", new byte[0]);
            // Appended bytes follow the loaded ones, and appending null adds nothing.
            file.AppendData(new byte[] { 4, 5 });
            file.AppendData(null);
            // Changing FileName before WriteFile sends the output to a new file in the given
            // directory.
            file.FileName = "out.bin";
            file.WriteFile(dir);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(dir + "out.bin"));
        }
    }

    public class VT100Tests
    {
        private static string Written(Action<VT100> write)
        {
            // Runs one action against a VT100 that writes into memory and returns the bytes as
            // ASCII, so each escape sequence can be compared exactly.
            MemoryStream stream = new MemoryStream();
            write(new VT100(stream));
            return Encoding.ASCII.GetString(stream.ToArray());
        }

        [Fact]
        public void EscapeSequencesForCursorFontsAndColours()
        {
            // PutString moves the cursor to row 3, column 14 before writing the text.
            Assert.Equal("\x1b[3;14Hhi", Written(t => t.PutString("hi", 3, 14)));
            Assert.Equal("\x1b[7G", Written(t => t.MoveCursorCol(7)));
            // Each flag that is set gets its own sequence, in the order bold, underline,
            // invisible.
            Assert.Equal("\x1b[1m\x1b[4m\x1b[8m", Written(t => t.SetFont(VT100.FontAttribute.Bold | VT100.FontAttribute.Underline | VT100.FontAttribute.Invisible)));
            Assert.Equal("\x1b[0m", Written(t => t.SetFont(VT100.FontAttribute.Reset)));
            Assert.Equal("\x1b[31m\x1b[49m", Written(t => { t.SetForegroundColor(VT100.ColorSet.Red); t.SetBackgroundColor(VT100.ColorSet.Default); }));
            Assert.Equal("\x1b[2J\x1b[H\x1b[?25l", Written(t => { t.ClearScreen(); t.CursorHome(); t.HideCursor(); }));
        }
    }
}

/*
 * Pins down StringOper's helpers by example: cutting and padding text, removing characters,
 * converting lists, converting objects with fallbacks, GBK hex, dates and time stamps, letter and
 * digit codes, a reversible scramble, hashes with the registration-code check, and XML escaping.
 * Most helpers are static. The date, stamp and scramble helpers are called on an instance. The
 * asserts also fix the value each helper gives on null, empty or bad input, so any change to such
 * a default shows up here.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Common.Tests
{
    public class StringOperTests
    {
        [Fact]
        public void CutsAndTrimsText()
        {
            Assert.Equal("abc", StringOper.GetLeftStr("abcdef", 3));
            // Asking for more characters than the string has gives the whole string rather than
            // throwing.
            Assert.Equal("ab", StringOper.GetLeftStr("ab", 3));
            // With a separator, GetLeftStr takes the part before its first occurrence and
            // GetRightStr the part after it, so key:a:b splits into key and a:b.
            Assert.Equal("key", StringOper.GetLeftStr("key:a:b", ":"));
            Assert.Equal("ef", StringOper.GetRightStr("abcdef", 2));
            Assert.Equal("a:b", StringOper.GetRightStr("key:a:b", ":"));
            // When the separator is missing, GetRightStr gives back the whole text but
            // GetRightStrDel gives empty text.
            Assert.Equal("plain", StringOper.GetRightStr("plain", ":"));
            Assert.Equal("", StringOper.GetRightStrDel("plain", ":"));
            Assert.Equal("b", StringOper.GetRightStrDel("a:b", ":"));
            // GetMidStr counts from index 0: start 1 and length 3 of abcdef give bcd. A length
            // past the end is cut at the end, and a start past the end gives empty text.
            Assert.Equal("bcd", StringOper.GetMidStr("abcdef", 1, 3));
            Assert.Equal("ef", StringOper.GetMidStr("abcdef", 4, 9));
            Assert.Equal("", StringOper.GetMidStr("abcdef", 9, 1));
            Assert.Equal("cdef", StringOper.GetMidStr("abcdef", 2));
            Assert.Equal("mid", StringOper.GetMidStr("x[mid]y", "[", "]"));
            // The bracket form needs the start key before the end key; keys in the wrong order
            // give empty text.
            Assert.Equal("", StringOper.GetMidStr("x]mid[y", "[", "]"));
            // DelRightStr drops everything from the last dot onward.
            Assert.Equal("a.b", StringOper.DelRightStr("a.b.c", '.'));
            // DelRightChar and DelLeftChar strip every repeat of the character at one end, leaving
            // empty text when nothing else remains.
            Assert.Equal("ab", StringOper.DelRightChar("ab,,", ','));
            Assert.Equal("", StringOper.DelRightChar(",,", ','));
            Assert.Equal("12", StringOper.DelLeftChar("00012", '0'));
            Assert.Equal("", StringOper.DelLeftChar("000", '0'));
            // The text is trimmed before it is cut, so "  abcdef " gives abc rather than "  a".
            Assert.Equal("abc", StringOper.GetAtMostLenString("  abcdef ", 3));
            // Both parts are trimmed and the gap is filled with spaces up to the width: ab plus cd
            // take 4 places, so two spaces make 6.
            Assert.Equal("ab  cd", StringOper.GetFixedLenString("ab", " cd ", 6));
            // A wide character counts as two places.
            Assert.Equal("中  a", StringOper.GetFixedLenString("中", "a", 5));
            // Null input gives empty text from these three helpers instead of an exception.
            Assert.Equal("", StringOper.GetLeftStr(null, 2) + StringOper.GetMidStr(null, 0) + StringOper.DelRightChar(null, ','));
        }

        [Fact]
        public void CleansText()
        {
            // The full-width space U+3000 is removed along with the ASCII space.
            Assert.Equal("abc", StringOper.DelSpace("a b　c"));
            // DelCtrlChar drops the CJK character as well as the tab, while DelSpecialChar keeps
            // the CJK character and drops the tab and U+007F.
            Assert.Equal("ab", StringOper.DelCtrlChar("a\tb中"));
            Assert.Equal("abc中", StringOper.DelSpecialChar("a\tb\u007fc中"));
            // CR, LF and tab are all removed.
            Assert.Equal("abc", StringOper.DelEnterLine("a\r\nb\tc"));
            // GetSimpleString keeps only letters and digits, while GetSimpleNum and
            // GetNumFromString keep only digits.
            Assert.Equal("ab1", StringOper.GetSimpleString("a-b_1!"));
            Assert.Equal("12", StringOper.GetSimpleNum("a1b2"));
            Assert.Equal("123", StringOper.GetNumFromString("x1y23"));
            // Spaces around a comma are removed and other runs of spaces shrink to one.
            Assert.Equal("a,b c", StringOper.StrToAppCode("a  ,   b     c"));
            // Full-width letters, digits and signs become ASCII, and the ASCII space is left as it
            // is.
            Assert.Equal("AB1 #", StringOper.FullToHalf("ＡＢ１ ＃"));
        }

        [Fact]
        public void ConvertsListsAndJoinedStrings()
        {
            // StrToList pads the list with "0" entries up to the count and cuts it down when the
            // count is smaller. Null input gives null, not an empty list.
            Assert.Equal(new List<string> { "a", "b", "0" }, StringOper.StrToList("a,b", 3));
            Assert.Equal(new List<string> { "a" }, StringOper.StrToList("a;b", 1, ';'));
            Assert.Null(StringOper.StrToList(null));
            List<string> list = new List<string> { "a", "b" };
            Assert.Equal("a,b", StringOper.ListToStr(list));
            Assert.Equal("a;b", StringOper.ListToStr(list, ';'));
            Assert.Equal("a--b", StringOper.ListToStr(list, "--"));
            Assert.Equal("1,2", StringOper.ListToStr(new List<int> { 1, 2 }));
            Assert.Equal("1|2", StringOper.ListToStr(new List<int> { 1, 2 }, "|"));
            // A null list and an empty list both join to empty text.
            Assert.Equal("", StringOper.ListToStr((List<string>)null));
            Assert.Equal("", StringOper.ListToStr(new List<string>()));
            Assert.Equal(new List<string> { "x", "x" }, StringOper.InitListByStr(2, "x"));
            Assert.Equal(new List<string> { "1", "2" }, StringOper.ListIntToListStr(new List<int> { 1, 2 }));
            // An entry that is not a number becomes 0.
            Assert.Equal(new List<int> { 1, 0 }, StringOper.ListStrToListInt(new List<string> { "1", "x" }));
            // Empty entries are skipped, so the leading and trailing commas leave no trace, and
            // each entry is wrapped in single quotes.
            Assert.Equal("'a','b'", StringOper.StrListToZxJson(",a,b,"));
            // An empty entry is written as '-' and the list is padded with '-' up to the count:
            // a,,b has three entries with the middle one empty, and a fourth is added. A count of
            // 0 keeps the list as it is.
            Assert.Equal("'a','-','b','-'", StringOper.StrListToFixJson("a,,b", 4));
            Assert.Equal("'a','b'", StringOper.StrListToFixJson("a,b", 0));
        }

        [Fact]
        public void TakesValuesFromObjects()
        {
            Assert.Equal(-3, StringOper.ObjectToInt("-3"));
            // ObjectToInt gives 0 for anything that is not a whole number in int range, including
            // decimals, overflow and null.
            Assert.Equal(0, StringOper.ObjectToInt("1.5"));
            Assert.Equal(0, StringOper.ObjectToInt("99999999999"));
            Assert.Equal(0, StringOper.ObjectToInt(null));
            Assert.Equal(12345678901L, StringOper.ObjectToLong("12345678901"));
            Assert.Equal(0L, StringOper.ObjectToLong("x"));
            Assert.Equal(1.5, StringOper.ObjectToNum("1.5"));
            // A non-numeric value gives -863951.666, not 0, so callers cannot test for failure
            // against 0.
            Assert.Equal(-863951.666, StringOper.ObjectToNum("x"));
            // The text is trimmed, and null becomes empty text.
            Assert.Equal("a", StringOper.ObjectToString(" a "));
            Assert.Equal("", StringOper.ObjectToString(null));
            // Both the 8-digit date form and the 14-digit date-time form are parsed, and a
            // DateTime passes through unchanged.
            Assert.Equal(new DateTime(2023, 1, 2), StringOper.ObjectToDateTime("20230102"));
            Assert.Equal(new DateTime(2023, 1, 2, 3, 4, 5), StringOper.ObjectToDateTime("20230102030405"));
            Assert.Equal(new DateTime(2023, 1, 2, 3, 4, 5), StringOper.ObjectToDateTime(new DateTime(2023, 1, 2, 3, 4, 5)));
            // Text that cannot be parsed falls back to the current time, hence the one-minute
            // window.
            Assert.InRange(StringOper.ObjectToDateTime("no date"), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void WritesGbkHexText()
        {
            Assert.Equal("D6D0", StringOper.Chn2GBK("中"));
            // Each GBK byte is written as two uppercase hex digits. A separator follows every
            // byte, including the last.
            Assert.Equal("D6 D0 61 ", StringOper.Chn2GBK("中a", " "));
            Assert.Equal("中a", StringOper.GBK2Chn("D6D061"));
            Assert.Equal("中a", StringOper.GBK2Chn("D6 D0 61 ", " "));
            // Input that is not hex gives the text GBK is Error! instead of throwing.
            Assert.Equal("GBK is Error!", StringOper.GBK2Chn("ZZ"));
            // Spaces are trimmed before the check, and both cases of A-F are accepted.
            Assert.True(StringOper.IsHexString(" 0aF9 "));
            Assert.False(StringOper.IsHexString("0g"));
            Assert.Equal("D6D0", StringOper.ObjectYoUTF8("中"));
            Assert.Equal("", StringOper.Chn2GBK(null));
        }

        [Fact]
        public void HandlesDatesTimesAndTimeStamps()
        {
            StringOper so = new StringOper();
            DateTime moment = new DateTime(2023, 1, 2, 3, 4, 5);
            // The three formats are yyyy-MM-dd, yyyy-MM-dd HH:mm:ss and yyyyMMddHHmmss.
            Assert.Equal("2023-01-02", so.Day2Str(moment));
            Assert.Equal("2023-01-02 03:04:05", so.Time2Str(moment));
            Assert.Equal("20230102030405", so.Time2SimStr(moment));
            Assert.Equal(so.Day2Str(DateTime.Now), so.Day2Str());
            Assert.Equal(14, so.Time2SimStr().Length);
            Assert.Equal(19, so.Time2Str().Length);
            Assert.Equal(new DateTime(2023, 1, 2), so.Str2Date("2023-01-02"));
            // A string that is not a date falls back to 1800-01-01.
            Assert.Equal(new DateTime(1800, 1, 1), so.Str2Date("not a date"));
            long stamp = so.GetTimeStampN(moment);
            Assert.Equal(moment, so.TimestampToDataTime(stamp));
            Assert.Equal(stamp.ToString(), so.GetTimeStampC(moment));
            // The two reads of the clock can fall on either side of a second boundary, so a
            // difference of -1 is allowed.
            Assert.InRange(so.GetTimeStampN() - so.GetTimeStampN(DateTime.Now), -1, 0);
            // The stamp of the current time has 10 digits and reads back to the same moment, so
            // stamps count whole seconds.
            Assert.Equal(10, so.GetTimeStampC().Length);
            // The scrambled stamp reads back to the stamp.
            string rnd = so.GetTimeRnd(moment);
            Assert.NotEqual(stamp.ToString(), rnd);
            Assert.Equal(stamp.ToString(), so.GetShowTimeStByRnd(rnd));
            // Scrambling keeps the stamp's 10-character length.
            Assert.Equal(10, so.GetTimeRnd().Length);
            // 125 seconds is split into 2 minutes and 5 seconds, with the seconds padded to two
            // digits. Mode 1 writes the unit words instead of a colon.
            Assert.Equal("2:05", StringOper.SecToMinSec(125));
            Assert.Equal("2分05秒", StringOper.SecToMinSec(125, 1));
        }

        [Fact]
        public void MakesLetterAndDigitCodes()
        {
            // Signs are dropped, letters are uppercased and each digit becomes a letter: 1 becomes
            // W and 2 becomes E in a1-2.
            Assert.Equal("AWE", StringOper.NumToStr("a1-2"));
            // Q, W and E read as 0, 1 and 2, and lower-case w also reads as 1, so case does not
            // matter.
            Assert.Equal("0121", StringOper.StrToNum("QWEw"));
            Assert.Equal("108", StringOper.StrToNum("A!!"));
            Assert.Equal("", StringOper.StrToNum(""));
            // 11 is written as B and 40 as 0. Reading bc gives 11, the same value that B stands
            // for. Empty input gives 1 and a character outside the set gives -1.
            Assert.Equal("B", StringOper.Num2OneString(11));
            Assert.Equal("0", StringOper.Num2OneString(40));
            Assert.Equal(11, StringOper.OneString2Num("bc"));
            Assert.Equal(1, StringOper.OneString2Num(""));
            Assert.Equal(-1, StringOper.OneString2Num("?"));
            // Short values are padded with zeros on the left. An overlong number is packed into
            // the width, so 123 in two places becomes C3.
            Assert.Equal("005", StringOper.GetRightFixLength(5, 3));
            Assert.Equal("C3", StringOper.GetRightFixLength(123, 2));
            Assert.Equal("00ab", StringOper.GetRightFixLength("ab", 4));
            Assert.Equal("xxx", StringOper.GeneralString(3, "x"));
            Assert.Equal("abab", StringOper.InitStringByCountA("ab", 2));
            Assert.Equal("", StringOper.InitStringByCountA("ab", 0));
            // The result is uppercase hex of the asked length, differs between calls, and is empty
            // for 0.
            string rand = StringOper.InitRandNum(40);
            Assert.Matches("^[0-9A-F]{40}$", rand);
            Assert.NotEqual(rand, StringOper.InitRandNum(40));
            Assert.Equal("", StringOper.InitRandNum(0));
            // Counts how often a character or substring appears. A space that never appears gives
            // 0.
            Assert.Equal(2, StringOper.AppearTimes("a,b,c", ','));
            Assert.Equal(2, StringOper.AppearTimes("abab", "ab"));
            Assert.Equal(0, StringOper.AppearTimes("abab", " "));
        }

        [Fact]
        public void ScramblesTextReversibly()
        {
            StringOper so = new StringOper();
            string text = "Hello, World 123 ~";
            string scrambled = so.StringToEncrypt(text);
            // The output is two characters plus two per input character: 18 characters give 38.
            Assert.Equal(2 + 2 * text.Length, scrambled.Length);
            Assert.DoesNotContain("Hello", scrambled);
            Assert.Equal(text, so.EncryptToString(scrambled));
        }

        [Fact]
        public void HashesAndRefusesAWrongRegistrationCode()
        {
            // Both digests come back as uppercase hex.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", StringOper.GetMD5HashFromString("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", StringOper.GetSHA1HashFromString("abc"));
            // The code is 50 characters long, starts with 9, is the same for the same input and
            // changes when one input character changes.
            string code = StringOper.GetZxrdHashFromString("00155D010203");
            Assert.Equal(50, code.Length);
            Assert.StartsWith("9", code);
            Assert.Equal(code, StringOper.GetZxrdHashFromString("00155D010203"));
            Assert.NotEqual(code, StringOper.GetZxrdHashFromString("00155D010204"));
            // A code made for another machine, a code with a wrong first sign, and a short one are
            // all refused.
            Assert.True(StringOper.IsRightZxrdCode("00155D010204", code, 0) < 0);
            // A refusal is a negative result: -1 for a wrong first character and -99 for a code
            // shorter than 50.
            Assert.Equal(-1, StringOper.IsRightZxrdCode("00155D010203", "8" + code.Substring(1), 0));
            Assert.Equal(-99, StringOper.IsRightZxrdCode("00155D010203", code.Substring(0, 49), 0));
        }

        [Fact]
        public void EscapesXml()
        {
            // The five standard entities turn back into their characters, and ZhuanyiStr2Xml
            // writes them.
            Assert.Equal("<a> & \"q\" 'x'", StringOper.ZhuanyiXml2Str("&lt;a&gt; &amp; &quot;q&quot; &apos;x&apos;"));
            Assert.Equal("a&amp;b&lt;c&gt;&quot;&apos;", StringOper.ZhuanyiStr2Xml("a&b<c>\"'"));
            // Text that is already escaped keeps its ampersands.
            Assert.Equal("&amp;&lt;", StringOper.ZhuanyiStr2Xml("&amp;<"));
            // Null gives empty text in both directions.
            Assert.Equal("", StringOper.ZhuanyiStr2Xml(null) + StringOper.ZhuanyiXml2Str(null));
        }
    }
}

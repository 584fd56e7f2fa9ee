/*
 * Static helpers for slicing strings, filtering characters, converting between lists and strings,
 * parsing numbers and dates, encoding text as GBK hex, applying a reversible character shift, and
 * building a 50-character check code from MD5 and SHA-1 hashes. Most methods stand alone and
 * return an empty string or 0 on null input instead of throwing. A few depend on one another. The
 * list joins go through ObjectToString and ObjectToInt. StrToAppCode finishes with
 * DelSpaceCharFrontBack. IsRightZxrdCode re-derives the exact slices that GetZxrdHashFromString
 * assembles. The date, timestamp and shift helpers are instance methods, so they need an object;
 * the rest are static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;

namespace Common
{
    /// <summary>
    /// Declares no fields, so an instance carries no state and exists only to reach the instance
    /// helpers.
    /// </summary>
    public class StringOper
    {
        /// <summary>
        /// Keeps only ASCII digits in their original order, so "a1b22" gives "122". Unlike
        /// GetSimpleNum, it has no null check.
        /// </summary>
        public static string GetNumFromString(string txt)
        {
            StringBuilder strBuilder = new StringBuilder();
            foreach (char c in txt)
            {
                if (c >= '0' && c <= '9')
                    strBuilder.Append(c);
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Returns the first len characters, or the whole string when it is shorter.
        /// </summary>
        public static string GetLeftStr(string txt, int len)
        {
            if (txt == null) return "";
            if (txt.Length < len) return txt;
            return txt.Substring(0, len);
        }
        /// <summary>
        /// Returns the text before the first occurrence of split, or the whole text when split is
        /// absent; "key=val" with "=" gives "key".
        /// </summary>
        public static string GetLeftStr(string txt, string split)
        {
            string result;
            if (txt == null) return "";

            int i = txt.IndexOf(split);
            if (i >= 0)
            {
                result = txt.Substring(0, i);
            }
            else
            {
                result = txt;
            }
            return result;
        }
        /// <summary>
        /// Returns the last len characters, or the whole string when it is shorter; "abcdef" with 2
        /// gives "ef".
        /// </summary>
        public static string GetRightStr(string txt, int len)
        {
            if (txt == null) return "";
            if (txt.Length < len) return txt;
            return txt.Substring(txt.Length - len, len);
        }
        /// <summary>
        /// Returns everything after the first occurrence of split, or the whole text when split is
        /// absent; "a=b=c" with "=" gives "b=c".
        /// </summary>
        public static string GetRightStr(string txt, string split)
        {
            if (txt == null) return "";
            string result;
            int i = txt.IndexOf(split);
            if (i >= 0)
            {
                result = txt.Substring(i + split.Length);
            }
            else
            {
                result = txt;
            }
            return result;
        }
        /// <summary>
        /// Same as GetRightStr(string, string), except that a missing split yields "" instead of
        /// the original text.
        /// </summary>
        public static string GetRightStrDel(string txt, string split)
        {
            if (txt == null) return "";
            string result;
            int i = txt.IndexOf(split);
            if (i >= 0)
            {
                result = txt.Substring(i + split.Length);
            }
            else
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Cuts from the last occurrence of split onward. IndexOf only decides whether split occurs
        /// at all; the backward scan then finds the last one. "a.b.c" with '.' gives "a.b", and
        /// text without split comes back unchanged.
        /// </summary>
        public static string DelRightStr(string txt, char split)
        {
            if (txt == null) return "";
            string result = txt;
            int i = txt.IndexOf(split);
            if (i >= 0)
            {
                for (int j = txt.Length - 1; j >= 0; j--)
                {
                    if (txt[j] == split)
                    {
                        result = txt.Substring(0, j);
                        return result;
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// A negative or out-of-range start gives "". When start+len reaches or passes the end, the
        /// rest of the string is returned instead of throwing, so "hello", 1, 10 gives "ello".
        /// </summary>
        public static string GetMidStr(string txt, int start, int len)
        {
            if (txt == null) return "";
            if (start < 0) return "";
            if (start >= txt.Length) return "";
            if (start + len >= txt.Length)
                return txt.Substring(start);
            return txt.Substring(start, len);
        }

        /// <summary>
        /// Suffix from start; any start outside 0..Length-1 yields "".
        /// </summary>
        public static string GetMidStr(string txt, int start)
        {
            if (txt == null) return "";
            if (start < 0) return "";
            if (start >= txt.Length) return "";
            return txt.Substring(start);
        }

        /// <summary>
        /// Extracts the text between the first lsplit and the first rsplit after it. Starting the
        /// rsplit search at l+lsplit.Length keeps the two markers from overlapping. "x[ab]y" with
        /// "[" and "]" gives l=1, r=4 and Substring(2, 2) = "ab". If either marker is missing, the
        /// result is "".
        /// </summary>
        public static string GetMidStr(string txt, string lsplit, string rsplit)
        {
            if (txt == null) return "";
            string result;
            int l = txt.IndexOf(lsplit);
            int r = l < 0 ? -1 : txt.IndexOf(rsplit, l + lsplit.Length);
            if (l >= 0 && r > l)
            {
                result = txt.Substring(l + lsplit.Length, r - l - lsplit.Length);
            }
            else
            {
                result = "";
            }
            return result;
        }


        /// <summary>
        /// Strips the trailing run of rightChar. The backward loop stops at the first other
        /// character by setting i to -1, leaving End just past it, so "12,,", ',' gives End=2 and
        /// "12". If every character matches, or the string is empty, iAllChar stays true and the
        /// result is "".
        /// </summary>
        public static string DelRightChar(string oString, char rightChar)
        {
            if (oString == null) return "";
            int End = oString.Length;
            bool iAllChar = true;
            for (int i = oString.Length - 1; i >= 0; i--)
            {
                if (oString[i] != rightChar)
                {
                    iAllChar = false;
                    End = i + 1;
                    i = -1;
                }
            }
            if (iAllChar) End = 0;
            return oString.Substring(0, End);
        }

        /// <summary>
        /// Strips the leading run of leftChar. start defaults to Length, so an all-matching string
        /// yields "". Pushing i past the end stops the loop at the first other character.
        /// </summary>
        public static string DelLeftChar(string oString, char leftChar)
        {
            if (oString == null) return "";
            int start = oString.Length;
            for (int i = 0; i < oString.Length; i++)
            {
                if (oString[i] != leftChar)
                {
                    start = i;
                    i = oString.Length + 1;
                }
            }
            return oString.Substring(start);
        }

        /// <summary>
        /// Concatenates a, n times, so ("abc", 2) gives "abcabc". A null or empty a, or an n below
        /// 1, gives "".
        /// </summary>
        public static string InitStringByCountA(string a, int n)
        {
            if (a == null || a == "" || n < 1)
            {
                return "";
            }
            StringBuilder strB = new StringBuilder();
            for (int i = 0; i < n; i++)
            {
                strB.Append(a);
            }
            return strB.ToString();
        }

        /// <summary>
        /// Removes ordinary spaces and full-width ideographic spaces anywhere in the string, not
        /// only at the ends. Tabs and line breaks stay.
        /// </summary>
        public static string DelSpace(string ostr)
        {
            if (ostr == null) return "";
            string resStr = ostr.Replace(" ", "");
            resStr = resStr.Replace("　", "");
            return resStr;
        }

        /// <summary>
        /// Keeps only codes 32 to 127, so control characters and all non-ASCII text are dropped.
        /// Characters at 0x8000 or above become negative in the short cast and also fail the lower
        /// bound.
        /// </summary>
        public static string DelCtrlChar(string ostr)
        {
            if (ostr == null) return "";
            StringBuilder resPrtCode = new StringBuilder();
            short iNum = 0;
            foreach (char c in ostr)
            {
                iNum = (short)c;
                if (iNum >= 32 && iNum < 128)
                {
                    resPrtCode.Append(c);
                }
            }
            return resPrtCode.ToString();
        }

        /// <summary>
        /// Drops codes 0–31, 127 and 128 and keeps everything else, including non-ASCII text.
        /// Characters at 0x8000 and above turn negative in the short cast, fail iNum &gt;= 0, and
        /// are therefore kept. The empty if body is the drop branch.
        /// </summary>
        public static string DelSpecialChar(string ostr)
        {
            if (ostr == null) return "";
            StringBuilder resPrtCode = new StringBuilder();
            short iNum = 0;
            foreach (char c in ostr)
            {
                iNum = (short)c;
                if (iNum >= 0 && iNum <= 31
                    || iNum == 127
                    || iNum == 128)
                {

                }
                else
                {
                    resPrtCode.Append(c);
                }
            }
            return resPrtCode.ToString();
        }
        /// <summary>
        /// Removes every newline, tab and carriage return, joining lines without inserting a space.
        /// </summary>
        public static string DelEnterLine(string ostr)
        {
            if (ostr == null) return "";
            string resStr = ostr.Replace("\n", "").Replace("\t", "").Replace("\r", "");
            return resStr;
        }

        /// <summary>
        /// Keeps ASCII letters and digits only (codes 48–57, 65–90 and 97–122). Punctuation, spaces
        /// and non-ASCII characters are dropped. NumToStr and StrToNum start with this filter.
        /// </summary>
        public static string GetSimpleString(string mulString)
        {
            if (mulString == null) return "";
            StringBuilder resPrtCode = new StringBuilder();
            short iNum = 0;
            foreach (char c in mulString)
            {
                iNum = (short)c;
                if (iNum >= 48 && iNum <= 57
                    || iNum >= 65 && iNum <= 90
                    || iNum >= 97 && iNum <= 122)
                {
                    resPrtCode.Append(c);
                }
            }
            return resPrtCode.ToString();
        }
        /// <summary>
        /// Same digit filter as GetNumFromString, but returns "" for null.
        /// </summary>
        public static string GetSimpleNum(string mulString)
        {
            if (mulString == null) return "";
            StringBuilder resPrtCode = new StringBuilder();
            short iNum = 0;
            foreach (char c in mulString)
            {
                iNum = (short)c;
                if (iNum >= '0' && iNum <= '9')
                {
                    resPrtCode.Append(c);
                }
            }
            return resPrtCode.ToString();
        }

        /// <summary>
        /// Removes spaces that sit beside a character that DataValidate.IsSymbol accepts. Four
        /// trailing spaces are appended so the lookahead at i+1 and i+2 stays in range; the loop
        /// stops two short of the padded end, and Trim drops the leftover padding. For "a , b" with
        /// ',' accepted: index 1 is a space before ',', so ',' is appended, the space after it is
        /// skipped as well, and the result is "a,b".
        /// </summary>
        private static string DelSpaceCharFrontBack(string oStr1)
        {
            if (oStr1 == null) return "";
            string oStr2 = oStr1 + "    ";
            StringBuilder resultStr = new StringBuilder();
            for (int i = 0; i < (oStr2.Length - 2); i++)
            {
                // A symbol followed by a space: the symbol is kept and i++ skips the space.
                if (DataValidate.IsSymbol(oStr2[i]) && oStr2[i + 1] == ' ')
                {
                    resultStr.Append(oStr2[i]);
                    i++;
                    continue;
                }
                // A space followed by a symbol: the symbol is written in place of the space, and a
                // second space after the symbol is skipped too.
                if (DataValidate.IsSymbol(oStr2[i + 1]) && oStr2[i] == ' ')
                {
                    resultStr.Append(oStr2[i + 1]);
                    if (oStr2[i + 2] == ' ')
                    {
                        i++;
                    }
                    i++;
                    continue;
                }
                resultStr.Append(oStr2[i]);
            }
            return resultStr.ToString().Trim();
        }

        /// <summary>
        /// Shrinks space runs with fixed-width replacements from five spaces down to two, with the
        /// two-space pass repeated three times. Seven spaces become one: the five-space pass leaves
        /// three, and the three-space pass collapses those. DelSpaceCharFrontBack then removes the
        /// spaces around symbols.
        /// </summary>
        public static string StrToAppCode(string oStr)
        {
            if (oStr == null) return "";
            string resStr;
            resStr = oStr.Replace("     ", " ");
            resStr = resStr.Replace("    ", " ");
            resStr = resStr.Replace("   ", " ");
            resStr = resStr.Replace("  ", " ");
            resStr = resStr.Replace("  ", " ");
            resStr = resStr.Replace("  ", " ");
            resStr = DelSpaceCharFrontBack(resStr);
            return resStr;
        }

        #region 字符串，数组，列表转化
        /// <summary>
        /// Returns lenth entries all holding the same content; zero or a negative lenth gives an
        /// empty list.
        /// </summary>
        public static List<string> InitListByStr(int lenth, string content)
        {
            List<string> resList = new List<string>();
            if (lenth > 0)
            {
                for (int i = 0; i < lenth; i++) resList.Add(content);
            }
            return resList;
        }

        /// <summary>
        /// Splits on splitChar and returns exactly listCount items, padding missing positions with
        /// "0" and dropping extras. A listCount of 0 keeps every part. "a,b" with 4 gives [a, b, 0,
        /// 0]. Null input returns null rather than an empty list.
        /// </summary>
        public static List<string> StrToList(string oStr, int listCount = 0, char splitChar = ',')
        {
            if (oStr == null) return null;
            List<string> resList = new List<string>();
            string[] strList = oStr.Split(splitChar);
            if (listCount == 0) listCount = strList.Length;
            for (int i = 0; i < listCount; i++)
            {
                if (i < strList.Length)
                {
                    resList.Add(strList[i]);
                }
                else
                {
                    resList.Add("0");
                }
            }
            return resList;
        }
        /// <summary>
        /// Converts each int through ObjectToString.
        /// </summary>
        public static List<string> ListIntToListStr(List<int> intList)
        {
            List<string> resList = new List<string>();
            foreach (int i in intList)
            {
                resList.Add(ObjectToString(i));
            }
            return resList;
        }
        /// <summary>
        /// Parses each entry with ObjectToInt, so entries it cannot parse become 0 instead of
        /// throwing; ["7","x"] gives [7, 0].
        /// </summary>
        public static List<int> ListStrToListInt(List<string> strList)
        {
            List<int> resList = new List<int>();
            foreach (string i in strList)
            {
                resList.Add(ObjectToInt(i));
            }
            return resList;
        }
        public static string ListToStr(List<string> strList)
        {
            return ListToStr(strList, ",");
        }
        /// <summary>
        /// The char separator is converted with ObjectToString before the string overload joins the
        /// list.
        /// </summary>
        public static string ListToStr(List<string> strList, char splitChar)
        {
            string splitString = ObjectToString(splitChar);
            return ListToStr(strList, splitString);
        }
        /// <summary>
        /// Appends splitString after every item, then a marker, and removes splitString+marker to
        /// drop the trailing separator. ["a","b"] with "," builds "a,b,$%#&amp;*" and returns
        /// "a,b". A null or empty list gives "".
        /// </summary>
        public static string ListToStr(List<string> strList, string splitString)
        {
            if (strList == null || strList.Count == 0) return "";
            StringBuilder resString = new StringBuilder();
            foreach (string i in strList)
            {
                resString.Append(i);
                resString.Append(splitString);
            }
            resString.Append("$%#&*");
            return resString.ToString().Replace(splitString + "$%#&*", "");
        }
        public static string ListToStr(List<int> intList)
        {
            return ListToStr(intList, ",");
        }
        /// <summary>
        /// A null list gives ""; otherwise the ints become strings via ListIntToListStr and are
        /// joined.
        /// </summary>
        public static string ListToStr(List<int> intList, string splitString)
        {
            if (intList == null) return "";
            return ListToStr(ListIntToListStr(intList), splitString);

        }

        /// <summary>
        /// Trims leading and trailing commas, then wraps each comma-separated item in single
        /// quotes. ",a,b," gives "'a','b'", and empty input gives "''".
        /// </summary>
        public static string StrListToZxJson(string oStr)
        {
            if (oStr == null) return "";
            string oStr1 = DelLeftChar(DelRightChar(oStr, ','), ',');
            oStr1 = "'" + oStr1.Replace(",", "','") + "'";
            return oStr1;
        }

        /// <summary>
        /// Produces exactly fix quoted items: blank items and missing positions are replaced with
        /// fill, and extras are dropped. "a,,b" with fix 4 builds "a,-,b,-,", which becomes
        /// "'a','-','b','-','"; removing the last two characters gives "'a','-','b','-'". A fix of
        /// zero or less returns the StrListToZxJson form instead. Unlike that form, leading commas
        /// here produce empty items, which are then filled.
        /// </summary>
        public static string StrListToFixJson(string oStr1, int fix, string fill = "-")
        {
            string oStr = oStr1;
            if (oStr1 == null) oStr = "";
            string resStr = StrListToZxJson(oStr);
            if (fix <= 0) return resStr;
            string[] ss = oStr.Split(new char[] { ',' });
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < fix; i++)
            {
                if (i < ss.Length)
                {
                    if (ss[i].Trim() == "") ss[i] = fill;
                    str.Append(ss[i]);
                }
                else
                {
                    str.Append(fill);
                }
                str.Append(",");
            }
            resStr = str.ToString();
            resStr = "'" + resStr.Replace(",", "','");
            // The Replace leaves a dangling "','" after the final item; cutting two characters
            // keeps only its first quote, which closes that item.
            resStr = resStr.Substring(0, resStr.Length - 2);
            return resStr;
        }
        #endregion

        /// <summary>
        /// Trims first, then truncates to length characters; shorter text is returned whole.
        /// </summary>
        public static string GetAtMostLenString(string str, int length)
        {
            if (str == null) return "";
            string newstr = str.Trim();
            int alength = newstr.Length;
            if (alength > length) alength = length;
            newstr = newstr.Substring(0, alength);
            return newstr;
        }
        /// <summary>
        /// Pads the gap between left and right with spaces until their combined width reaches len.
        /// A character counts as 1 when Encoding.Default encodes it in one byte, and as 2
        /// otherwise. Only right is trimmed. "ab", "c", 6 gives widths 2 and 1, so 3 spaces: "ab
        /// c". If the widths already reach len, the two are joined with nothing between.
        /// </summary>
        public static string GetFixedLenString(string left, string right, int len)
        {
            right = right.Trim();
            int l1 = 0;
            for (int i = 0; i < left.Length; i++)
            {
                string tempStr0 = left[i].ToString();
                if (tempStr0.Length == System.Text.Encoding.Default.GetByteCount(tempStr0))
                {
                    l1 += 1;
                }
                else
                {
                    l1 += 2;
                }
            }
            int l2 = 0;
            for (int i = 0; i < right.Length; i++)
            {
                string tempStr0 = right[i].ToString();
                if (tempStr0.Length == System.Text.Encoding.Default.GetByteCount(tempStr0))
                {
                    l2 += 1;
                }
                else
                {
                    l2 += 2;
                }
            }
            string newStr = left + right;
            if (l1 + l2 < len)
            {
                newStr = left + " ".PadLeft(len - l1 - l2) + right;
            }
            return newStr;
        }



        /// <summary>
        /// Counts occurrences of a single character; null gives 0.
        /// </summary>
        public static int AppearTimes(string father, char children)
        {
            if (father == null) return 0;
            int cnt = 0;
            for (int i = 0; i < father.Length; i++)
            {
                if (father[i] == children)
                {
                    cnt++;
                }
            }
            return cnt;
        }
        /// <summary>
        /// Counts non-overlapping occurrences by cutting the text after each match, so "aaaa" with
        /// "aa" gives 2. Null or whitespace-only text or pattern gives 0.
        /// </summary>
        public static int AppearTimes(string father, string children)
        {
                if (father == null || father.Trim() == "") return 0;
                string newFather = father;
                if (children == null || children.Trim() == "") return 0;
                int cnt = 0;
                int n = 0;
                while ((n = newFather.IndexOf(children)) != -1)
                {
                    newFather = newFather.Substring(n + children.Length);
                    cnt++;
                }
                return cnt;
        }
        /// <summary>
        /// Repeats par n times; n ≤ 0 gives "".
        /// </summary>
        public static string GeneralString(int n, string par = "0")
        {
            StringBuilder resStr = new StringBuilder();
            for (int i = 0; i < n; i++)
            {
                resStr.Append(par);
            }
            return resStr.ToString();
        }
        /// <summary>
        /// Left-pads num with zeros and keeps the last length characters: 7 with 3 builds "0007"
        /// and gives "007", while 1234 with 2 gives "34". With length 2, values from 100 to 359
        /// instead become a letter plus the last digit. The letter is chosen by num/10 - 10, so 123
        /// gives tt=12, letter 'C', and "C3".
        /// </summary>
        public static string GetRightFixLength(int num, int length)
        {
            string numStr = GeneralString(length, "0") + num;
            if (num >= 100 && num < 360 && length == 2)
            {

                string nStr = "ABCDEFGHIJKLMNOPQRSTUVWXYZZZZ";
                int tt = num / 10;
                numStr = nStr.Substring(tt - 10, 1) + num % 10;
            }
            return numStr.Substring(numStr.Length - length, length);
        }
        /// <summary>
        /// Zero-pads num on the left and keeps the last length characters, so longer strings lose
        /// their left part; "42" with 5 gives "00042".
        /// </summary>
        public static string GetRightFixLength(string num, int length)
        {
            if (num == null) return "";
            string numStr = GeneralString(length, "0") + num;
            return numStr.Substring(numStr.Length - length, length);
        }

        /// <summary>
        /// Yields the 32 lowercase hex digits of a new GUID's "N" form; the Substring keeps exactly
        /// those GUID digits.
        /// </summary>
        private static string get32RandNum()
        {
            string rndStr = Guid.NewGuid().ToString("N") + "e0a953c3ee6040eaa9fae2b667060e09";
            rndStr = rndStr.Substring(0, 32);
            return rndStr;
        }
        /// <summary>
        /// Builds n/32+1 GUID chunks so there are always more than n characters, then cuts to n and
        /// uppercases. n=40 builds 64 characters and keeps 40; n=32 also builds 64. n ≤ 0 gives "".
        /// </summary>
        public static string InitRandNum(int n)
        {
            if (n <= 0) return "";
            StringBuilder rndStrB = new StringBuilder();
            int numb = n / 32 + 1;
            for (int i = 0; i < numb; i++)
            {
                rndStrB.Append(get32RandNum());
            }
            string resStr;
            resStr = rndStrB.ToString();
            resStr = resStr.Substring(0, n).ToUpper();
            return resStr;
        }

        /// <summary>
        /// Writes each GBK byte of str.ToString() as two uppercase hex digits followed by split, so
        /// split also trails the last byte: "A" with "-" gives "41-". Any exception is swallowed,
        /// and the hex built so far is returned.
        /// </summary>
        public static string Chn2GBK(object str, string split = "")
        {
            if (str == null) return "";
            string resStr = "";
            try
            {
                string chnStr = str.ToString();
                Byte[] bytes = System.Text.Encoding.GetEncoding("GBK").GetBytes(chnStr);
                foreach (Byte b in bytes)
                {
                    resStr += string.Format("{0:X2}", b) + split;
                }
            }
            catch
            {
            }
            return resStr;
        }
        /// <summary>
        /// Reverses Chn2GBK. split is removed first, and the text must then pass IsHexString;
        /// otherwise the literal "GBK is Error!" comes back. Exceptions during decoding return
        /// whatever has been decoded so far.
        /// </summary>
        public static string GBK2Chn(object gbk, string split = "")
        {
            if (gbk == null) return "";
            StringBuilder resStr = new StringBuilder();
            string gbkStr = gbk.ToString();
            if (split != "")
            {
                gbkStr = gbkStr.Replace(split, "");
            }
            if (!IsHexString(gbkStr))
            {
                return "GBK is Error!";
            }
            try
            {
                // The appended "00" keeps the second-byte read in range when the input ends on a
                // lead byte or has an odd length.
                string hexStr = gbkStr + "00";
                string subS;
                byte[] w = new byte[2];//保存双字节
                for (int i = 0; i < gbkStr.Length; i += 2)
                {
                    subS = hexStr.Substring(i, 2);
                    w[0] = System.Convert.ToByte(subS, 16);
                    // The ordinal string comparison treats any pair above "80" as a lead byte and
                    // decodes it together with the next pair; other pairs become one character
                    // each, so "41" gives "A". Lowercase a–f lead digits also compare above "80".
                    if (String.Compare(subS, "80") > 0)
                    {
                        i += 2;
                        subS = hexStr.Substring(i, 2);
                        w[1] = System.Convert.ToByte(subS, 16);
                        resStr.Append(System.Text.Encoding.GetEncoding("GBK").GetString(w));
                    }
                    else
                    {
                        resStr.Append((char)w[0]);
                    }
                }
            }
            catch
            {
            }
            return resStr.ToString();
        }
        /// <summary>
        /// True when every character left after trimming is a hex digit of either case. Empty or
        /// whitespace-only input counts as hex; null does not.
        /// </summary>
        public static bool IsHexString(object str)
        {
            if (str == null) return false;
            string str1 = str.ToString().Trim();
            foreach (char c in str1)
            {
                bool bb = ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'));
                if (!bb)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the GBK hex text from Chn2GBK with no separator; null gives "".
        /// </summary>
        public static string ObjectYoUTF8(object txtStr)
        {
            if (txtStr == null) return "";
            string rtnStr = txtStr.ToString();
            rtnStr = Chn2GBK(rtnStr);
            return rtnStr;
        }
        public static double ObjectToNum(object txtStr)
        {
            double num = -863170.666;
            try
            {
                num = Convert.ToDouble(txtStr);
            }
            catch
            {
                num = -863951.666;
            }
            return num;
        }
        /// <summary>
        /// Converts only when DataValidate.IsInteger accepts the text. Anything else, and any
        /// exception from Convert.ToInt32 such as an out-of-range value, yields 0.
        /// </summary>
        public static int ObjectToInt(object txtStr)
        {
            if (txtStr == null) return 0;
            string str = txtStr.ToString();
            int num = 0;
            try
            {
                if (DataValidate.IsInteger(str))
                {
                    num = Convert.ToInt32(str);
                }
                else                                    //不是数字，返回"0"
                    num = 0;
            }
            catch
            {
            }
            return num;
        }


        /// <summary>
        /// Works like ObjectToInt but with 64 bits and no try block, so an exception from
        /// Convert.ToInt64 reaches the caller.
        /// </summary>
        public static long ObjectToLong(object txtStr)
        {
            if (txtStr == null) return 0;
            string str = txtStr.ToString();
            long num = 0;
            if (DataValidate.IsInteger(str))
            {
                num = Convert.ToInt64(str);
            }
            else
                num = 0;                                     //不是数字，返回"0"
            return num;
        }
        /// <summary>
        /// ToString followed by Trim; null gives "". The list and date converters here normalise
        /// values through this method.
        /// </summary>
        public static string ObjectToString(object txtStr)
        {
            if (txtStr == null) return "";
            string str = txtStr.ToString().Trim();
            return str;
        }
        /// <summary>
        /// Digit strings of exactly 8 or 14 characters, as judged by DataValidate.IsInteger, are
        /// parsed as yyyyMMdd or yyyyMMddHHmmss. Anything else goes through Convert.ToDateTime with
        /// the original object. Any failure returns the current time, so an invalid value cannot be
        /// told apart from "now".
        /// </summary>
        public static DateTime ObjectToDateTime(object txtStr)
        {
            DateTime now;
            string tt = ObjectToString(txtStr);
            try
            {
                if (DataValidate.IsInteger(tt) && (tt.Length == 14 || tt.Length == 8))
                {
                    string fm = "yyyyMMdd";
                    if (tt.Length == 14)
                        fm = "yyyyMMddHHmmss";
                    now = DateTime.ParseExact(tt, fm, CultureInfo.CurrentCulture);
                }
                else
                {
                    now = Convert.ToDateTime(txtStr);
                }
            }
            catch
            {
                now = DateTime.Now;
            }
            return now;
        }
        /// <summary>
        /// Splits seconds into minutes and a zero-padded two-digit remainder: 125 gives "2:05". A
        /// non-zero han gives the same numbers with Chinese minute and second units. Minutes are
        /// not capped at 60.
        /// </summary>
        public static string SecToMinSec(int sec, int han = 0)
        {
            string min = (sec / 60).ToString();
            string sec1 = "00" + (sec % 60).ToString();
            sec1 = sec1.Substring(sec1.Length - 2);
            if (han == 0)
            {
                return min + ":" + sec1;
            }
            else
            {
                return min + "分" + sec1 + "秒";
            }
        }
        /// <summary>
        /// Filters to ASCII letters and digits and uppercases. Each digit d is then replaced by the
        /// d-th letter of dic, while letters pass through unchanged, so "a1" becomes "A1" and then
        /// "AW".
        /// </summary>
        public static string NumToStr(string source)
        {
            StringBuilder result = new StringBuilder();
            string source2 = GetSimpleString(source).ToUpper();
            string dic = "QWERTYUIOPASDFGHJKLMNBVCXZ";
            foreach (char c in source2)
            {
                if (c >= '0' && c <= '9')
                {
                    result.Append(dic.Substring(c - 48, 1));
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Each letter becomes its index in dic (via CToN) and digits are kept. Fixed filler digits
        /// are then appended and the result is cut to the unfiltered input length, so the output
        /// length equals source.Length even when characters were filtered out. "AB" maps A to 10
        /// and B to 21, giving "1021", which is cut to "10". Indexes 10 to 25 take two digits.
        /// </summary>
        public static string StrToNum(string source)
        {
            if (source == null || source.Length < 1) return "";
            int slength = source.Length;
            StringBuilder result = new StringBuilder();
            string source2 = GetSimpleString(source).ToUpper();
            foreach (char c in source2)
            {
                if (c >= '0' && c <= '9')
                {
                    result.Append(c);
                }
                else
                {
                    result.Append(CToN(c));
                }
            }
            return GetLeftStr(result.ToString() + "8127116689945166", slength);
        }
        /// <summary>
        /// 字符转字母序号
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static int CToN(char c)
        {
            // Folds lowercase ASCII to uppercase by subtracting 32. Any other non-letter is
            // treated as 'A' and so maps to 10. The result is always 0 to 25.
            int t1 = c;
            if (t1 >= 'a' && t1 <= 'z')
            {
                t1 -= 32;
            }
            char t2;
            if (t1 >= 'A' && t1 <= 'Z')
            {
                t2 = (char)t1;
            }
            else
            {
                t2 = 'A';
            }
            string dic = "QWERTYUIOPASDFGHJKLMNBVCXZ";
            int rtn = dic.IndexOf(t2);
            return rtn;
        }
        /// <summary>
        /// Uses only the first character; an empty string maps the same way as 'A'.
        /// </summary>
        private static int CToN(string c)
        {
            char c2;
            if (c.Length >= 1)
            {
                c2 = c[0];
            }
            else
                c2 = 'A';
            return CToN(c2);
        }
        /// <summary>
        /// 序号转字母
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private static string NtoC(int n)
        {
            // An out-of-range index falls back to 1, which is 'W' in dic.
            int t1 = n;
            if (t1 > 25 || t1 < 0) t1 = 1;
            string dic = "QWERTYUIOPASDFGHJKLMNBVCXZ";
            string rtnStr = dic.Substring(t1, 1);
            return rtnStr;
        }
        /// <summary>
        /// Returns the base-36 digit for 0 to 35, so 11 gives "B"; anything outside that range
        /// gives "0".
        /// </summary>
        public static string Num2OneString(int n)
        {
            int t1 = n;
            if (t1 > 35 || t1 < 0) t1 = 0;
            string dic = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string rtnStr = dic.Substring(t1, 1);
            return rtnStr;
        }
        /// <summary>
        /// Inverts Num2OneString using only the first character, case-insensitively, so "b" gives
        /// 11. Null or empty input gives 1, and a character not in dic gives -1. Whitespace-only
        /// input trims to "", which IndexOf finds at position 0.
        /// </summary>
        public static int OneString2Num(string c)
        {
            string sStr;
            if (c == null || c == "")
            {
                sStr = "1";
            }
            else
            {
                sStr = c.ToUpper().Trim();
            }
            if (sStr.Length >= 2) sStr = sStr.Substring(0, 1);
            string dic = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            int rtnInt = dic.IndexOf(sStr);
            return rtnInt;
        }

        #region //日期字符串转换
        /// <summary>
        /// Current local date as yyyy-MM-dd.
        /// </summary>
        public string Day2Str()
        {
            DateTime dt = DateTime.Now;
            return Day2Str(dt);
        }
        public string Day2Str(DateTime date)
        {
            string str = date.ToString("yyyy-MM-dd");
            return str;
        }

        public string Time2Str()
        {
            DateTime dt = DateTime.Now;
            return Time2Str(dt);
        }
        /// <summary>
        /// Formats as yyyy-MM-dd HH:mm:ss in 24-hour time.
        /// </summary>
        public string Time2Str(DateTime date)
        {
            string str = date.ToString("yyyy-MM-dd HH:mm:ss");
            return str;
        }

        public string Time2SimStr()
        {
            DateTime dt = DateTime.Now;
            return Time2SimStr(dt);
        }
        /// <summary>
        /// Compact 14-digit form, which ObjectToDateTime parses back.
        /// </summary>
        public string Time2SimStr(DateTime date)
        {
            string str = date.ToString("yyyyMMddHHmmss");
            return str;
        }

        /// <summary>
        /// yyyy-MM-dd
        /// </summary>
        /// <param name="date10"></param>
        /// <returns></returns>
        public DateTime Str2Date(string date10)
        {
            DateTime dt;
            System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
            // Null input is treated as "". Dashes become slashes so the text fits the yyyy/MM/dd
            // short date pattern set below. Any failure returns a fixed fallback date instead of
            // throwing.
            string date = date10 ?? "";
            date = date.Replace("-", "/");
            dtFormat.ShortDatePattern = "yyyy/MM/dd";
            try
            {
                dt = System.Convert.ToDateTime(date, dtFormat);
            }
            catch
            {
                dt = System.Convert.ToDateTime("1800/01/01", dtFormat);
            }
            return dt;
        }
        /// <summary>
        ///  返回时间乱序字符串
        /// </summary>
        /// <returns></returns>
        public string GetTimeRnd()
        {
            // Uses the current time.
            return GetTimeRnd(DateTime.Now);
        }

        /// <summary>
        /// Takes the Unix-seconds string and appends "1234567890" so that at least 10 characters
        /// can be indexed. Its first 10 characters are reordered as 9,7,0,2,5,1,3,4,6,8, so
        /// "0123456789" becomes "9702513468". GetShowTimeStByRnd undoes this order.
        /// </summary>
        public string GetTimeRnd(DateTime dateTime)
        {
            string ts = GetTimeStampC(dateTime) + "1234567890";
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append(ts[9]);
            str.Append(ts[7]);

            str.Append(ts[0]);
            str.Append(ts[2]);
            str.Append(ts[5]);
            str.Append(ts[1]);
            str.Append(ts[3]);
            str.Append(ts[4]);
            str.Append(ts[6]);
            str.Append(ts[8]);
            return str.ToString();
        }
        /// <summary>
        /// Applies the inverse of GetTimeRnd's permutation: output position k takes input
        /// 2,5,3,6,7,4,8,1,9,0. "9702513468" comes back as "0123456789". Input shorter than 10
        /// characters is padded with the same filler digits.
        /// </summary>
        public string GetShowTimeStByRnd(string rnd)
        {
            string ts = rnd.Trim() + "1234567890";
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append(ts[2]);
            str.Append(ts[5]);
            str.Append(ts[3]);

            str.Append(ts[6]);
            str.Append(ts[7]);
            str.Append(ts[4]);
            str.Append(ts[8]);
            str.Append(ts[1]);
            str.Append(ts[9]);
            str.Append(ts[0]);
            return str.ToString();
        }



        /// <summary>
        /// Seconds since the local epoch, for the current time.
        /// </summary>
        public long GetTimeStampN()
        {
            return GetTimeStampN(DateTime.Now);
        }
        /// <summary>
        /// Text form of GetTimeStampN for the current time.
        /// </summary>
        public string GetTimeStampC()
        {

            return GetTimeStampC(DateTime.Now);
        }

        /// <summary>
        /// 根据输入时间返回时间戳
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public long GetTimeStampN(System.DateTime dateTime)
        {
            // The Unix epoch is passed through TimeZone.CurrentTimeZone.ToLocalTime, so dateTime
            // is measured against the epoch in local time. The cast to long drops fractional
            // seconds.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            long timeStamp = (long)(dateTime - startTime).TotalSeconds;
            return timeStamp;
        }
        /// <summary>
        ///  根据输入时间返回时间戳C
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public string GetTimeStampC(System.DateTime dateTime)
        {
            // Decimal text of GetTimeStampN; GetTimeRnd builds on it.
            return (GetTimeStampN(dateTime) + "").Trim();
        }

        /// <summary>
        /// 将Unix时间戳转换为DateTime类型
        /// </summary>
        /// <param name="unixTimeStamp"></param>
        /// <returns></returns>
        public System.DateTime TimestampToDataTime(long unixTimeStamp)
        {
            // Uses the same local epoch as GetTimeStampN, so a round trip restores the local time
            // to the second.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            System.DateTime t = startTime.AddSeconds(unixTimeStamp);
            return t;
        }
        #endregion

        #region //加密解密字符串
        /// <summary>
        /// Shifts each character down by 27 plus one of two offsets and writes the results as hex,
        /// prefixed with a header that EncryptToString reads back to undo the shift. Each character
        /// whose shifted code falls in 0 to 255 yields exactly two hex digits.
        /// </summary>
        public string StringToEncrypt(string str)
        {
            StringBuilder result = new StringBuilder();
            Random rnd = new Random();
            int rndnum = rnd.Next(100, 10000);
            // Both offsets are 0 to 4. They are packed as subtract1*10+subtract2 (at most 44) into
            // the leading two hex digits. For rndnum 1234: 1234 % 119 = 44, then 44 % 5 = 4, and
            // 1234 % 5 = 4, so the header is 44, written "2C".
            int subtract1 = rndnum % 119 % 5;
            int subtract2 = rndnum % 5;
            rndnum = subtract1 * 10 + subtract2;
            result.Append(rndnum.ToString("X2"));
            int m = str.Length;
            int n;
            for (int i = 0; i < m; i++)
            {
                // Even positions subtract 27+subtract2 and odd positions subtract 27+subtract1;
                // 'A' (65) at position 0 with offset 4 gives 34, written "22".
                if (i % 2 == 0)
                {
                    n = str[i] - 27 - subtract2;
                }
                else
                {
                    n = str[i] - 27 - subtract1;
                }
                result.Append(n.ToString("X2"));
            }
            return result.ToString();
        }
        /// <summary>
        /// Splits enc into two-digit hex pairs. Pair 0 is the header: its tens digit is subtract1
        /// (t1) and its units digit is subtract2 (t2).
        /// </summary>
        public string EncryptToString(string enc)
        {
            StringBuilder result = new StringBuilder();
            int length = enc.Length / 2;
            string[] zz = new string[length];
            for (int i = 0; i < length; i++)
            {
                zz[i] = enc.Substring(2 * i, 2);
            }
            int s1 = Convert.ToInt32(zz[0], 16);
            int t1 = s1 / 10;
            int t2 = s1 % 10;
            // Pair i holds character i-1, so odd i (an even character position) adds t2 and even i
            // adds t1, matching StringToEncrypt. "2C22" gives 44, then 34+27+4 = 65, which is "A".
            for (int i = 1; i < length; i++)
            {
                int m = Convert.ToInt32(zz[i], 16);
                if (i % 2 == 0)
                {
                    m += 27 + t1;
                }
                else
                {
                    m += 27 + t2;
                }
                char tz = (char)m;
                result.Append(tz);
            }
            return result.ToString();
        }
        #endregion

        #region  //MD5 ,SHA1,自定义HashA
        /// <summary>
        /// IP、MAC转HASH字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static String GetMD5HashFromString(string str)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] bytValue, bytHash;
            // Hashes UTF-8 bytes. Each hash byte becomes two uppercase hex digits, 32 in total.
            bytValue = System.Text.Encoding.UTF8.GetBytes(str);
            bytHash = md5.ComputeHash(bytValue);
            md5.Clear();
            string resStr = "";
            for (int i = 0; i < bytHash.Length; i++)
            {
                resStr += bytHash[i].ToString("X").PadLeft(2, '0');
            }
            return resStr;
        }
        /// <summary>
        /// IP、MAC转HASH字符
        /// </summary>
        /// <param name="inputstring"></param>
        /// <returns></returns>
        public static String GetSHA1HashFromString(string inputstring)
        {
            SHA1CryptoServiceProvider stringhash = new SHA1CryptoServiceProvider();
            // Hashes ASCII bytes rather than the UTF-8 used for MD5, so non-ASCII characters hash
            // differently in the two methods. The output is 40 uppercase hex digits.
            byte[] hashvalue = stringhash.ComputeHash(Encoding.ASCII.GetBytes(inputstring));
            System.Text.StringBuilder finalhashvalue = new System.Text.StringBuilder();
            int i;
            for (i = 0; i < hashvalue.Length; i++)
            {
                finalhashvalue.AppendFormat("{0:X2}", hashvalue[i]);
            }
            return finalhashvalue.ToString();
        }
        /// <summary>
        /// 对代表机器的编码字符串产生注册码，主要应用于IP地址、机器物理地址等
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetZxrdHashFromString(string str)
        {
            StringBuilder strHash = new StringBuilder();
            string hashStr1 = GetMD5HashFromString(str);
            string hashStr2 = GetSHA1HashFromString(str);
            // Builds a 50-character code: a literal "9" followed by fixed slices of the 32-digit
            // MD5 and 40-digit SHA-1 strings in a set order. IsRightZxrdCode checks the same
            // slices at the same offsets, so the two lists must change together.
            strHash.Append("9");
            strHash.Append(hashStr1.Substring(30, 1));
            strHash.Append(hashStr1.Substring(27, 2));
            strHash.Append(hashStr2.Substring(9, 3));
            strHash.Append(hashStr2.Substring(18, 1));
            strHash.Append(hashStr1.Substring(11, 3));
            strHash.Append(hashStr1.Substring(18, 4));
            strHash.Append(hashStr2.Substring(22, 3));
            strHash.Append(hashStr2.Substring(27, 2));
            strHash.Append(hashStr2.Substring(30, 3));
            strHash.Append(hashStr2.Substring(34, 3));
            strHash.Append(hashStr1.Substring(5, 2));
            strHash.Append(hashStr1.Substring(24, 2));
            strHash.Append(hashStr1.Substring(4, 1));
            strHash.Append(hashStr2.Substring(1, 2));
            strHash.Append(hashStr2.Substring(5, 2));
            strHash.Append(hashStr2.Substring(38, 1));
            strHash.Append(hashStr2.Substring(20, 2));
            strHash.Append(hashStr1.Substring(2, 1));
            strHash.Append(hashStr1.Substring(9, 2));
            strHash.Append(hashStr2.Substring(13, 4));
            strHash.Append(hashStr1.Substring(16, 1));
            strHash.Append(hashStr2.Substring(8, 2));
            strHash.Append(hashStr2.Substring(26, 2));
            return strHash.ToString();
        }
        /// <summary>
        /// Returns 50 without checking when verification is 1 or source begins with "ERROR", and
        /// -99 when the code is shorter than 50. Otherwise it returns -1 to -24 for the first
        /// segment that differs, in building order, or the code's length when all match, so
        /// characters beyond position 50 are ignored. The comparison is case-sensitive against
        /// uppercase hashes.
        /// </summary>
        public static int IsRightZxrdCode(string source, string zxrdstr, int verification)
        {
            if (verification == 1)                          //不需要验证
            {
                return 50;
            }
            if (source.IndexOf("ERROR") == 0)
            {
                return 50;
            }
            if (zxrdstr.Length < 50) return -99;
            string hashStr1 = GetMD5HashFromString(source);
            string hashStr2 = GetSHA1HashFromString(source);
            if (zxrdstr.Substring(0, 1) != "9") return -1;
            if (zxrdstr.Substring(1, 1) != hashStr1.Substring(30, 1)) return -2;
            if (zxrdstr.Substring(2, 2) != hashStr1.Substring(27, 2)) return -3;
            if (zxrdstr.Substring(4, 3) != hashStr2.Substring(9, 3)) return -4;
            if (zxrdstr.Substring(7, 1) != hashStr2.Substring(18, 1)) return -5;
            if (zxrdstr.Substring(8, 3) != hashStr1.Substring(11, 3)) return -6;
            if (zxrdstr.Substring(11, 4) != hashStr1.Substring(18, 4)) return -7;
            if (zxrdstr.Substring(15, 3) != hashStr2.Substring(22, 3)) return -8;
            if (zxrdstr.Substring(18, 2) != hashStr2.Substring(27, 2)) return -9;
            if (zxrdstr.Substring(20, 3) != hashStr2.Substring(30, 3)) return -10;
            if (zxrdstr.Substring(23, 3) != hashStr2.Substring(34, 3)) return -11;
            if (zxrdstr.Substring(26, 2) != hashStr1.Substring(5, 2)) return -12;
            if (zxrdstr.Substring(28, 2) != hashStr1.Substring(24, 2)) return -13;
            if (zxrdstr.Substring(30, 1) != hashStr1.Substring(4, 1)) return -14;
            if (zxrdstr.Substring(31, 2) != hashStr2.Substring(1, 2)) return -15;
            if (zxrdstr.Substring(33, 2) != hashStr2.Substring(5, 2)) return -16;
            if (zxrdstr.Substring(35, 1) != hashStr2.Substring(38, 1)) return -17;
            if (zxrdstr.Substring(36, 2) != hashStr2.Substring(20, 2)) return -18;
            if (zxrdstr.Substring(38, 1) != hashStr1.Substring(2, 1)) return -19;
            if (zxrdstr.Substring(39, 2) != hashStr1.Substring(9, 2)) return -20;
            if (zxrdstr.Substring(41, 4) != hashStr2.Substring(13, 4)) return -21;
            if (zxrdstr.Substring(45, 1) != hashStr1.Substring(16, 1)) return -22;
            if (zxrdstr.Substring(46, 2) != hashStr2.Substring(8, 2)) return -23;
            if (zxrdstr.Substring(48, 2) != hashStr2.Substring(26, 2)) return -24;
            return zxrdstr.Length;
        }
        #endregion

        #region   转化特定代码字符串
        /// <summary>
        /// 全角转化成半角
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static string FullToHalf(string inputString)
        {

            char[] c = inputString.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // Reads each char's UTF-16 little-endian bytes; a high byte of 255 means
                // U+FF00–U+FFFF. Adding 32 to the low byte and clearing the high byte maps U+FF21
                // (full-width A) to 0x41, "A". The full-width ideographic space lies outside this
                // block and stays as it is. The byte addition wraps for low bytes of 224 or more.
                byte[] b = System.Text.Encoding.Unicode.GetBytes(c, i, 1);
                if (b.Length == 2)
                {
                    if (b[1] == 255)
                    {
                        b[0] = (byte)(b[0] + 32);
                        b[1] = 0;
                        c[i] = System.Text.Encoding.Unicode.GetChars(b)[0];
                    }
                }
            }
            string strNew = new string(c);

            return strNew;
        }
        /// <summary>
        /// XML 转意字符 转成 字符
        /// </summary>
        /// <param name="xml0"></param>
        /// <returns></returns>
        public static string ZhuanyiXml2Str(string xml0)
        {
            if (xml0 == null) return "";
            string xml = xml0;
            xml = xml.Replace("&lt;", "<");
            xml = xml.Replace("&gt;", ">");
            xml = xml.Replace("&quot;", "\"");
            xml = xml.Replace("&apos;", "'");
            // &amp; is replaced last, so "&amp;lt;" yields "&lt;" rather than "<".
            xml = xml.Replace("&amp;", "&");
            return xml;
        }
        /// <summary>
        /// 字符 转XML转意字符 
        /// </summary>
        /// <param name="str0"></param>
        /// <returns></returns>
        public static string ZhuanyiStr2Xml(string str0)
        {
            if (str0 == null) return "";
            string str = str0;
            if (str.IndexOf("&") >= 0)
            {
                // Escapes only ampersands that do not already start one of the five entity
                // references, so an existing "&lt;" stays as it is and "a&b" becomes "a&amp;b".
                str = System.Text.RegularExpressions.Regex.Replace(str, "&(?!(amp|lt|gt|quot|apos);)", "&amp;");
            }
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "&apos;");

            return str;
        }
        #endregion


    }
}

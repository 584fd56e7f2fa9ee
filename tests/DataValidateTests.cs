/*
 * Checks DataValidate's static text checks (integers, numbers, single characters, e-mail,
 * identity-card and alphanumeric text) and its instance address checks. IsLocalAddr is tested
 * inside a TempDir, first on loopback, private, public and host-name addresses. It is then tested
 * with concom.ini and connect.ini written into that folder, which switch it to a forced mode that
 * compares against a stored address.
 */
using System.IO;
using Xunit;

namespace Common.Tests
{
    public class DataValidateTests
    {
        [Fact]
        public void ValidatesText()
        {
            Assert.True(DataValidate.IsInteger("-42"));
            // A lone sign fails, and so does a decimal point for IsInteger. IsNumber accepts one
            // leading minus and one dot, but rejects a second dot or a minus inside the text.
            Assert.False(DataValidate.IsInteger("-"));
            Assert.False(DataValidate.IsInteger("4.2"));
            Assert.True(DataValidate.IsNumber("-1.5"));
            Assert.False(DataValidate.IsNumber("1.2.3"));
            Assert.False(DataValidate.IsNumber("1-2"));
            Assert.True(DataValidate.IsNumber('7'));
            Assert.False(DataValidate.IsNumber('x'));
            Assert.True(DataValidate.IsEmail("a.b@mail.example.cn"));
            Assert.False(DataValidate.IsEmail("no-at.example"));
            // An 18-character number ending in X and a 15-digit number both pass, while 16 digits
            // fails.
            Assert.True(DataValidate.IsIdentityCard("11010519491231002X"));
            Assert.True(DataValidate.IsIdentityCard("110105491231002"));
            Assert.False(DataValidate.IsIdentityCard("1101051949123100"));
            // An embedded space is enough to fail IsNumAndEnCh.
            Assert.True(DataValidate.IsNumAndEnCh("abc123"));
            Assert.False(DataValidate.IsNumAndEnCh("abc 123"));
            Assert.True(DataValidate.IsLetter('Z'));
            Assert.False(DataValidate.IsLetter('5'));
            // IsSymbol accepts printable punctuation such as ~ and !, but not letters, the space,
            // or character 127.
            Assert.True(DataValidate.IsSymbol('~'));
            Assert.False(DataValidate.IsSymbol('a'));
        }

        [Fact]
        public void ScientificNotationNeedsOneDotAndOneExponent()
        {
            // A mantissa with one dot and one signed exponent, in either case of E, passes. A
            // second exponent or trailing letters make it fail.
            Assert.True(DataValidate.IsNumber("1.5E+10"));
            Assert.True(DataValidate.IsNumber("2.5e-30"));
            Assert.False(DataValidate.IsNumber("1.5E+1E+0"));
            Assert.False(DataValidate.IsNumber("1.5E+1a"));
        }

        [Fact]
        public void EmailMustBeTheWholeText()
        {
            Assert.False(DataValidate.IsEmail("hello a@b.cn"));
            Assert.False(DataValidate.IsEmail("a@b.cn and more"));
        }

        [Fact]
        public void DelIsNoSymbol()
        {
            Assert.False(DataValidate.IsSymbol((char)127));
            Assert.True(DataValidate.IsSymbol('!'));
            Assert.False(DataValidate.IsSymbol(' '));
        }

        [Fact]
        public void ChecksAddresses()
        {
            DataValidate dv = new DataValidate();
            // IsIPV4 rejects a part of 256 and a part of -1, while 255 is still accepted.
            Assert.True(dv.IsIPV4("10.0.0.255"));
            Assert.False(dv.IsIPV4("10.0.0.256"));
            Assert.False(dv.IsIPV4("10.-1.0.1"));
            using (TempDir dir = new TempDir())
            {
                // The address is accepted with surrounding spaces, as are the 192.168, 172.20 and
                // 10 private ranges.
                Assert.True(dv.IsLocalAddr(" 127.0.0.1 "));
                Assert.True(dv.IsLocalAddr("192.168.2.7"));
                Assert.True(dv.IsLocalAddr("172.20.0.1"));
                Assert.True(dv.IsLocalAddr("10.1.2.3"));
                // Only the private and link-local parts of 192, 172 and 169 are local.
                Assert.False(dv.IsLocalAddr("192.0.2.7"));
                Assert.False(dv.IsLocalAddr("172.217.0.1"));
                Assert.False(dv.IsLocalAddr("169.1.1.1"));
                Assert.True(dv.IsLocalAddr("host.intranet.example"));
                Assert.False(dv.IsLocalAddr(".intranet.example"));
                Assert.False(dv.IsLocalAddr("300.1.1.1"));
                Assert.False(dv.IsLocalAddr("203.0.113.77"));
                // The forced mode: concom.ini says compulsion, and the first 8 characters of
                // connect.ini decide.
                File.WriteAllText(dir.File("concom.ini"), "compulsion");
                File.WriteAllText(dir.File("connect.ini"), "203.0.113.9");
                Assert.True(dv.IsLocalAddr("203.0.113.77"));
                Assert.False(dv.IsLocalAddr("203.0.120.77"));
                // Writing "off" leaves the forced mode, so the same address is again not local.
                File.WriteAllText(dir.File("concom.ini"), "off");
                Assert.False(dv.IsLocalAddr("203.0.113.77"));
            }
        }
    }
}

/*
 * Checks BinConversion's static conversions between decimal, hexadecimal and binary text. Bad
 * input yields -100, and that value is then converted on like any ordinary number.
 */
using Xunit;

namespace Common.Tests
{
    public class BinConversionTests
    {
        [Fact]
        public void ConvertsBetweenBases()
        {
            Assert.Equal("FF", BinConversion.Dec2Hex(255));
            // A width argument left-pads the result with zeros: 15 becomes F and then 0F, and A
            // becomes 1010 and then 00001010.
            Assert.Equal("0F", BinConversion.Dec2Hex(15, 2));
            Assert.Equal(175, BinConversion.Hex2Dec("0xAF"));
            Assert.Equal(175, BinConversion.Hex2Dec("af"));
            Assert.Equal("101", BinConversion.Dec2Bin(5));
            Assert.Equal(5, BinConversion.Bin2Dec("101"));
            Assert.Equal("00001010", BinConversion.Hex2Bin("A", 8));
            Assert.Equal("A", BinConversion.Bin2Hex("1010"));
        }

        [Fact]
        public void BadInputGivesTheFailureValue()
        {
            Assert.Equal(-100, BinConversion.Hex2Dec("xyz"));
            Assert.Equal(-100, BinConversion.Hex2Dec(null));
            Assert.Equal(-100, BinConversion.Bin2Dec("102"));
            // Negative values come out as 32-bit two's complement. For example, -1 is FFFFFFFF,
            // and the -100 from the bad digit 2 in "12" is FFFFFF9C.
            Assert.Equal("FFFFFFFF", BinConversion.Dec2Hex(-1));
            // The failure value travels on, converted like any other value.
            Assert.Equal(BinConversion.Dec2Bin(-100), BinConversion.Hex2Bin("zz"));
            Assert.Equal("FFFFFF9C", BinConversion.Bin2Hex("12"));
        }
    }
}

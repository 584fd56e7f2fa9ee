/*
 * Converts between decimal integers and hexadecimal or binary strings using .NET formatting and
 * parsing. The string-to-number methods never throw, because any parse failure yields -100.
 * Hex2Bin and Bin2Hex chain one parse and one format, so a failed parse flows on as -100.
 */
using System;

namespace Common {
    /// <summary>
    /// 进制转换
    /// </summary>
    public class BinConversion {
        /// <summary>
        /// 返回10进制数转成16进制的值
        /// </summary>
        /// <param name="dec">10进制数</param>
        /// <param name="length">截取长度，0表示全部</param>
        /// <returns>结果</returns>
        public static string Dec2Hex( int dec, int length = 0 ) {
            // The X format prints negative numbers as their 32-bit two's complement: 255 gives
            // "FF" and -1 gives "FFFFFFFF".
            string result = string.Format( "{0:X}", dec );
            if ( length > 0 ) result = StringOper.GetRightFixLength( result, length );
            return result;
        }

        /// <summary>
        /// 将采用'AFC3'或者'0xAFC3'形式传入的16进制格式转成10进制数,报错返回-100,-1表示处理参数
        /// </summary>
        /// <param name="hex">16进制数</param>
        /// <returns>结果</returns>
        public static int Hex2Dec( string hex ) {
            int result = -100;
            try {
                // The test runs on the lowercased text, so a "0X" prefix also takes this branch.
                // Convert.ToInt32 with base 16 accepts the prefix, while Int32.Parse with
                // HexNumber does not. "AFC3" and "0xAFC3" both give 44995, and a null string
                // throws inside the try and yields -100.
                if ( hex.ToLower().IndexOf( "0x" ) == 0 ) {
                    result = Convert.ToInt32( hex, 16 );
                } else {
                    result = Int32.Parse( hex, System.Globalization.NumberStyles.HexNumber );
                }
            } catch {

            }
            return result;
        }

        /// <summary>
        /// 返回10进制数转成2进制的值
        /// </summary>
        /// <param name="dec">10进制数</param>
        /// <param name="length">截取长度，0表示全部</param>
        /// <returns>结果</returns>
        public static string Dec2Bin( int dec, int length = 0 ) {
            // Negative values come out as 32 binary digits of two's complement; 10 gives "1010".
            string result = System.Convert.ToString( dec, 2 );
            if ( length > 0 ) result = StringOper.GetRightFixLength( result, length );
            return result;
        }

        /// <summary>
        /// 将2进制格式转成10进制数,报错返回-100,-1表示处理参数
        /// </summary>
        /// <param name="bin">2进制数</param>
        /// <returns>结果</returns>
        public static int Bin2Dec( string bin ) {
            int result = -100;
            try {
                result = Convert.ToInt32( bin, 2 );
            } catch {

            }
            return result;
        }

        /// <summary>
        /// 16进制数转成2进制数
        /// </summary>
        /// <param name="hex">16进制数</param>
        /// <param name="length">字符串2进制长度</param>
        /// <returns>结果</returns>
        public static string Hex2Bin( string hex, int length = 0 ) {
            // An unparsable hex string reaches Dec2Bin as -100 and is formatted like any other
            // number.
            return Dec2Bin( Hex2Dec( hex ), length );
        }

        /// <summary>
        /// 2进制数转成16进制数
        /// </summary>
        /// <param name="bin">2进制数</param>
        /// <param name="length">16进制长度</param>
        /// <returns>结果</returns>
        public static string Bin2Hex( string bin, int length = 0 ) {
            return Dec2Hex( Bin2Dec( bin ), length );
        }

     
    }
}

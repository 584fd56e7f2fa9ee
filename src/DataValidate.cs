/*
 * Static checks decide whether strings or single characters look like integers, decimals, e-mail
 * addresses, identity numbers or plain ASCII text, using regular expressions and character code
 * ranges. Two instance methods test IPv4 text. IsIPV4 range-checks each part. IsLocalAddr tests
 * host-name markers, calls IsIPV4, matches private prefixes, and then consults two files in the
 * current directory.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Common {
    /// <summary>
    /// 数据验证
    /// </summary>
    public class DataValidate {
        /// <summary>
        /// 验证输入是否为整数
        /// </summary>        
        public static bool IsInteger( string txt0 ) {
            string txt = txt0;
            // One leading minus is removed, and only when something follows it. So "-" alone and
            // "" fail, "-12" passes and "+5" fails. A null argument throws here, outside any
            // handler.
            if ( txt0.Length > 1 ) {
                if ( txt0.Substring( 0, 1 ) == "-" )
                    txt = txt0.Substring( 1 );
            }
            Regex regex = new Regex( "^[0-9]\\d*$" );
            return regex.IsMatch( txt );
        }

        /// <summary>
        /// 验证输入是否为小数
        /// </summary>
        public static bool IsNumber( string strNumber ) {
            Regex objNotNumberPattern = new Regex( "[^0-9.-]" );
            Regex objTwoDotPattern = new Regex( "[0-9]*[.][0-9]*[.][0-9]*" );
            Regex objTwoMinusPattern = new Regex( "[0-9]*[-][0-9]*[-][0-9]*" );
            string strValidRealPattern = "^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
            string strValidIntegerPattern = "^[-]?[0-9]+$";
            Regex objNumberPattern = new Regex( "(" + strValidRealPattern + ")|(" + strValidIntegerPattern + ")" );
            // All four tests must agree: only digits, dots and minus signs; no two dots; no two
            // minus signs; and one of the anchored shapes. "-.5" and "3.14" pass, but "5." fails
            // because the real pattern must end in a digit. "1-2" fails because a minus may only
            // lead.
            bool result = !objNotNumberPattern.IsMatch( strNumber ) && !objTwoDotPattern.IsMatch( strNumber ) && !objTwoMinusPattern.IsMatch( strNumber ) && objNumberPattern.IsMatch( strNumber );
            //科学计数法
            if ( !result && strNumber.Length > 5 && strNumber.Substring( 1, 1 ) == "." ) {
                int e = StringOper.AppearTimes( strNumber.ToUpper(), "E+" ) + StringOper.AppearTimes( strNumber.ToUpper(), "E-" );
                int d = StringOper.AppearTimes( strNumber, "." );
                if ( e == 1 && d == 1 ) {
                    string strsub = strNumber.ToUpper().Replace( ".", "" ).Replace( "E+", "" ).Replace( "E-", "" );
                    foreach ( char ch in strsub ) {
                        if ( !IsNumber( ch ) ) return false;
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 验证字符是否为阿拉伯数字
        /// </summary> 
        public static bool IsNumber( char c ) {
            int ii = ( int )c;
            //数字0-9:48-57            
            if ( ( ii >= 48 ) && ( ii <= 57 ) ) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// 验证输入的是否为E-MAIL
        /// </summary>
        /// <param name="txt"></param>
        public static bool IsEmail( string txt ) {
            // The pattern is anchored, so the whole text must be the address.
            Regex reg = new Regex( @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$" );
            return reg.IsMatch( txt );
        }

        /// <summary>
        /// 验证输入的是否为有效身份证号
        /// </summary>
        /// <param name="txt"></param>
        public static bool IsIdentityCard( string txt ) {
            // Only length and characters are tested: 15 digits, 18 digits, or 17 digits followed
            // by X or x.
            Regex reg = new Regex( @"^(\d{15}$|^\d{18}$|^\d{17}(\d|X|x))$" );
            return reg.IsMatch( txt );
        }

        /// <summary>
        /// 判断是否是数字和英文字母
        /// </summary>
        /// <param name="input">要检查的入参</param>
        public static bool IsNumAndEnCh( string input ) {
            // At least one character is needed, so an empty string fails; only ASCII letters and
            // digits match.
            Regex regex = new Regex( "^[A-Za-z0-9]+$" );
            return regex.IsMatch( input );
        }

        /// <summary>
        /// 验证字符是否为英文字母。
        /// </summary> 
        /// <param name="c">需验证的字符</param>
        public static bool IsLetter( char c ) {
            int ii = ( int )c;
            //大写英文字母：65-90,小写英文字母97-122           
            if ( ( ( ii >= 65 ) && ( ii <= 90 ) ) || ( ( ii >= 97 ) && ( ii <= 122 ) ) ) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// 验证字符是否为半角符号.
        /// </summary>
        /// <param name="c">需验证的字符</param>
        public static bool IsSymbol( char c ) {
            int ii = ( int )c;
            // These are the ASCII punctuation ranges between digits and letters; they end at 126
            // '~', since 127 is the control character DEL.
            if ( ( ii >= 33 && ii <= 47 ) ||
                ( ii >= 58 && ii <= 64 ) ||
                ( ii >= 91 && ii <= 96 ) ||
                ( ii >= 123 && ii <= 126 ) ) {
                return true;
            } else {
                return false;
            }
        }
        #region 自定义验证
        /// <summary>
        /// IP地址是否正常
        /// </summary>
        /// <param name="ipStr0">带.的IPV4地址</param>
        /// <returns>bool结果</returns>
        public bool IsIPV4( string ipStr0 ) {
            // Each part must be a number from 0 to 255. Only the first four parts are checked,
            // and a part that is missing or not a whole number counts as 0.
            List<string> ipList = StringOper.StrToList( ipStr0, 4, '.' );
            foreach ( string ipStr in ipList ) {
                int ip = StringOper.ObjectToInt( ipStr );
                if ( ip > 255 || ip < 0 ) return false;
            }
            return true;
        }

        /// <summary>
        /// 是否为本地地址
        /// </summary>
        /// <param name="ipStr0">带.的IPV4地址</param>
        /// <returns>bool结果</returns>
        public bool IsLocalAddr( string ipStr0 ) {
            string ipAddress = ipStr0.Trim().ToUpper();
            // A marker counts only when it appears after the first character, since a match at
            // position 0 gives 0. The text was upper-cased, so the test ignores case.
            if ( ipAddress.IndexOf( ".INTRANET.EXAMPLE" ) > 0 || ipAddress.IndexOf( ".PORTAL.EXAMPLE" ) > 0 ) return true;
            else if ( !IsIPV4( ipAddress ) ) {
                return false;
            } else {
                if ( ipAddress == "127.0.0.1" ) {
                    return true;
                } else {
                    // These are prefix tests on the text for the private and link-local ranges:
                    // 192.168., 172.16. to 172.31., 169.254. and 10.
                    if ( ipAddress.IndexOf( "192.168." ) == 0 ) {
                        return true;
                    } else {
                        if ( Regex.IsMatch( ipAddress, @"^172\.(1[6-9]|2[0-9]|3[01])\." ) ) {
                            return true;
                        } else {
                            if ( ipAddress.IndexOf( "169.254." ) == 0 ) {
                                return true;
                            } else {
                                if ( ipAddress.IndexOf( "10." ) == 0 ) {
                                    return true;
                                } else {
                                    //concom.ini:compulsion
                                    string concomMode = FileSystemOperation.ReadSingleFile( System.IO.Directory.GetCurrentDirectory() + "\\" + "concom.ini", "GB2312" );
                                    // concom.ini was read from the current working directory. Only
                                    // when its whole content equals "compulsion" is connect.ini
                                    // read. The StringOper.GetLeftStr results with length 8 of
                                    // that file's content and of this address are then compared.
                                    if ( concomMode == "compulsion" ) {
                                        string connectFile = System.IO.Directory.GetCurrentDirectory() + "\\" + "connect.ini";
                                        string connectIp = FileSystemOperation.ReadSingleFile( connectFile, "GB2312" );

                                        if ( StringOper.GetLeftStr( connectIp, 8 ) == StringOper.GetLeftStr( ipAddress, 8 ) ) {
                                            return true;
                                        } else {
                                            return false;
                                        }
                                    } else {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}

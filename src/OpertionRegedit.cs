/*
 * Reads and writes Windows registry values through Microsoft.Win32. GetMainKey turns a hive name
 * into a root RegistryKey. The subkey is then opened for reading or created for writing. The
 * fullPathKey overloads split a single "hive\path,value" string with StringOper helpers and
 * delegate to the explicit overloads. GetRegList lists a subkey's value names and reads each one
 * back through GetRegistry. Reads and writes swallow every exception: a failed read returns
 * "NONE", and a failed write does nothing visible.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Common
{
    public class OpertionRegedit
    {
        /// <summary>
        /// 读取系统注册表主键项
        /// </summary>
        /// <param name="mainKey">系统注册表主键</param>
        /// <param name="subKey">指定项要开创或打开的子项的名称或路径</param>
        /// <param name="keyName">要获取的名/值对的名称</param>
        /// <returns>返回串类型的主键值</returns>
        public string GetRegistry(string mainKey, string subKey, string keyName)
        {
            // Callers get "NONE" whenever anything in the try fails. Examples are a missing
            // subkey, where OpenSubKey yields null and the next call throws, and a missing value,
            // where GetValueKind throws.
            string value = "NONE";
            try
            {
                RegistryKey rMainKey = GetMainKey(mainKey);
                RegistryKey rSubKey = rMainKey.OpenSubKey(subKey);
                // Multi-string values are flattened with "~" after every element, so {"a","b"}
                // becomes "a~b~" and an empty array gives "". Other kinds use ToString, so DWORD 5
                // becomes "5".
                if (rSubKey.GetValueKind(keyName) == RegistryValueKind.MultiString)
                {
                    string[] s = (string[])rSubKey.GetValue(keyName, "none");
                    value = "";
                    foreach (var item in s)
                    {
                        value = value + item + "~";
                    }
                }
                else
                    value = rSubKey.GetValue(keyName, "none").ToString();
                rSubKey.Close();
                rMainKey.Close();
            }
            catch (Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// 读取指定注册表路径的值
        /// </summary>
        /// <param name="fullPathKey">类似：HKEY_LOCAL_MACHINE\SYSTEM\ControlSet001\Control\TimeZoneInformation,TimeZoneKey,</param>
        /// <returns>返回串类型的主键值</returns>
        public string GetRegistry(string fullPathKey)
        {
            // The hive name comes from the left of the backslash via StringOper.GetLeftStr, and
            // the remainder from its right. That remainder is split at the comma into the subkey
            // path and the value name.
            string MainKey = StringOper.GetLeftStr(fullPathKey, "\\");

            string SubKey;
            string KeyName;
            string OtherStr = StringOper.GetRightStr(fullPathKey, "\\");

            SubKey = StringOper.GetLeftStr(OtherStr, ",");
            KeyName = StringOper.GetRightStr(OtherStr, ",");

            return GetRegistry(MainKey, SubKey, KeyName);
        }

        /// <summary>
        /// 获取注册表下指定子项的所有数据
        /// </summary>
        public List<string> GetRegList(string mainKey, string subKey)
        {
            // Each entry has the form "name|value". Values come through GetRegistry, so
            // multi-strings arrive "~"-joined and unreadable ones as "NONE". This method has no
            // try, so a missing subkey throws to the caller.
            List<string> list = new List<string>();
            RegistryKey rMainKey = GetMainKey(mainKey);
            RegistryKey rSubKey = rMainKey.OpenSubKey(subKey);
            string[] keyNameList = rSubKey.GetValueNames();
            // The subkey is closed before the loop because each GetRegistry call opens its own
            // handle.
            rSubKey.Close();
            foreach (string item in keyNameList)
            {
                string paraVal = GetRegistry(mainKey, subKey, item);
                list.Add(item + "|" + paraVal);
            }
            return list;
        }

        /// <summary>
        /// 向注册表指定主键项中写入指定的串值,若存在就更新，若不存在就创建
        /// </summary>
        /// <param name="mainKey">系统注册表主键</param>
        /// <param name="subKey">指定项要开创或打开的子项的名称或路径</param>
        /// <param name="keyName">要获取的名/值对的名称</param>
        /// <param name="value">将被存储的值</param>
        public void SetRegistry(string mainKey, string subKey, string keyName, string value)
        {
            try
            {
                RegistryKey rMainKey = GetMainKey(mainKey);
                // CreateSubKey opens the path if it exists and creates it if not. SetValue then
                // stores the value as REG_SZ, replacing a value of any other kind under that name.
                // Errors such as denied access are swallowed, so the caller gets no failure
                // signal.
                RegistryKey rSubKey = rMainKey.CreateSubKey(subKey);
                rSubKey.SetValue(keyName, value, RegistryValueKind.String);
                rSubKey.Close();
                rMainKey.Close();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写入指定注册表路径的值
        /// </summary>
        /// <param name="fullPathKey">类似：HKEY_LOCAL_MACHINE\SYSTEM\ControlSet001\Control\TimeZoneInformation,TimeZoneKey,</param>
        public void SetRegistry(string fullPathKey, string value)
        {
            // Uses the same split as the reading overload: the hive before the backslash, then the
            // path and value name around the comma.
            string MainKey = StringOper.GetLeftStr(fullPathKey, "\\");

            string SubKey;
            string KeyName;
            string OtherStr = StringOper.GetRightStr(fullPathKey, "\\");

            SubKey = StringOper.GetLeftStr(OtherStr, ",");
            KeyName = StringOper.GetRightStr(OtherStr, ",");

            SetRegistry(MainKey, SubKey, KeyName, value);
        }

        private RegistryKey GetMainKey(string mainKey)
        {
            RegistryKey Key = null;
            // The match is exact and case-sensitive. Any other text, including null or a lowercase
            // hive name, falls to the default and resolves to HKEY_LOCAL_MACHINE.
            switch (mainKey)
            {
                case "HKEY_CLASSES_ROOT":
                    Key = Registry.ClassesRoot;
                    break;
                case "HKEY_CURRENT_USER":
                    Key = Registry.CurrentUser;
                    break;
                case "HKEY_USERS":
                    Key = Registry.Users;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    Key = Registry.CurrentConfig;
                    break;
                default:
                    Key = Registry.LocalMachine;
                    break;
            }
            return Key;
        }
    }
}

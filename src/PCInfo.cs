/*
 * Gathers machine-identity data from DNS and WMI: IPv4 addresses, enabled adapters' MAC addresses,
 * the broadcast address, the disk model and disk or volume serials. IPv4 results pass through
 * DataValidate.IsLocalAddr, GetPcIP wraps GetLocalIPList, and getBroadcasetAddress matches
 * GetPcIP's output against adapter data. GetHardDiskIDALL tries several WMI serial sources in turn
 * and falls back to a hashed system-volume serial. Most methods catch exceptions and return
 * fallback strings ("no", "NONE") or random values instead of throwing. GetPcIP and GetLocalIPList
 * also write their results to text files in the current directory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace Common
{
    /*-----------------------------------------
         * 如果程序要在安装盘有变化的机器上运行，那就不要调用GetSysDiskStr
         * */
    public class PCInfo
    {
        #region ip相关方法

        /// <summary>
        /// 取ipv4的IP地址，多网卡优先取内联的IP地址
        /// </summary>
        public string GetPcIP()
        {
            // This literal is returned only if GetLocalIPList throws. That method catches its own
            // DNS errors, so its result is normally used.
            string ip = "192.168.1.200";
            try
            {
                ip = GetLocalIPList(Dns.GetHostName());
            }
            catch
            {

            }
            // Every call writes the returned string to myip1.txt in the process's current
            // directory, encoded as GB2312.
            FileSystemOperation.WriteFile(System.IO.Directory.GetCurrentDirectory() + "\\myip1.txt", ip, "GB2312");
            return ip;
        }

        /// <summary>
        /// 取本机所有启用网卡的物理地址
        /// </summary>
        public string GetMacString()
        {
            try
            {
                //从WMI获取具有 MAC 地址的所有网络适配器(网卡)
                StringBuilder mac = new StringBuilder();
                ManagementObjectSearcher query = new ManagementObjectSearcher("select * from Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in query.Get())
                {
                    // Only adapters with ipEnabled set contribute, and their MAC strings are
                    // joined with no separator before StringOper.GetSimpleString. If WMI fails,
                    // the result of StringOper.InitRandNum(50) is returned instead of an
                    // adapter-derived value.
                    if (Convert.ToBoolean(mo["ipEnabled"]))
                    {
                        mac.Append(mo["MACAddress"]);
                    }
                }
                return StringOper.GetSimpleString(mac.ToString());
            }
            catch (Exception)
            {
                return StringOper.InitRandNum(50);
            }

        }

        /// <summary>
        /// 取本机的广播地址
        /// </summary>
        public IPAddress getBroadcasetAddress()
        {
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'");
            ManagementObjectCollection queryCollection = query.Get();
            // Returns null unless an enabled adapter lists one of the addresses that GetPcIP
            // returns, joined with commas.
            List<string> localIP = StringOper.StrToList(GetPcIP(), 0, ',');

            foreach (ManagementObject mo in queryCollection)
            {
                // IPAddress and IPSubnet are parallel arrays, so the index of the matched address
                // selects its mask.
                String[] addresses = (String[])mo["IPAddress"];
                foreach (string ipad in addresses)
                {
                    if (localIP.Contains(ipad))
                    {
                        String[] subnet = (String[])mo["IPSubnet"];

                        byte[] addr = IPAddress.Parse(ipad).GetAddressBytes();
                        byte[] mask = IPAddress.Parse(subnet[Array.IndexOf(addresses, ipad)]).GetAddressBytes();
                        // Each broadcast byte is the address byte OR the inverted mask byte. With
                        // mask byte 255 the address byte is kept (37 stays 37), and with mask byte
                        // 0 it becomes 255.
                        for (int i = 0; i < addr.Length; i++)
                            addr[i] = (byte)(~mask[i] | addr[i]);
                        return new IPAddress(addr);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取本机指定ip段（前3个段） 的IP地址列表
        /// </summary>
        public string GetLocalIPList(string hostName)
        {
            // Only IPv4 addresses passing IsLocalAddr go into builder, joined by commas, and
            // DelRightChar removes the trailing comma. If none pass, the method returns "",
            // because builder's content overwrites this initial value.
            string ipv4 = "1.1.1.1";
            StringBuilder allip = new StringBuilder();
            try
            {
                StringBuilder builder = new StringBuilder();
                IPHostEntry ipHost = Dns.GetHostEntry(hostName);
                for (int i = 0; i < ipHost.AddressList.Length; i++)
                {
                    if (ipHost.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipv4 = ipHost.AddressList[i].ToString();

                        if (new DataValidate().IsLocalAddr(ipv4))
                        {
                            builder.Append(ipv4);
                            builder.Append(",");
                        }
                        // allip gathers every IPv4 address whether or not it passes IsLocalAddr;
                        // only this list goes to myip.txt.
                        allip.Append(ipv4);
                        allip.Append(",");
                    }
                }
                ipv4 = builder.ToString();
                if (ipv4 != null && ipv4.Length > 2)
                {
                    ipv4 = StringOper.DelRightChar(ipv4, ',');//去掉右侧逗号
                }
            }
            catch (Exception)
            {
                Random rd = new Random();
                // On a DNS failure a random "0.x.y.z" string is returned. Next's upper bound is
                // exclusive, so each part falls in 0 to 254.
                ipv4 = "0." + rd.Next(0, 0xff) + "." + rd.Next(0, 0xff) + "." + rd.Next(0, 0xff);
            }
            // The file is written even after a failure, holding whatever allip gathered before the
            // exception.
            FileSystemOperation.WriteFile(System.IO.Directory.GetCurrentDirectory() + "\\myip.txt", allip.ToString(), "GB2312");
            return ipv4;
        }

        /// <summary>
        /// 根据域名获取IP列表
        /// </summary>
        public List<string> GetMultiIPList(string hostName)
        {
            List<string> list = new List<string>();
            try
            {
                IPHostEntry ipHost = Dns.GetHostEntry(hostName);
                for (int i = 0; i < ipHost.AddressList.Length; i++)
                {
                    if (ipHost.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        string ipv4 = ipHost.AddressList[i].ToString();

                        // Only addresses passing IsLocalAddr are kept, so a host with none of them
                        // yields an empty list.
                        if (new DataValidate().IsLocalAddr(ipv4))
                        {
                            list.Add(ipv4);
                        }

                    }
                }

            }
            catch (Exception)
            {
                // A failed lookup yields a list containing only the loopback address.
                list.Add("127.0.0.1");
            }

            return list;
        }
        #endregion

        #region 硬盘相关方法
        /// <summary>
        /// 取可用的ID码
        /// </summary>
        public string GetHardDiskIDALL()
        {
            // Each later source is tried only while the current result is shorter than 4
            // characters. A failed lookup's "no" (2 characters) therefore also moves on to the
            // next source. The last step returns the hashed system-volume serial or "NONE".
            string strDi = GetPhysicalMediaSerial() ?? "";
            if (strDi.Length < 4) strDi = GetDiskDriveSerial() ?? "";
            if (strDi.Length < 4) strDi = GetFirstPhysicalMediaSerial() ?? "";
            if (strDi.Length < 4) strDi = GetSystemDiskLabel(GetSysDiskStr());
            return strDi;
        }

        /// <summary>
        /// 获取硬件类型
        /// </summary>
        public static string GetHardDiskType()
        {
            string s = "";
            try
            {
                ManagementClass c1 = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection obj1 = c1.GetInstances();
                foreach (ManagementObject mo1 in obj1)
                {
                    // The loop overwrites s on every pass, so the model of the last drive
                    // enumerated is returned. It is "" with no drives and "no" on any exception,
                    // including a null model value.
                    s = mo1.Properties["model"].Value.ToString();
                }
            }
            catch (Exception)
            {

                s = "no";
            }

            return s;
        }

        private string GetSystemDiskLabel(string diskStr)
        {
            // A "NONE" drive letter from GetSysDiskStr passes straight through without a WMI
            // query.
            if (diskStr == "NONE") return "NONE";
            string SystemDiskLabel;
            try
            {
                // The WMI object path is built from the drive letter plus a colon, such as
                // deviceid="C:".
                ManagementObject mo = new ManagementObject("win32_logicaldisk.deviceid=\"" + diskStr + ":\"");
                mo.Get();
                SystemDiskLabel = mo.GetPropertyValue("VolumeSerialNumber").ToString();
                // The raw volume serial is passed through StringOper.GetZxrdHashFromString,
                // never returned as is.
                SystemDiskLabel = StringOper.GetZxrdHashFromString(SystemDiskLabel);
            }
            catch (Exception)
            {
                SystemDiskLabel = "NONE";
            }
            return (SystemDiskLabel ?? "").Trim();
        }


        /// <summary>
        /// 取系统启动盘盘符，没有：的
        /// </summary>
        public string GetSysDiskLetter()
        {
            string szr = GetSysDiskStr();
            if (szr == "NONE") szr = "C";
            return szr;
        }
        private string GetSysDiskStr()
        {
            try
            {
                // The first character of the system folder path is its drive letter, so "C" comes
                // from a path starting "C:\". An empty path makes Substring throw, which yields
                // "NONE".
                string strSys = (Environment.GetFolderPath(Environment.SpecialFolder.System) ?? "").Trim();
                return strSys.Substring(0, 1);
            }
            catch (Exception)
            {
                return "NONE";
            }


        }

        private string GetPhysicalMediaSerial()
        {
            string strHDID = "";
            try
            {
                string sHDID = "";
                ManagementClass mc = new ManagementClass("Win32_PhysicalMedia");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Keeps the first non-empty serial. If every serial is empty, the last one
                    // seen is kept, and a null becomes "" at the final Trim.
                    sHDID = (string)mo.Properties["SerialNumber"].Value;
                    if (sHDID != string.Empty && sHDID != null)
                        break;
                }
                moc = null;
                mc = null;
                strHDID = sHDID;
            }
            catch (Exception)
            {
                strHDID = "no";
            }
            return (strHDID ?? "").Trim();
        }

        private string GetDiskDriveSerial()
        {
            string strHDID = "";
            try
            {
                string sHDID = string.Empty;
                ManagementClass mc = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Same scan as GetPhysicalMediaSerial, but over Win32_DiskDrive instances.
                    sHDID = (string)mo.Properties["SerialNumber"].Value;
                    if (sHDID != string.Empty && sHDID != null)
                        break;
                }
                mc = null;
                moc = null;
                strHDID = sHDID;
            }
            catch (Exception)
            {
                strHDID = "no";
            }
            return (strHDID ?? "").Trim();
        }


        private string GetFirstPhysicalMediaSerial()
        {
            try
            {
                ManagementObjectSearcher classInstance = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                String disk_id = null;
                foreach (ManagementObject mo in classInstance.Get())
                {
                    // Takes the first instance even when its serial is blank. A null serial makes
                    // ToString throw, so "no" is returned.
                    disk_id = mo["SerialNumber"].ToString().Trim();
                    break;
                }
                return (disk_id ?? "").Trim();
            }
            catch (Exception)
            {
                return "no";
            }
        }
        #endregion

    }
}

/*
 * Checks PCInfo's machine look-ups (IPv4 addresses, MAC string, broadcast address, disk serial and
 * model, system drive) against the live host or against a WMI_DATA file that WithWmiData writes
 * into a TempDir. Each test makes its own TempDir, which is also the working folder, so the myip,
 * concom.ini and connect.ini files that PCInfo writes or reads sit there. WithWmiData sets the
 * variable only while its body runs. Calls made outside that body find no WMI data and take
 * PCInfo's fallback paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Common.Tests
{
    public class PCInfoTests
    {
        /// <summary>
        /// Runs the body with WMI_DATA naming a file of the given instance lines.
        /// </summary>
        static void WithWmiData(TempDir dir, string lines, Action body)
        {
            // Each line is one instance: the class name, then name=value pairs split by '|'. A
            // name ending in [] holds a comma-separated array, as the tests below write them.
            File.WriteAllText(dir.File("wmi.txt"), lines);
            Environment.SetEnvironmentVariable("WMI_DATA", dir.File("wmi.txt"));
            // The finally clears WMI_DATA even when an assertion throws. The variable belongs to
            // the whole process, so without it the data would reach later tests.
            try { body(); }
            finally { Environment.SetEnvironmentVariable("WMI_DATA", null); }
        }

        [Fact]
        public void GivesTheLocalIPAddresses()
        {
            using (TempDir dir = new TempDir())
            {
                PCInfo pc = new PCInfo();
                List<string> expected = new List<string>();
                // Builds the expected value: the host's IPv4 addresses that
                // DataValidate.IsLocalAddr accepts, joined by commas in look-up order.
                foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                    if (address.AddressFamily == AddressFamily.InterNetwork && new DataValidate().IsLocalAddr(address.ToString()))
                        expected.Add(address.ToString());
                Assert.Equal(string.Join(",", expected), pc.GetPcIP());
                // GetPcIP also writes its result to myip1.txt in the working folder, which is why
                // the file is read from the TempDir.
                Assert.Equal(pc.GetPcIP(), File.ReadAllText(dir.File("myip1.txt")));
                Assert.Equal("127.0.0.1", pc.GetLocalIPList("localhost"));
                // The copy written to myip.txt keeps a trailing comma that the returned string
                // does not have.
                Assert.Equal("127.0.0.1,", File.ReadAllText(dir.File("myip.txt")));
                Assert.Equal(new List<string> { "127.0.0.1" }, pc.GetMultiIPList("localhost"));
                // A failed look-up gives a random 0.x.x.x address, or loopback for the list.
                Assert.StartsWith("0.", pc.GetLocalIPList("no-such-host.invalid"));
                // The .invalid top-level name is reserved, so this look-up fails on any network
                // and the list falls back to loopback.
                Assert.Equal(new List<string> { "127.0.0.1" }, pc.GetMultiIPList("no-such-host.invalid"));
            }
        }

        [Fact]
        public void JoinsTheMacAddressesOfEnabledAdapters()
        {
            using (TempDir dir = new TempDir())
            {
                // Only the adapter with IPEnabled=True counts, and its colons are dropped, so
                // 00:15:5D:01:02:03 becomes 00155D010203.
                WithWmiData(dir, "Win32_NetworkAdapterConfiguration|IPEnabled=True|MACAddress=00:15:5D:01:02:03\n"
                    + "Win32_NetworkAdapterConfiguration|IPEnabled=False|MACAddress=AA:BB:CC:DD:EE:FF\n",
                    () => Assert.Equal("00155D010203", new PCInfo().GetMacString()));
            }
        }

        [Fact]
        public void GivesTheBroadcastAddressOfTheAdapterWithTheLocalIP()
        {
            using (TempDir dir = new TempDir())
            {
                PCInfo pc = new PCInfo();
                // The forced mode of IsLocalAddr makes the machine's own address local, whatever
                // its range.
                string ip = Array.Find(Dns.GetHostEntry(Dns.GetHostName()).AddressList, a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
                // Writing compulsion to concom.ini and the host's own IPv4 address to connect.ini
                // sets up that forced mode, so the test does not depend on the network it runs on.
                File.WriteAllText(dir.File("concom.ini"), "compulsion");
                File.WriteAllText(dir.File("connect.ini"), ip);
                WithWmiData(dir, "Win32_NetworkAdapterConfiguration|IPEnabled=False|IPAddress[]=" + ip + "|IPSubnet[]=255.0.0.0\n"
                    + "Win32_NetworkAdapterConfiguration|IPEnabled=True|IPAddress[]=" + ip + ",fe80::1|IPSubnet[]=255.255.255.0,64\n",
                    () =>
                    {
                        byte[] expected = IPAddress.Parse(ip).GetAddressBytes();
                        expected[3] = 255;
                        Assert.Equal(new IPAddress(expected), pc.getBroadcasetAddress());
                    });
                WithWmiData(dir, "Win32_NetworkAdapterConfiguration|IPEnabled=True|IPAddress[]=198.51.100.1|IPSubnet[]=255.255.255.0\n",
                    () => Assert.Null(pc.getBroadcasetAddress()));
            }
        }

        [Fact]
        public void GivesTheDiskIdModelAndSystemDrive()
        {
            using (TempDir dir = new TempDir())
            {
                // The Win32_PhysicalMedia serial is empty, so the id comes from the first
                // Win32_DiskDrive serial. The model comes from the second, last drive listed.
                WithWmiData(dir, "Win32_PhysicalMedia|SerialNumber=\n"
                    + "Win32_DiskDrive|SerialNumber=WD-0001|Model=Disk One\n"
                    + "Win32_DiskDrive|SerialNumber=WD-0002|Model=Disk Two\n",
                    () =>
                    {
                        Assert.Equal("WD-0001", new PCInfo().GetHardDiskIDALL());
                        Assert.Equal("Disk Two", PCInfo.GetHardDiskType());
                    });
                // A non-empty media serial is used as the id, trimmed of its spaces.
                WithWmiData(dir, "Win32_PhysicalMedia|SerialNumber= SN-77 \n",
                    () => Assert.Equal("SN-77", new PCInfo().GetHardDiskIDALL()));
                // The system drive letter is a single character and needs no WMI data.
                Assert.Equal(1, new PCInfo().GetSysDiskLetter().Length);
            }
        }

        [Fact]
        public void FallsBackWhenWmiGivesNothing()
        {
            using (TempDir dir = new TempDir())
            {
                PCInfo pc = new PCInfo();
                // With no WMI data the MAC string is a 50-character value that changes between
                // calls. The disk id is NONE and the model is no.
                string mac = pc.GetMacString();
                Assert.Equal(50, mac.Length);
                Assert.NotEqual(mac, pc.GetMacString());
                Assert.Equal("NONE", pc.GetHardDiskIDALL());
                Assert.Equal("no", PCInfo.GetHardDiskType());
                // A WMI file with no adapter lines gives an empty MAC string instead of the random
                // one. A drive serial without any Win32_PhysicalMedia line still gives NONE, and a
                // drive without a Model still gives no.
                WithWmiData(dir, "Win32_DiskDrive|SerialNumber=x\n", () =>
                {
                    Assert.Equal("", pc.GetMacString());
                    Assert.Equal("NONE", pc.GetHardDiskIDALL());
                    Assert.Equal("no", PCInfo.GetHardDiskType());
                });
            }
        }
    }
}

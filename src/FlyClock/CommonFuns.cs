/*
 * Static helpers for a desktop app: starting processes, parsing integers and IP addresses, probing
 * URLs and fetching network time, reading machine identity and versions, hashing text, and
 * building diagnostic reports. The report builders read WMI, the screen list, top-level windows
 * through NativeWIN32, running processes, the registry Uninstall keys and the saved application
 * settings, and both GenerateRPT and GetSoftwareList draw their software section from
 * GetSoftWares. FC.Properties.Settings.Default is shared state: getLogFile writes and saves the
 * log path into it, and GetIniInfo dumps every setting it holds.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FlyClock;

namespace FlyClock
{
    public class CommonFuns
    {
        /// <summary>
        /// Starts whatever obj's string form names, so obj must be non-null; the Process object is
        /// neither kept nor waited on.
        /// </summary>
        public static void run(object obj)
        {
            Process pro = new Process();
            pro.StartInfo.FileName = obj.ToString();
            pro.Start();
        }
        public static int XIntParse(String intstr)
        {
            int i = 0;
            // Every non-digit is stripped first, so "a-12b3" becomes "123" and yields 123, losing
            // any sign. An empty result or a digit run too large for int (such as eleven digits)
            // fails TryParse and gives 0.
            if (!int.TryParse(Regex.Replace(intstr, @"[^\d]", ""), out i))
            {
                i = 0;
            }
            return i;
        }
        /// <summary>
        /// Returns the response's status description on success, or the WebException message on
        /// failure, so the caller gets text either way and must tell the two apart itself.
        /// </summary>
        public static String XUrlIsOk(string strUrl)
        {
            String ret = null;

            // This sets the protocol for the whole process's ServicePointManager, not just this
            // request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // Create sits outside the try, so a malformed URL throws to the caller instead of
            // being returned as a message.
            var request = WebRequest.Create(strUrl);

            HttpWebResponse response = null;


            try 
            { 
                // For 4xx and 5xx statuses GetResponse throws WebException, so response stays null
                // and ret keeps the error message.
                response = (HttpWebResponse)request.GetResponse(); 
            } 
            catch (WebException e)
            { 
                Trace.WriteLine(e.Message);
                ret = e.Message; 
                // The error response, if any, is closed so its connection is released.
                e.Response?.Close();
            }
            finally 
            { 
                if (response != null) 
                { 
                    ret = response.StatusDescription; 
                    response.Close(); 
                } 
            }

            return ret;

        }
        public static String getFCAvailableURL()
        {

            return FC.Properties.Settings.Default.FCAvailableURL;
        }
        /// <summary>
        /// Sends a HEAD request and reads the GMT Date header, then adds 8 hours. Any exception
        /// returns a fixed fallback date instead.
        /// </summary>
        public static DateTime GetBeijingTime()
        {
            try
            {
                //返回北京时间
                string url = "https://www.baidu.com"; //取百度的时间
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "HEAD";
                // With redirects off, the Date header comes from the first response rather than
                // from a redirect target.
                req.AllowAutoRedirect = false;
                HttpWebResponse res = (HttpWebResponse)req.GetResponse(); //接收数据
                DateTime gmtTime;
                string dateHeader;
                dateHeader = res.GetResponseHeader("date"); //获取百度返回的日期时间（格林尼治时间）

                res.Close();
                // The parse result is ignored; if the header does not parse, gmtTime is
                // DateTime.MinValue and the method returns that plus 8 hours.
                GMTStrParse(dateHeader, out gmtTime);
                return gmtTime.AddHours(8);//格林尼治时间+8小时=北京时间
            }
            catch (Exception)
            {
                return new DateTime(1977, 2, 3);
            }

        }
        public static bool GMTStrParse(string gmtStr, out DateTime gmtTime)
        {
            // A fixed en-US culture lets the English day and month names of the "r" (RFC1123)
            // pattern parse whatever the system culture is.
            var en = new System.Globalization.CultureInfo("en-US");

            return DateTime.TryParseExact(gmtStr, "r", en, System.Globalization.DateTimeStyles.None, out gmtTime);
        }
        public static string parseIPFromString(String nameAndIP)
        {
            string retIP = "";

            string strPattern = @"((2(5[0-5]|[0-4]\d))|[0-1]?\d{1,2})(\.((2(5[0-5]|[0-4]\d))|[0-1]?\d{1,2})){3}";
            MatchCollection result = Regex.Matches(nameAndIP, strPattern);
            if (result.Count > 0)
            {
                retIP = result[0].ToString();
            }

            return retIP;
        }

        public static String getUID()
        {
            return GetSystemId();
        }
        public static String GetSystemId()
        {
            String strId = "";
            // If the query returns several products, the last UUID wins; none leaves "".
            using (var searcher = new ManagementObjectSearcher("select * from Win32_ComputerSystemProduct"))
            {
                foreach (ManagementObject product in searcher.Get())
                {
                    strId = product["UUID"].ToString();
                }
            }
            return strId;
        }
        public static String GetPVer()
        {
            return FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion;
        }
        public static String GetAVer()
        {
            // The assembly version can differ from the file version GetPVer reads from the
            // executable's version resource.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        /// <summary>
        /// Builds one report with the OS, version and screens, then every visible titled top-level
        /// window with its process and rectangle, then the installed software list.
        /// </summary>
        public static String GenerateRPT()
        {
            String strRet = "";

            strRet += "主要环境：";
            String strOSName = "", strOSArch = "", strOSVer = "";
            using (var searcher = new ManagementObjectSearcher("select * from Win32_OperatingSystem"))
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    strOSName = mo["Caption"].ToString();
                    strOSArch = mo["OSArchitecture"].ToString();
                    strOSVer = mo["Version"].ToString();
                    // Only the first OS record is used.
                    break;
                }
            }

            strRet += "\r\n操作系统：" + strOSName + "_" + strOSArch + "(" + strOSVer + ")";
            strRet += "\r\n软件版本：" + GetPVer();

            //显示显示器数量和分辨率
            strRet += "\r\n显示器数量：" + Screen.AllScreens.Count();
            Screen[] screens = Screen.AllScreens;
            for (int i = 0; i < screens.Count(); i++)
            {
                strRet += "\r\n显示器" + i + "分辩率：" + screens[i].Bounds.Width + "*" + screens[i].Bounds.Height;
            }

            strRet += "\r\n*******************************";
            strRet += "\r\n运行窗口：\r\n";
            // Walks the top-level windows: the desktop's first child, then its siblings.
            IntPtr hWindow = NativeWIN32.GetWindow(NativeWIN32.GetDesktopWindow(), NativeWIN32.GetWindowCmd.GW_CHILD);
            // GW_CHILD on the desktop gives the first top-level window, and the loop ends when
            // GW_HWNDNEXT returns zero.
            while (hWindow != IntPtr.Zero)
            {
                StringBuilder sb = new StringBuilder(512);
                uint processId = 0;


                // Windows with no title or not visible are skipped.
                if (NativeWIN32.GetWindowText(hWindow, sb, sb.Capacity) > 0 &&
                     NativeWIN32.IsWindowVisible(hWindow))
                {
                    // GetProcessById throws if the process has exited since the window was
                    // enumerated.
                    NativeWIN32.GetWindowThreadProcessId(hWindow, ref processId);
                    Process p = Process.GetProcessById((int)processId);
                    RECT rect = new RECT();
                    NativeWIN32.GetWindowRect(hWindow, ref rect);
                    // GetWindowRect fills screen coordinates, written as left, top, right, bottom.
                    String strPos = "[" + p.ProcessName + ",(" + rect.left + "," + rect.top + "," + rect.right + "," + rect.bottom + ")]";
                    strRet = strRet + sb + strPos + "\r\n";
                }
                hWindow = NativeWIN32.GetWindow(hWindow,
                     NativeWIN32.GetWindowCmd.GW_HWNDNEXT);
            }

            strRet += "\r\n*******************************";
            strRet += "\r\n软件列表：\r\n";
            foreach (var _soft in GetSoftWares())
            {
                strRet += _soft.Key + "：" + _soft.Value + "\r\n";
            }

            return strRet;
        }
        /// <summary>
        /// Collects DisplayName to DisplayVersion pairs from the Uninstall key under each of six
        /// root hives.
        /// </summary>
        public static Dictionary<String, String> GetSoftWares()
        {
            List<RegistryKey> insKeys = new List<RegistryKey>();
            Dictionary<String, String> SOFTWARES = new Dictionary<string, string>();

            // The list order sets priority: when a name appears in several hives, the version from
            // the earliest hive is kept.
            insKeys.Add(Registry.ClassesRoot);
            insKeys.Add(Registry.CurrentConfig);
            insKeys.Add(Registry.CurrentUser);
            insKeys.Add(Registry.LocalMachine);
            insKeys.Add(Registry.PerformanceData);
            insKeys.Add(Registry.Users);
            //从以上分支下读取软件安装信息
            string softPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            foreach (RegistryKey key in insKeys)
            {
                // OpenSubKey returns null where a hive has no such path, and that hive is skipped.
                using (RegistryKey subKey = key.OpenSubKey(softPath, false))
                {
                    if (subKey == null)
                        continue;
                    if (subKey.GetSubKeyNames() == null)
                        continue;
                    foreach (string item in subKey.GetSubKeyNames())
                    {
                        using (RegistryKey subsubKey = subKey.OpenSubKey(item, false))
                        {
                            if (subsubKey == null)
                                continue;
                            string name = subsubKey.GetValue("DisplayName", "").ToString();
                            string version = subsubKey.GetValue("DisplayVersion", "").ToString();
                            // Entries without both a display name and a version are dropped.
                            if (string.IsNullOrEmpty(version) || String.IsNullOrEmpty(name))
                                continue;
                            if (SOFTWARES.ContainsKey(name))
                                continue;

                            SOFTWARES.Add(name, version);

                        }
                    }
                }
            }

            return SOFTWARES;
        }
        /// <summary>
        /// Returns -2 when either string is null or empty, otherwise Version.CompareTo's sign:
        /// positive when new_version is newer. Parts compare as numbers, so "1.10" against "1.9" is
        /// positive.
        /// </summary>
        public static int CompareVersion(string new_version, string old_version)
        {
            try
            {
                if (string.IsNullOrEmpty(new_version) || string.IsNullOrEmpty(old_version))
                    return -2;
                // A string Version cannot parse, such as "abc", throws and the exception goes to
                // the caller.
                Version v1 = new Version(new_version);
                Version v2 = new Version(old_version);
                return v1.CompareTo(v2);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }











        public static String getNetVersion()
        {
            string netVersion = "";
            const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
            // Reads the 32-bit registry view of HKLM, and returns "" if the key or its Release
            // value is absent.
            using (var ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subkey))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    // The cast needs Release to be a DWORD; another value type throws.
                    netVersion = CheckFor45PlusVersion((int)ndpKey.GetValue("Release"));
                }
            }

            return netVersion;
        }

        // Checking the version using >= will enable forward compatibility, 
        // however you should always compile your code on newer versions of
        // the framework to ensure your app works the same.
        private static string CheckFor45PlusVersion(int releaseKey)
        {

            // Thresholds are tested from highest down, so the first hit is the newest match:
            // 461814 fails 528040 but passes 461808 and gives "4.7.2". Anything below 378389 gives
            // "".
            if (releaseKey >= 528040)
            {
                return "4.8.0";
            }

            if (releaseKey >= 461808)
            {
                return "4.7.2";

            }

            if (releaseKey >= 461308)
            {
                return "4.7.1";
            }

            if (releaseKey >= 460798)
            {
                return "4.7.0";
            }

            if (releaseKey >= 394802)
            {
                return "4.6.2";
            }

            if (releaseKey >= 394254)
            {
                return "4.6.1";
            }

            if (releaseKey >= 393295)
            {
                return "4.6.0";

            }

            if (releaseKey >= 379893)
            {
                return "4.5.2";

            }

            if (releaseKey >= 378675)
            {
                return "4.5.1";

            }

            if (releaseKey >= 378389)
            {
                return "4.5.0";

            }
            // This minor version is not supported.
            return "";
        }

        public static String GenerateMD5(string txt)
        {
            using (MD5 md5 = MD5.Create())
            {

                // Encoding.Default depends on the machine's default code page, so non-ASCII text
                // hashes the same only where that encoding matches.
                byte[] buffer = System.Text.Encoding.Default.GetBytes(txt);
                //开始加密
                byte[] newBuffer = md5.ComputeHash(buffer);
                //创建一个字符串缓冲区，初始容量16
                StringBuilder sb = new StringBuilder();
                for (int offset = 0; offset < newBuffer.Length; offset++)
                {
                    // "x2" writes each of the 16 hash bytes as two lowercase hex digits, giving 32
                    // characters.
                    sb.Append(newBuffer[offset].ToString("x2"));
                }
                return sb.ToString();
            }
        }


        /// <summary>
        /// Returns the saved log path, creating and recording a temporary file the first time none
        /// is set.
        /// </summary>
        public static String getLogFile()
        {
            String logFile = FC.Properties.Settings.Default.logFilePath;
            if (String.IsNullOrEmpty(logFile))
            {
                // 还没有日志文件：新建一个，并把路径记入设置
                logFile = Path.GetTempFileName();
                FC.Properties.Settings.Default.logFilePath = logFile;
                // Saving persists the path, so later calls and runs reuse the same file.
                FC.Properties.Settings.Default.Save();
            }
            return logFile;
        }

        // 以下各段组成问题报告，只用托管调用，不依赖WMI和user32
        public static String GetSysInfo()
        {
            // Each Get*Info method returns one section with a banner line, so the sections can be
            // joined into one report in any order.
            String strRet = "\r\n**************系统信息**************";
            strRet += "\r\n操作系统：" + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? "_64位" : "_32位");
            strRet += "\r\n软件版本：" + GetPVer();
            strRet += "\r\n运行环境：" + Environment.Version;
            strRet += "\r\n显示器数量：" + Screen.AllScreens.Length;
            foreach (Screen screen in Screen.AllScreens)
            {
                strRet += "\r\n" + screen.DeviceName + "分辩率：" + screen.Bounds.Width + "*" + screen.Bounds.Height;
            }
            return strRet + "\r\n";
        }

        public static String GetProcessInfo()
        {
            String strRet = "\r\n**************进程列表**************\r\n";
            // Lists every process as id and name, one per line.
            foreach (Process p in Process.GetProcesses())
            {
                strRet += p.Id + "：" + p.ProcessName + "\r\n";
            }
            return strRet;
        }

        public static String GetSoftwareList()
        {
            String strRet = "\r\n**************软件列表**************\r\n";
            foreach (var _soft in GetSoftWares())
            {
                strRet += _soft.Key + "：" + _soft.Value + "\r\n";
            }
            return strRet;
        }

        public static String getTitleInfo()
        {
            String strRet = "\r\n**************运行窗口**************\r\n";
            foreach (Process p in Process.GetProcesses())
            {
                // Processes without a main window have a zero handle and are left out; a listed
                // title may still be empty.
                if (p.MainWindowHandle != IntPtr.Zero)
                {
                    strRet += p.MainWindowTitle + "[" + p.ProcessName + "]\r\n";
                }
            }
            return strRet;
        }

        public static String GetIniInfo()
        {
            String strRet = "\r\n**************设置信息**************\r\n";
            // Lists every defined setting by name with its current value, read through the
            // settings indexer.
            foreach (SettingsProperty property in FC.Properties.Settings.Default.Properties)
            {
                strRet += property.Name + "：" + FC.Properties.Settings.Default[property.Name] + "\r\n";
            }
            return strRet;
        }
    }
}

/*
 * Exposes the application's generated settings object through static typed properties, each of
 * which passes a property name to one generic getter or setter. Both paths look up the name in a
 * shared cache of reflected PropertyInfo objects. Both also run under one shared
 * ReaderWriterLockSlim, so reads can overlap, while a write (which also saves to disk) shuts out
 * every other access. A failed write never returns to the caller: it logs the user config file,
 * deletes it, shows a message and ends the process.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Text;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace FC
{
    /// <summary>
    /// 安全设置管理类，线程安全并支持动态属性调用
    /// </summary>
    static class safeSettingsManage
    {
        // 使用线程安全的读写锁（读锁不会互斥）
        private static readonly ReaderWriterLockSlim settingsLock = new ReaderWriterLockSlim();

        // 缓存属性信息，提高反射效率
        private static readonly ConcurrentDictionary<string, PropertyInfo> propertyCache = new ConcurrentDictionary<string, PropertyInfo>();
        
        /// <summary>
        /// 反射获取属性信息
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static PropertyInfo GetPropertyInfo(string propertyName)
        {
            // GetOrAdd runs the lookup only for names not yet cached; under a race the factory may
            // run more than once, but every run yields the same PropertyInfo.
            return propertyCache.GetOrAdd(propertyName, name =>
            {
                var prop = typeof(FC.Properties.Settings).GetProperty(name);
                // Throwing from the factory means nothing is added to the cache, so each later
                // call with the same unknown name reflects again and throws again.
                if (prop == null)
                {
                    throw new ArgumentException($"Property '{name}' not found.");
                }
                return prop;
            });
        }

        // Get 泛型方法：指定属性名获取值
        /// <summary>
        /// Get 泛型方法：指定属性名获取值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static T GetSetting<T>(string propertyName)
        {
            // Many threads can hold the read lock at once. Under the default no-recursion policy,
            // a thread that already holds this lock and enters it again gets a
            // LockRecursionException.
            settingsLock.EnterReadLock();
            try
            {
                var propInfo = GetPropertyInfo(propertyName);
                // For value-type settings this cast unboxes, so T must match the stored type
                // exactly: an int setting read as GetSetting<int> works, but GetSetting<long>
                // throws InvalidCastException.
                return (T)propInfo.GetValue(FC.Properties.Settings.Default);
            }
            finally
            {
                // Runs even when the name lookup or the cast throws, so a failed read never leaves
                // the read lock held.
                settingsLock.ExitReadLock();
            }
        }

        // Set 泛型方法：指定属性名设置值
        /// <summary>
        /// Set 泛型方法：指定属性名设置值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public static void SetSetting<T>(string propertyName, T value)
        {
            // The write lock waits until all readers leave and then blocks new ones until both the
            // change and the Save below have finished.
            settingsLock.EnterWriteLock();
            try
            {
                // This lookup sits inside the try block, so an unknown name or a value of the
                // wrong type goes to the catch path and ends the process, whereas GetSetting just
                // throws to its caller.
                var propInfo = GetPropertyInfo(propertyName);
                propInfo.SetValue(FC.Properties.Settings.Default, value);
                // Save writes the user-scoped values to the per-user config file while the write
                // lock is still held.
                FC.Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                // The lock is released before the file work because none of it needs the lock.
                // Releasing it here also leaves IsWriteLockHeld false, which the finally block
                // checks.
                settingsLock.ExitWriteLock();
                StringBuilder sb = new StringBuilder();
                // PerUserRoamingAndLocal yields the path of the per-user local config file, where
                // user-scoped settings are saved.
                string userConfigFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
                FileInfo fi = new FileInfo(userConfigFile);
                sb.AppendLine(fi.FullName);
                // Attributes and contents are recorded only when the file exists; otherwise the
                // log holds just the path.
                if (File.Exists(userConfigFile))
                {
                    sb.AppendLine(fi.Attributes.ToString());
                    sb.AppendLine(File.ReadAllText(userConfigFile));
                    // After this deletion the next start finds no user config file, so previously
                    // saved user values are not loaded.
                    File.Delete(userConfigFile);
                }
                // The log line carries the property name, the attempted value, the exception
                // message and the collected file details.
                LogHelper.LogInfo(string.Format("【Exception】【SetSetting】【{0}：{1}】{2}:\r\n{3}", propertyName, value, ex.Message, sb.ToString()), true);
                MessageBox.Show(infoStr.error_ConfigError);
                // Exit ends the process with code 0, so the setter that called SetSetting never
                // resumes.
                System.Environment.Exit(0);
            }
            finally
            {
                // catch 已释放写锁
                if (settingsLock.IsWriteLockHeld)
                {
                    // IsWriteLockHeld refers to the current thread and is true here only on the
                    // success path. Calling ExitWriteLock a second time after the catch would
                    // throw SynchronizationLockException.
                    settingsLock.ExitWriteLock();
                }
            }
        }



        // 访问器
        public static string Last_PPT_File_fix => GetSetting<string>("Last_PPT_File_fix");
        /// <summary>
        /// These four accessors have no setter, so their values cannot be changed through this
        /// class. Every name string must match a generated settings property exactly, because
        /// spelling is checked only at run time.
        /// </summary>
        public static string Pre_PPT_Show_fix => GetSetting<string>("Pre_PPT_Show_fix");
        public static string supportFileType => GetSetting<string>("supportFileType");
        public static string supprotClass => GetSetting<string>("supprotClass");

        /// <summary>
        /// Each read-write pair forwards to GetSetting with an explicit type argument and to
        /// SetSetting with T inferred from the value's type.
        /// </summary>
        public static string AdmireCode
        {
            get => GetSetting<string>("AdmireCode");
            set => SetSetting("AdmireCode", value);
        }

        public static string AdmireDate
        {
            get => GetSetting<string>("AdmireDate");
            set => SetSetting("AdmireDate", value);
        }

        /// <summary>
        /// Settings typed int must be read with GetSetting&lt;int&gt;. The setter infers T as int,
        /// so SetValue receives a boxed int that matches the property.
        /// </summary>
        public static int AdmireType
        {
            get => GetSetting<int>("AdmireType");
            set => SetSetting("AdmireType", value);
        }

        public static string AdmireUid
        {
            get => GetSetting<string>("AdmireUid");
            set => SetSetting("AdmireUid", value);
        }

        /// <summary>
        /// Color is a value type, so reading relies on the exact unboxing rule in GetSetting and
        /// writing boxes the value for SetValue.
        /// </summary>
        public static Color AlertBackColor
        {
            get => GetSetting<Color>("AlertBackColor");
            set => SetSetting("AlertBackColor", value);
        }

        public static Color AlertFrontColor
        {
            get => GetSetting<Color>("AlertFrontColor");
            set => SetSetting("AlertFrontColor", value);
        }

        public static Color BackColor
        {
            get => GetSetting<Color>("BackColor");
            set => SetSetting("BackColor", value);
        }

        public static bool bHideWndNoSlide
        {
            get => GetSetting<bool>("bHideWndNoSlide");
            set => SetSetting("bHideWndNoSlide", value);
        }

        public static bool bSlideTiming
        {
            get => GetSetting<bool>("bSlideTiming");
            set => SetSetting("bSlideTiming", value);
        }

        public static string cVInfo
        {
            get => GetSetting<string>("cVInfo");
            set => SetSetting("cVInfo", value);
        }

        public static bool displaytime
        {
            get => GetSetting<bool>("displaytime");
            set => SetSetting("displaytime", value);
        }

        public static bool enableCtrlWnd
        {
            get => GetSetting<bool>("enableCtrlWnd");
            set => SetSetting("enableCtrlWnd", value);
        }

        public static bool enablePause
        {
            get => GetSetting<bool>("enablePause");
            set => SetSetting("enablePause", value);
        }

        public static bool EnableStopMusic
        {
            get => GetSetting<bool>("EnableStopMusic");
            set => SetSetting("EnableStopMusic", value);
        }

        public static bool EnableTipMusic
        {
            get => GetSetting<bool>("EnableTipMusic");
            set => SetSetting("EnableTipMusic", value);
        }

        public static int endPPTStyle
        {
            get => GetSetting<int>("endPPTStyle");
            set => SetSetting("endPPTStyle", value);
        }

        public static string fc_string_fh
        {
            get => GetSetting<string>("fc_string_fh");
            set => SetSetting("fc_string_fh", value);
        }

        /// <summary>
        /// A double setting must be read as double; asking for float or decimal would fail the
        /// unboxing cast.
        /// </summary>
        public static double FormOpacity
        {
            get => GetSetting<double>("FormOpacity");
            set => SetSetting("FormOpacity", value);
        }

        public static Color FrontColor
        {
            get => GetSetting<Color>("FrontColor");
            set => SetSetting("FrontColor", value);
        }

        public static bool Hide_MainWin_InCount
        {
            get => GetSetting<bool>("Hide_MainWin_InCount");
            set => SetSetting("Hide_MainWin_InCount", value);
        }

        public static bool Hide_MainWin_InNoCount
        {
            get => GetSetting<bool>("Hide_MainWin_InNoCount");
            set => SetSetting("Hide_MainWin_InNoCount", value);
        }

        /// <summary>
        /// Font is a reference type, so the cast in GetSetting succeeds for any Font or null stored
        /// in the setting.
        /// </summary>
        public static Font infoFont
        {
            get => GetSetting<Font>("infoFont");
            set => SetSetting("infoFont", value);
        }

        public static int intSendImproveInfo
        {
            get => GetSetting<int>("intSendImproveInfo");
            set => SetSetting("intSendImproveInfo", value);
        }

        public static bool isBKTrans
        {
            get => GetSetting<bool>("isBKTrans");
            set => SetSetting("isBKTrans", value);
        }

        public static bool isCountUp
        {
            get => GetSetting<bool>("isCountUp");
            set => SetSetting("isCountUp", value);
        }

        public static bool isFontFlash
        {
            get => GetSetting<bool>("isFontFlash");
            set => SetSetting("isFontFlash", value);
        }

        /// <summary>
        /// Point is a value type and follows the same unboxing rule as the Color settings.
        /// </summary>
        public static Point mirrorWndPos
        {
            get => GetSetting<Point>("mirrorWndPos");
            set => SetSetting("mirrorWndPos", value);
        }

        public static string nDownloadLink
        {
            get => GetSetting<string>("nDownloadLink");
            set => SetSetting("nDownloadLink", value);
        }

        public static string newVersion
        {
            get => GetSetting<string>("newVersion");
            set => SetSetting("newVersion", value);
        }

        /// <summary>
        /// Counts of seconds are kept as strings here; reading one through GetSetting&lt;int&gt;
        /// would throw InvalidCastException.
        /// </summary>
        public static string noRestartSeconds
        {
            get => GetSetting<string>("noRestartSeconds");
            set => SetSetting("noRestartSeconds", value);
        }

        public static string NoStopSeconds
        {
            get => GetSetting<string>("NoStopSeconds");
            set => SetSetting("NoStopSeconds", value);
        }

        public static bool notShowPageTipWithZeroTime
        {
            get => GetSetting<bool>("notShowPageTipWithZeroTime");
            set => SetSetting("notShowPageTipWithZeroTime", value);
        }

        public static string nVInfo
        {
            get => GetSetting<string>("nVInfo");
            set => SetSetting("nVInfo", value);
        }

        public static string sc_Pause
        {
            get => GetSetting<string>("sc_Pause");
            set => SetSetting("sc_Pause", value);
        }

        public static string sc_Reset
        {
            get => GetSetting<string>("sc_Reset");
            set => SetSetting("sc_Reset", value);
        }

        public static Font showFont
        {
            get => GetSetting<Font>("showFont");
            set => SetSetting("showFont", value);
        }

        public static bool showPageTip
        {
            get => GetSetting<bool>("showPageTip");
            set => SetSetting("showPageTip", value);
        }

        public static bool ShowStudyWnd
        {
            get => GetSetting<bool>("ShowStudyWnd");
            set => SetSetting("ShowStudyWnd", value);
        }

        public static bool showTimerOnExDis
        {
            get => GetSetting<bool>("showTimerOnExDis");
            set => SetSetting("showTimerOnExDis", value);
        }

        public static string SPFiles
        {
            get => GetSetting<string>("SPFiles");
            set => SetSetting("SPFiles", value);
        }

        public static bool StopContinueCount
        {
            get => GetSetting<bool>("StopContinueCount");
            set => SetSetting("StopContinueCount", value);
        }

        public static string StopMusic
        {
            get => GetSetting<string>("StopMusic");
            set => SetSetting("StopMusic", value);
        }

        public static string str_Email
        {
            get => GetSetting<string>("str_Email");
            set => SetSetting("str_Email", value);
        }

        public static string str_URL
        {
            get => GetSetting<string>("str_URL");
            set => SetSetting("str_URL", value);
        }

        public static string TimeoutSymbol
        {
            get => GetSetting<string>("TimeoutSymbol");
            set => SetSetting("TimeoutSymbol", value);
        }

        public static string tipImgPath
        {
            get => GetSetting<string>("tipImgPath");
            set => SetSetting("tipImgPath", value);
        }

        public static string TipMusic
        {
            get => GetSetting<string>("TipMusic");
            set => SetSetting("TipMusic", value);
        }

        public static string tipSecond
        {
            get => GetSetting<string>("tipSecond");
            set => SetSetting("tipSecond", value);
        }

        public static string TotalSeconds
        {
            get => GetSetting<string>("TotalSeconds");
            set => SetSetting("TotalSeconds", value);
        }

        /// <summary>
        /// A failed write of the window position takes the same path as every other setter: the
        /// config file is deleted and the process exits.
        /// </summary>
        public static Point winPos
        {
            get => GetSetting<Point>("winPos");
            set => SetSetting("winPos", value);
        }
    }
}

/*
 * Appends timestamped log and exception entries to a log file, can upload them with system
 * information, and reads the log back. Every file access goes through one named mutex, so
 * SaveToFile and getAndDealLogInfo never use the file at the same time, even from other processes
 * opening a mutex of the same name. ErrorLog writes on the caller's thread, while LogInfo formats
 * and writes on a thread-pool task and returns at once. Each entry ends with an empty line, which
 * getAndDealLogInfo uses to cut a large log at an entry boundary.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FlyClock;
using System.Windows.Forms;
namespace FC
{
    internal static class LogHelper
    {
        /// <summary>
        /// Named system-wide mutex shared by every writer and reader of the log; it is held only
        /// while one file is open.
        /// </summary>
        private static Mutex mutex = new Mutex(false, "MyMutex");

        public static void SaveToFile(string info)
        {
            try
            {
                // The mutex is taken before the file is opened and released in finally, even when
                // the open or write throws; that exception still reaches the caller.
                mutex.WaitOne();
                using (FileStream fs = new FileStream(CommonFuns.getLogFile(), FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter writer = new StreamWriter(fs, Encoding.UTF8))
                    {
                        try
                        {
                            writer.WriteLine(info);
                        }
                        catch (Exception e)
                        {
                            // LogInfo runs on another task, so this report waits on the mutex
                            // until this call has released it.
                            LogInfo("【Exception】【LogHelper.SaveToFile】" + e.Message, true);
                        }
                    }
                }
            }

            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public static void ErrorLog(Exception ex, string typeinfo, bool bSend)
        {
            // With a null exception the builder stays empty and only a blank line is written.
            StringBuilder sb = new StringBuilder();
            if (ex != null)
            {
                sb.AppendLine("【异常类型】：" + typeinfo + "_" + ex.GetType().Name);
                sb.AppendLine("【异常时间】：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.AppendLine("【异常信息】：" + ex.Message);
                sb.AppendLine("【堆栈调用】：" + ex.StackTrace);
                // Hashing the stack trace gives the same value for the same failure point, so
                // repeated reports of one error can be matched.
                sb.AppendLine("【MD5签名】：" + CommonFuns.GenerateMD5(ex.StackTrace));
            }
            Console.WriteLine(sb.ToString());
            // sb already ends in a newline and WriteLine adds another, so each entry is followed
            // by an empty line.
            SaveToFile(sb.ToString());
            // Uploads only when the caller asks and the intSendImproveInfo setting is 1; the text
            // goes through a temp file that is deleted after uploadFile returns.
            if (bSend && Properties.Settings.Default.intSendImproveInfo == 1)
            {
                try
                {
                    string sendInfostr = CommonFuns.GetSysInfo() + "\r\n************运行信息*******************\r\n" + sb.ToString();
                    string tmplog = Path.GetTempFileName();
                    File.WriteAllText(tmplog, sendInfostr, Encoding.UTF8);
                    HttpUpload.uploadFile(tmplog, "FC", 2);
                    File.Delete(tmplog);
                }
                catch (Exception e)
                {
                    // bSend is false so that a failing upload does not start another upload.
                    LogInfo("【Exception】【ErrorLog】" + e.Message, false);
                }
            }
        }

        public static void LogInfo(string infoStr, bool bSend)
        {
            // LogInfo returns before the entry is written or uploaded, and entries from separate
            // calls may reach the file in any order.
            Task t = Task.Run(() =>
            {
                StringBuilder sb = new StringBuilder();
                // An empty infoStr leaves the builder empty, so just a blank line is written.
                if (infoStr != "")
                {
                    sb.AppendLine("【LOG时间】:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    sb.AppendLine("【LOG信息】:" + infoStr);
                }
                SaveToFile(sb.ToString());
                Console.WriteLine(sb.ToString());
                if (bSend && Properties.Settings.Default.intSendImproveInfo == 1)
                {
                    try
                    {
                        string sendInfostr = CommonFuns.GetSysInfo() + "\r\n************运行信息*******************\r\n" + sb.ToString();
                        string tmplog = Path.GetTempFileName();
                        File.WriteAllText(tmplog, sendInfostr, Encoding.UTF8);
                        HttpUpload.uploadFile(tmplog, "FC", 2);
                        File.Delete(tmplog);
                    }
                    catch (Exception e)
                    {
                        LogInfo("【Exception】【LogInfo】" + e.Message, false);
                    }
                }
            });
            // Exceptions escaping the task are only printed to the console and never reach the
            // caller.
            t.ContinueWith(antecedent =>
            {
                if (t.IsFaulted)
                {
                    foreach (var e in t.Exception.InnerExceptions)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else if (t.IsCanceled)
                {
                    return;
                }
            }
        );
        }

        public static string getAndDealLogInfo()
        {
            try
            {
                mutex.WaitOne();
                using (FileStream fs = new FileStream(CommonFuns.getLogFile(), FileMode.Open, FileAccess.Read))
                {
                    // Example: a 40 KB log is over the 30720-byte limit, reading starts at byte
                    // 15360, and about the last 25 KB is kept.
                    if (fs.Length > 30 * 1024)
                    {
                        fs.Position = 15 * 1024;
                        using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                        {

                            string tmpstr = "";
                            // Skips the partial entry at the seek point by reading up to the first
                            // empty line, the separator written after each entry.
                            while ((tmpstr = sr.ReadLine()) != null && tmpstr != "")
                            {
                            }
                            string tfile = Path.GetTempFileName();

                            using (StreamWriter w = new StreamWriter(tfile))
                            {

                                // Remaining lines are copied to a new temp file; the file opened
                                // above is left unchanged.
                                while (!sr.EndOfStream)
                                {
                                    w.WriteLine(sr.ReadLine());
                                }
                            }
                            // The setting now names the trimmed copy, so the read below returns
                            // it; if Save fails, the in-memory setting still points there and the
                            // error is logged and shown.
                            Properties.Settings.Default.logFilePath = tfile;
                            try
                            {
                                Properties.Settings.Default.Save();
                            }
                            catch (Exception e)
                            {
                                LogInfo("【Exception】【getAndDealLogInfo】" + e.Message, true);
                                MessageBox.Show(e.Message);
                            }
                        }
                    }
                }
                // Runs while the mutex is still held; if this read throws, finally still releases
                // the mutex before the exception propagates.
                return File.ReadAllText(Properties.Settings.Default.logFilePath, Encoding.UTF8);
            }

            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

        }
    }


}

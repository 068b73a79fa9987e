using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using FlyClock;

namespace FC
{
    static class Program
    {
        // 确保全局唯一
        public const string MutexSettings = @"Global\1672C607-8179-44AC-91FC-BE42FB52E659";
        private static Mutex mutexProgram = null;
        /// <summary>
        /// 唯一的字符串，以确保这个Mutex对象在全局唯一
        /// 用于Application单实例
        /// </summary>
        private static string mutexName = "{FCE15B33-7A6A-48E4-A571-629B9494FBA5}";

        public static Mutex mutexProgram_
        {
            get { return mutexProgram; }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            bool singleton;
            // initiallyOwned is true, so singleton comes back true only when this call created the
            // named mutex and this thread owns it; a second copy sees false, shows a tip and
            // leaves without touching the mutex.
            mutexProgram = new Mutex(true, mutexName, out singleton);
            if (!singleton)
            {
                MessageBox.Show(infoStr.info_13, "Tip", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            try
            {
                MessageFilter.Register();
                BindExceptionHandler();

                // Only the first argument is read, compared case-insensitively; an unknown
                // argument or a cancelled reset starts the clock as normal.
                if (args.Length > 0)
                {
                    if (args[0].ToLower() == "-reset")
                    {
                        // The default button is Cancel, so pressing Enter does not reset the
                        // settings.
                        if(MessageBox.Show(infoStr.info_12, "Alert", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {                            
                            // 设置重置
                            Properties.Settings.Default.Reset();

                            try
                            {
                                Properties.Settings.Default.Save();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.LogInfo("【Exception】【Main】" + ex.Message, true);
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                            }
                           
                            // 解绑
                            if (mutexProgram != null)
                            {
                                try
                                {
                                    mutexProgram.ReleaseMutex();
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.LogInfo("【Exception】【main_1】" + ex.Message, true);
                                }
                                finally
                                {
                                    mutexProgram.Dispose();
                                    mutexProgram = null;
                                }
                            }

                            // restart
                            System.Diagnostics.Process.Start(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                            Environment.Exit(0);
                        }
                    }
                    else if (args[0].ToLower() == "-restart")
                    {
                        // 解绑
                        if (mutexProgram != null)
                        {
                            // The mutex must be released and disposed before the new copy starts,
                            // or that copy would find the name still held and stop at the
                            // single-instance check.
                            try
                            {
                                mutexProgram.ReleaseMutex();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.LogInfo("【Exception】【main_1】" + ex.Message, true);
                            }
                            finally
                            {
                                mutexProgram.Dispose();
                                mutexProgram = null;
                            }
                        }

                        // restart
                        System.Diagnostics.Process.Start(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                        Environment.Exit(0);
                    }
                }
                
                Application.EnableVisualStyles();   // 启用新版样式
                Application.SetCompatibleTextRenderingDefault(false);   // 对新样式文本呈现支持
                Application.Run(new FlyClockForm());

                // Reached only when the message loop ends normally; an exception skips it and goes
                // to the catch below.
                MessageFilter.Revoke();
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo("【Exception】【Main_2】" + ex.Message, true);
            }
            finally
            {
                // 解绑
                if (mutexProgram != null)
                {
                    try
                    {
                        // ReleaseMutex throws if this thread does not own the mutex, so the error
                        // is logged and Dispose still runs in the finally.
                        mutexProgram.ReleaseMutex();
                    }
                    catch(Exception ex)
                    {
                        LogHelper.LogInfo("【Exception】【main_1】" + ex.Message, true);
                    }
                    finally
                    {
                        mutexProgram.Dispose();
                        mutexProgram = null;
                    }
                }
            }
        }

        // 处理异常
        private static void BindExceptionHandler()
        {
            // UI错误捕获，在主线程
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            // 非UI错误捕获，主线程外的线程中有异常
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            //Task异常捕获
            TaskScheduler.UnobservedTaskException += (sender, eventArgs) =>
            {
                // Marking the exception observed keeps an unobserved task fault from being
                // escalated; the inner exceptions are only logged.
                eventArgs.SetObserved();
                AggregateException aggregateException = eventArgs.Exception;
                if (aggregateException != null)
                {
                    foreach (var exception in aggregateException.InnerExceptions)
                        LogHelper.LogInfo("【Exception】【BindExceptionHandler】" + exception.Message,true);
                }

            };
        }

        // 主线程异常
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            LogHelper.ErrorLog(e.Exception,"ThreadException",true);
            DealErrorMess();
        }

        // 子线程异常
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogHelper.ErrorLog(e.ExceptionObject as Exception, "UnhandledException",true);
            DealErrorMess();
        }

        // 异常处理
        private static void DealErrorMess()
        {
            ErrorAlert frm = new ErrorAlert();
            DialogResult result = frm.ShowDialog();
            if (result == DialogResult.Yes)
            {
                // 用户确认
                string strInfo = "*************基本信息******************\r\n";
                strInfo += "\r\n问题描述：" + frm.textBox1.Text;
                strInfo += "\r\n联系方式：" + frm.textBox2.Text;
                strInfo += "\r\n";
                strInfo += CommonFuns.GetSysInfo();
                strInfo += CommonFuns.GetProcessInfo();
                strInfo += CommonFuns.GetSoftwareList();
                strInfo += CommonFuns.getTitleInfo();
                strInfo += CommonFuns.GetIniInfo();
                strInfo += "\r\n**************运行记录**************\r\n";
                strInfo += LogHelper.getAndDealLogInfo();

                // GetTempFileName creates an empty file and returns its path, which the report
                // then overwrites in UTF-8.
                string logfileTemp = Path.GetTempFileName();
                File.WriteAllText(logfileTemp, strInfo, Encoding.UTF8);

                string res = HttpUpload.uploadFile(logfileTemp, "FC",0);
                File.Delete(logfileTemp);
                // The upload reply is "OK" alone or "OK" followed by a version, so "OK1.2" shows
                // "1.2" as the mini version; any reply not starting with "OK" counts as a failed
                // upload.
                if (res.StartsWith("OK"))
                {
                    // OK，FC@ver
                    if (res.Length == 2)
                    {
                        // 无mini版本
                        MessageBox.Show(infoStr.info_5);
                    }
                    else
                    {
                        // 有mini版本
                        string minVer = res.Substring(2);
                        MessageBox.Show(infoStr.info_14+"（mini version:"+minVer+")");
                    }

                    // 获取到日志文件后清空
                    Properties.Settings.Default.logFilePath = "";
                    try
                    {
                        Properties.Settings.Default.Save();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogInfo("【Exception】【DealErrorMess】" + ex.Message, true);
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }

                    // Kill ends the process at once, so any finally block in Main does not run and
                    // the mutex is left for the system to abandon when the process dies.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                else
                {
                    MessageBox.Show(infoStr.info_6);
                }
            }
            frm.Dispose();

            // A failed upload falls through these checks with result still Yes, so the handler
            // returns and the process is left running.
            if (result == DialogResult.No)
            {
                // 重启
                System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath, "-Restart");
                // The restart passes "-Restart", which Main lowercases and matches as "-restart",
                // so the new copy waits for nothing: it releases nothing it owns, starts the
                // executable again with no arguments and exits.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }

            // None means the dialog closed without Yes or No; the process is killed rather than
            // continuing after the unhandled exception.
            if(result == DialogResult.None)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }
 
    }   
}

using System;
using System.IO;
using System.Threading;
using FC;
using FlyClock;
using Xunit;

// 各测试共用 Properties.Settings.Default，不能并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LogTests
{
    [Fact]
    public void LogInfo_appends_an_entry_to_the_log_file()
    {
        // Each test uses a fresh temp file, so entries from other tests cannot match.
        string log = Path.GetTempFileName();
        FC.Properties.Settings.Default.logFilePath = log;

        // The write may finish later, so the loop below waits up to 50 × 100 ms = 5 s.
        LogHelper.LogInfo("hello log", false);

        // 经日志锁读取：不加锁的读会与写入争用文件，让写入失败
        for (int i = 0; i < 50 && !LogHelper.getAndDealLogInfo().Contains("【LOG信息】:hello log"); i++)
            Thread.Sleep(100);
        Assert.Contains("【LOG信息】:hello log", LogHelper.getAndDealLogInfo());
    }

    [Fact]
    public void ErrorLog_writes_type_message_and_stack_signature()
    {
        string log = Path.GetTempFileName();
        FC.Properties.Settings.Default.logFilePath = log;
        Exception caught = null;
        try { throw new InvalidOperationException("boom"); } catch (Exception ex) { caught = ex; }

        // ErrorLog has written the file before it returns, so the file is read right away without
        // waiting.
        LogHelper.ErrorLog(caught, "ThreadException", false);

        string text = File.ReadAllText(log);
        Assert.Contains("【异常类型】：ThreadException_InvalidOperationException", text);
        Assert.Contains("【异常信息】：boom", text);
        // The signature is the MD5 of the stack trace, so the same throw site always gives the
        // same hash.
        Assert.Contains("【MD5签名】：" + CommonFuns.GenerateMD5(caught.StackTrace), text);
    }

    [Fact]
    public void getLogFile_makes_a_new_file_when_the_setting_is_empty()
    {
        // An empty path makes getLogFile create a file and save its path; Reload proves the path
        // was saved.
        FC.Properties.Settings.Default.logFilePath = "";

        string log = CommonFuns.getLogFile();

        Assert.True(File.Exists(log));
        FC.Properties.Settings.Default.Reload();
        Assert.Equal(log, FC.Properties.Settings.Default.logFilePath);
    }

    [Fact]
    public void getAndDealLogInfo_keeps_a_small_log_and_trims_a_large_one_to_whole_entries()
    {
        string log = Path.GetTempFileName();
        FC.Properties.Settings.Default.logFilePath = log;
        LogHelper.SaveToFile("small entry\r\n");
        // A small log comes back whole with a newline added, and stays in the same file.
        Assert.Equal("small entry\r\n" + Environment.NewLine, LogHelper.getAndDealLogInfo());
        Assert.Equal(log, FC.Properties.Settings.Default.logFilePath);

        // 1000 entries of about 42 bytes each come to about 41 KB, well past the 15 KB trim point.
        for (int i = 0; i < 1000; i++)
            LogHelper.SaveToFile("entry " + i + " " + new string('x', 30) + "\r\n");
        string original = File.ReadAllText(log);

        // Trimming moves the log: logFilePath then points at a different file.
        string kept = LogHelper.getAndDealLogInfo();

        // 从第15KB处之后的第一条完整记录开始保留
        Assert.NotEqual(log, FC.Properties.Settings.Default.logFilePath);
        Assert.StartsWith("entry ", kept);
        Assert.Contains("entry 999 ", kept);
        string first = kept.Substring(0, kept.IndexOf(' ', 6) + 1);
        int n = int.Parse(first.Substring(6).Trim());
        // The first kept entry starts at or after 15 KB, and the one before it starts before, so
        // no entry is cut in half.
        Assert.True(original.IndexOf(first) >= 15 * 1024);
        Assert.True(original.IndexOf("entry " + (n - 1) + " ") < 15 * 1024);
    }
}

using System;
using System.Diagnostics;
using FlyClock;
using Xunit;

public class CommonFunsTests
{
    [Fact]
    public void XIntParse_keeps_only_digits_and_gives_0_when_none_fit()
    {
        // Digits are joined across separators, and a minus sign is dropped.
        Assert.Equal(123, CommonFuns.XIntParse("v1.2-3"));
        Assert.Equal(5, CommonFuns.XIntParse("-5"));
        Assert.Equal(0, CommonFuns.XIntParse("abc"));
        // A run of digits too large for int gives 0 instead of throwing.
        Assert.Equal(0, CommonFuns.XIntParse("99999999999"));
    }

    [Fact]
    public void Version_date_address_and_hash_helpers()
    {
        // Parts compare as numbers, so 1.10 is newer than 1.2.
        Assert.True(CommonFuns.CompareVersion("1.10", "1.2") > 0);
        Assert.Equal(0, CommonFuns.CompareVersion("2.0.1", "2.0.1"));
        // An empty version gives -2, while a part that is not a number throws.
        Assert.Equal(-2, CommonFuns.CompareVersion("", "1.0"));
        Assert.Throws<ArgumentException>(() => CommonFuns.CompareVersion("x", "1.0"));

        DateTime gmt;
        Assert.True(CommonFuns.GMTStrParse("Sun, 06 Nov 1994 08:49:37 GMT", out gmt));
        // The time stays as written in GMT and is not converted to local time.
        Assert.Equal(new DateTime(1994, 11, 6, 8, 49, 37), gmt);
        Assert.False(CommonFuns.GMTStrParse("yesterday", out gmt));

        Assert.Equal("10.0.0.254", CommonFuns.parseIPFromString("server(10.0.0.254)"));
        Assert.Equal("", CommonFuns.parseIPFromString("no address"));

        // This is the lower-case hex MD5 of "abc", the standard test value.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CommonFuns.GenerateMD5("abc"));
    }

    [Fact]
    public void Report_sections_hold_system_processes_software_windows_and_settings()
    {
        Assert.Contains("软件版本：" + CommonFuns.GetPVer(), CommonFuns.GetSysInfo());
        Assert.Contains("显示器数量：", CommonFuns.GetSysInfo());
        Assert.Contains(Process.GetCurrentProcess().Id + "：", CommonFuns.GetProcessInfo());
        Assert.Contains("软件列表", CommonFuns.GetSoftwareList());
        Assert.Contains("运行窗口", CommonFuns.getTitleInfo());
        // Each setting is written as name, full-width colon, value and CRLF.
        Assert.Contains("TotalSeconds：" + FC.Properties.Settings.Default.TotalSeconds + "\r\n", CommonFuns.GetIniInfo());
    }
}

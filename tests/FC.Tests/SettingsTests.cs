using System;
using System.Drawing;
using FC;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SetSetting_saves_by_name_and_Reset_brings_back_the_defaults()
    {
        safeSettingsManage.TotalSeconds = "300";
        safeSettingsManage.winPos = new Point(30, 40);
        FC.Properties.Settings.Default.Reload();
        Assert.Equal("300", safeSettingsManage.TotalSeconds);
        Assert.Equal(new Point(30, 40), safeSettingsManage.winPos);

        // 同 FC.exe -reset：新启动的程序还没读过设置
        FC.Properties.Settings started = new FC.Properties.Settings();
        started.Reset();
        started.Save();
        FC.Properties.Settings.Default.Reload();

        Assert.Equal("600", safeSettingsManage.TotalSeconds);
        Assert.Equal(new Point(100, 100), safeSettingsManage.winPos);
        Assert.Equal("-", safeSettingsManage.TimeoutSymbol);
        Assert.Equal(Color.Red, safeSettingsManage.AlertBackColor);
        Assert.Equal(1.0, safeSettingsManage.FormOpacity);
        Assert.Equal(0, safeSettingsManage.intSendImproveInfo);
    }

    [Fact]
    public void GetSetting_throws_on_an_unknown_name_or_a_wrong_type_and_releases_its_lock()
    {
        Assert.Throws<ArgumentException>(() => safeSettingsManage.GetSetting<string>("TotalSecond"));
        Assert.Throws<InvalidCastException>(() => safeSettingsManage.GetSetting<int>("TotalSeconds"));

        safeSettingsManage.tipSecond = "60";
        Assert.Equal("60", safeSettingsManage.tipSecond);
    }
}

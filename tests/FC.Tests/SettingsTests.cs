using System;
using System.Configuration;
using System.IO;
using System.Drawing;
using FC;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SetSetting_saves_by_name_and_Reset_brings_back_the_defaults()
    {
        // Setters save at once; otherwise the Reload below would lose these values.
        safeSettingsManage.TotalSeconds = "300";
        safeSettingsManage.winPos = new Point(30, 40);
        FC.Properties.Settings.Default.Reload();
        Assert.Equal("300", safeSettingsManage.TotalSeconds);
        Assert.Equal(new Point(30, 40), safeSettingsManage.winPos);

        // 同 FC.exe -reset：新启动的程序还没读过设置
        FC.Properties.Settings started = new FC.Properties.Settings();
        // Reset on a fresh instance works only because the Settings constructor reads a setting
        // first.
        started.Reset();
        started.Save();
        FC.Properties.Settings.Default.Reload();

        // These are the defaults that Reset restores.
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
        // Names must match exactly: "TotalSecond" has no such setting and throws
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => safeSettingsManage.GetSetting<string>("TotalSecond"));
        // TotalSeconds is stored as a string, so asking for it as int throws InvalidCastException.
        Assert.Throws<InvalidCastException>(() => safeSettingsManage.GetSetting<int>("TotalSeconds"));

        // A normal set and get after the failed calls shows that settings still work.
        safeSettingsManage.tipSecond = "60";
        Assert.Equal("60", safeSettingsManage.tipSecond);
    }

    [Fact]
    public void A_failed_SetSetting_whose_settings_file_cannot_be_read_throws_its_own_error()
    {
        // Mono 按调用的程序集命名这个文件，SetSetting 在 FC 里调用
        string userConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath.Replace("FC.Tests_", "FC_");
        Directory.CreateDirectory(Path.GetDirectoryName(userConfig));
        // FileShare.None stops both the save and the later read from opening the file.
        using (File.Open(userConfig, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
        {
            // 保存失败后读设置文件又失败：调用方应看到读文件的错误
            Assert.ThrowsAny<IOException>(() => safeSettingsManage.SetSetting("TotalSeconds", 5));
        }
        File.Delete(userConfig);
    }
}

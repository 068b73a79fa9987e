using System;
using System.Windows.Forms;
using FlyClock;

namespace FC
{
    /// <summary>
    /// 倒计时主窗口
    /// </summary>
    public class FlyClockForm : Form
    {
        private Label lblTime = new Label();
        private Timer timer = new Timer();
        // 剩余秒数，小于0即已超时
        internal int leftSeconds;
        private int tipSeconds;

        public FlyClockForm()
        {
            // XIntParse keeps only the digits, so "-5" gives 5, and a value with no digits or one
            // too large for int gives 0.
            leftSeconds = CommonFuns.XIntParse(safeSettingsManage.TotalSeconds);
            // The same rule applies here: a tip of 0 turns the colors only once the time reaches
            // 00:00.
            tipSeconds = CommonFuns.XIntParse(safeSettingsManage.tipSecond);

            lblTime.AutoSize = true;
            lblTime.Font = safeSettingsManage.showFont;
            Controls.Add(lblTime);

            Text = "FlyClock";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.Manual;
            Location = safeSettingsManage.winPos;
            Opacity = safeSettingsManage.FormOpacity;
            TopMost = true;
            // Show the starting time at once; otherwise the label stays empty until the first tick
            // a second later.
            ShowTime();

            timer.Interval = 1000;
            timer.Tick += (sender, e) => CountDown();
            timer.Start();
        }

        // 每秒一次
        internal void CountDown()
        {
            // The count keeps going below zero and never stops; negative values show the time
            // over.
            leftSeconds--;
            ShowTime();
        }

        private void ShowTime()
        {
            // 超时后显示超时符号和超出的时间
            int sec = Math.Abs(leftSeconds);
            // Minutes are not capped: 3600 shows "60:00", and -75 shows "-01:15" with the default
            // symbol.
            lblTime.Text = (leftSeconds < 0 ? safeSettingsManage.TimeoutSymbol : "") + string.Format("{0:D2}:{1:D2}", sec / 60, sec % 60);
            // 剩余时间到达提示秒数后改用提示颜色
            bool alert = leftSeconds <= tipSeconds;
            // The check uses <=, so with a tip of 60, 61 shows the normal colors and 60 the alert
            // colors.
            lblTime.ForeColor = alert ? safeSettingsManage.AlertFrontColor : safeSettingsManage.FrontColor;
            BackColor = alert ? safeSettingsManage.AlertBackColor : safeSettingsManage.BackColor;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // 记住窗口位置
            safeSettingsManage.winPos = Location;
            base.OnFormClosing(e);
        }
    }
}

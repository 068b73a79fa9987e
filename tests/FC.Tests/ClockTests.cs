using System.Drawing;
using System.Windows.Forms;
using FC;
using FlyClock;
using Xunit;

public class ClockTests
{
    [Fact]
    public void cdinfolist_counts_added_steps_and_reset_empties_it()
    {
        cdinfolist list = new cdinfolist();
        list.Add(0, 60);
        list.Add(1, 30);
        Assert.Equal(2, list.length);
        Assert.Equal(30, list.m_cdinfolist[1].sec);
        // A new list starts at index -1, and reset sets it back to -1.
        Assert.Equal(-1, list.index);

        list.index = 1;
        list.reset();
        Assert.Equal(0, list.length);
        Assert.Empty(list.m_cdinfolist);
        Assert.Equal(-1, list.index);
    }

    [Fact]
    public void Clock_counts_down_turns_to_alert_colors_then_shows_the_time_over()
    {
        // Reset supplies the defaults these asserts rely on: 600 seconds (10:00) and black text.
        FC.Properties.Settings.Default.Reset();
        using (FlyClockForm form = new FlyClockForm())
        {
            Control time = form.Controls[0];
            Assert.Equal("10:00", time.Text);
            Assert.Equal(Color.Black, time.ForeColor);

            // 62 minus one tick gives 61, one above the tip second of 60 these asserts imply, so
            // the colors stay normal.
            form.leftSeconds = 62;
            form.CountDown();
            Assert.Equal("01:01", time.Text);
            Assert.Equal(Color.White, form.BackColor);

            form.CountDown();
            Assert.Equal("01:00", time.Text);
            Assert.Equal(Color.White, time.ForeColor);
            Assert.Equal(Color.Red, form.BackColor);

            form.leftSeconds = 0;
            form.CountDown();
            // From 0, one tick gives -1, shown with the timeout symbol.
            Assert.Equal("-00:01", time.Text);

            // Closing runs OnFormClosing, which stores the location; the Reload below proves it
            // was saved.
            form.Show();
            form.Location = new Point(50, 60);
            form.Close();
        }
        FC.Properties.Settings.Default.Reload();
        Assert.Equal(new Point(50, 60), safeSettingsManage.winPos);
        // Save the defaults again so later tests start from a clean state.
        FC.Properties.Settings.Default.Reset();
        FC.Properties.Settings.Default.Save();
    }
}

using System.Windows.Forms;

namespace FC
{
    /// <summary>
    /// 程序出错时的提示：发送问题报告（Yes）或重新启动（No）
    /// </summary>
    public partial class ErrorAlert : Form
    {
        /// <summary>
        /// textBox1 and textBox2 are public so the description and contact can be read after the
        /// dialog closes.
        /// </summary>
        public ErrorAlert()
        {
            InitializeComponent();
        }
    }
}

namespace FC
{
    /// <summary>
    /// 提示信息
    /// </summary>
    internal static class infoStr
    {
        public const string info_5 = "问题报告已发送，感谢您的反馈！";
        public const string info_6 = "问题报告发送失败，请检查网络后重试。";
        public const string info_12 = "确定要将所有设置恢复为默认值吗？";
        public const string info_13 = "程序已经在运行中。";
        /// <summary>
        /// This is info_5 plus an upgrade request, for problems already fixed in a newer version.
        /// </summary>
        public const string info_14 = "问题报告已发送，感谢您的反馈！该问题已在新版本中修复，请升级";
        public const string error_ConfigError = "配置文件出错，已恢复默认设置，请重新启动程序。";
    }
}

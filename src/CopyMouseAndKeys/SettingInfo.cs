namespace CopyMouseAndKeys
{
    /// <summary>
    /// 设置类
    /// </summary>
    public class SettingInfo
    {
        /// <summary>
        /// 是否监听Win键
        /// </summary>
        public bool winIOLoad { get; set; } = true;

        public int speed { get; set; } = 1;

        /// <summary>
        /// 延迟
        /// </summary>
        public int delay { get; set; }

        /// <summary>
        /// 超级模式
        /// </summary>
        public bool powerMode { get; set; }

        /// <summary>
        /// 记录快捷键
        /// </summary>
        public string RecordKey { get; set; } = "Q";

        /// <summary>
        /// 暂停快捷键
        /// </summary>
        public string StopKey { get; set; } = "W";

        /// <summary>
        /// 继续记录快捷键
        /// </summary>
        public string ContinueKey { get; set; } = "E";

        /// <summary>
        /// 完成记录快捷键
        /// </summary>
        public string CompleteKey { get; set; } = "S";

        /// <summary>
        /// 回放快捷键
        /// </summary>
        public string PlayKey { get; set; } = "P";

        /// <summary>
        /// 暂停回放快捷键
        /// </summary>
        public string PlayStopKey { get; set; } = "O";

        /// <summary>
        /// 继续回放快捷键
        /// </summary>
        public string PlayContinueKey { get; set; } = "I";

        /// <summary>
        /// 完成回放快捷键
        /// </summary>
        public string PlayCompleteKey { get; set; } = "U";

        /// <summary>
        /// 打印配置快捷键
        /// </summary>
        public string InputKey { get; set; } = "T";
    }
}

namespace CopyMouseAndKeys.Views
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 提示，显示信息图标
        /// </summary>
        提示
    }
}

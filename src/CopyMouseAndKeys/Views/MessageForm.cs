using System;
using System.Drawing;
using DevExpress.XtraEditors;

namespace CopyMouseAndKeys.Views
{
    /// <summary>
    /// 消息窗口
    /// </summary>
    public partial class MessageForm : XtraForm
    {
        /// <summary>
        /// 消息窗口
        /// </summary>
        /// <param name="caption">标题</param>
        /// <param name="text">内容</param>
        /// <param name="type">消息类型</param>
        public MessageForm(string caption, string text, MessageType type)
        {
            InitializeComponent();
            this.Text = caption;
            // Set the text before sizing: lblText is AutoSize, so its Right and Bottom follow the
            // text. A label ending at 150 gives a width of max(150, 240) + 12 = 252.
            this.lblText.Text = text;
            // Only this type gets an icon.
            if (type == MessageType.提示)
            {
                this.picIcon.Image = SystemIcons.Information.ToBitmap();
            }
            // 按内容撑开窗口，确定按钮靠右下
            this.ClientSize = new Size(Math.Max(this.lblText.Right, 240) + 12, this.lblText.Bottom + this.btnOK.Height + 24);
        }

        /// <summary>
        /// 确定，关闭窗口
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

using CopyMouseAndKeys.Views;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace CopyMouseAndKeys
{
    class CustomMesssage
    {

        /// <summary>
        /// 弹出窗口
        /// </summary>
        /// <param name="text"></param>
        public static void Show(string text, string caption)
        {
            MessageForm mf = new MessageForm(caption, text, MessageType.提示);
            mf.ShowDialog();
            mf.Dispose();
        }

        /// <summary>
        /// Uses the fixed caption "提示". Both overloads block the caller until the modal dialog is
        /// closed, and release it then.
        /// </summary>
        public static void Show(string text)
        {
            MessageForm mf = new MessageForm("提示", text, MessageType.提示);
            mf.ShowDialog();
            mf.Dispose();
        }
    }
}

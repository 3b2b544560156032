// DevExpress 的替身（stand-in）：DevExpress 无处可取，这里只有程序用到的 XtraForm，
// 它就是一个普通的 Windows 窗体，不带 DevExpress 的皮肤。
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// 窗体基类
    /// </summary>
    public class XtraForm : Form
    {
    }
}

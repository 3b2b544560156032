using System;
using System.Linq;
using System.Windows.Forms;
using Costura;
using Xunit;

// 窗体共用一个消息循环，测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CopyMouseAndKeys.Tests
{
    public class DialogTests
    {
        static DialogTests()
        {
            // 与程序一样，先挂上 AssemblyLoader，DevExpress 才能从 exe 的资源加载
            AssemblyLoader.Attach();
        }

        /// <summary>
        /// 在 show 打开的对话框里读出标题、是否模态、是否有图标和文字，再点确定关闭它；show 返回时窗口已释放
        /// </summary>
        static string[] ReadAndClose(Action show)
        {
            string[] seen = null;
            Form form = null;
            // The Windows Forms timer ticks on the modal dialog's message loop, so it must start
            // before show() blocks.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                // Early ticks can fire before the dialog is shown; wait until it is visible.
                if (Application.OpenForms.Count == 0 || !Application.OpenForms[0].Visible)
                {
                    return;
                }
                form = Application.OpenForms[0];
                // Stop first so that no later tick reads or clicks another form.
                timer.Stop();
                Control[] controls = form.Controls.Cast<Control>().ToArray();
                seen = new[]
                {
                    form.Text,
                    form.Modal.ToString(),
                    (controls.OfType<PictureBox>().Single().Image != null).ToString(),
                    controls.OfType<Label>().Single().Text
                };
                controls.OfType<Button>().Single().PerformClick();
            };
            timer.Start();
            show();
            timer.Dispose();
            Assert.Empty(Application.OpenForms);
            // Closing a modal dialog does not dispose it, so this checks that show disposes it.
            Assert.True(form.IsDisposed);
            return seen;
        }

        [Fact]
        public void ShowOpensModalDialogWithCaptionAndText()
        {
            string[] seen = ReadAndClose(() => CustomMesssage.Show("已保存", "保存"));
            // Order: caption, modal, has icon, text.
            Assert.Equal(new[] { "保存", "True", "True", "已保存" }, seen);

            seen = ReadAndClose(() => CustomMesssage.Show("已保存"));
            // Caption defaults to 提示 when omitted.
            Assert.Equal("提示", seen[0]);
        }

        [Fact]
        public void StartShowsSettings()
        {
            // Runs Main itself, so the text comes from SettingInfo's defaults.
            string[] seen = ReadAndClose(() => typeof(SettingInfo).Assembly.EntryPoint.Invoke(null, null));
            Assert.Equal("设置", seen[0]);
            // The trailing newline shows RecordKey is not the last line.
            Assert.Contains("RecordKey: Q" + Environment.NewLine, seen[3]);
        }
    }
}

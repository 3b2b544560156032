using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Costura;

namespace CopyMouseAndKeys
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 须在碰到任何 DevExpress 类型之前挂上，嵌入的程序集才能被加载
            AssemblyLoader.Attach();
            Application.EnableVisualStyles();
            // Must run before the first window is created in the process, otherwise WinForms
            // throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            ShowSettings();
        }

        /// <summary>
        /// 打印配置。不可内联进 Main：内联后 Main 编译时就要加载 DevExpress，那时 AssemblyLoader 还没挂上
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ShowSettings()
        {
            // 打印配置：每个设置一行“名称: 值”
            SettingInfo setting = new SettingInfo();
            List<string> lines = new List<string>();
            // Reflection does not promise property order, so the lines may not follow declaration
            // order.
            foreach (PropertyInfo property in typeof(SettingInfo).GetProperties())
            {
                lines.Add(property.Name + ": " + property.GetValue(setting));
            }
            CustomMesssage.Show(string.Join(Environment.NewLine, lines), "设置");
        }
    }
}

/*
 * Reads and writes text files with UTF-8 encoding, writing no byte-order mark. ReadAllContent
 * returns the whole text, or null for a missing file. ReadAllText returns the lines that are
 * non-empty and do not contain both square brackets. WriteFile appends one line, and WriteOverFile
 * replaces the file with one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace CopyMouseAndKeys
{
    class FileHelper
    {
        /// <summary>
        /// 读取全部
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ReadAllContent(string filePath)
        {
            string fileTxt = null;
            // A missing file gives null instead of an exception.
            if (File.Exists(filePath))
            {
                fileTxt = File.ReadAllText(filePath);
            }
            return fileTxt;
        }

        /// <summary>
        /// 读取全部
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<string> ReadAllText(string filePath)
        {
            // Unlike ReadAllContent, a missing file throws here.
            StreamReader sr = new StreamReader(filePath, new System.Text.UTF8Encoding(false));
            // 从流的当前位置到末尾读取
            List<string> fileTxt = new List<string>();
            string tempLine;
            while ((tempLine = sr.ReadLine()) != null)
            {
                //移除空值，和含有固定[ ]的参数行
                if (tempLine != "" && !(tempLine.Contains("[") && tempLine.Contains("]")))
                {
                    // Whitespace-only lines are kept, and "a[b" is kept but "[x]" is dropped,
                    // since a line is skipped only when both brackets appear.
                    fileTxt.Add(tempLine);
                }
            }
            sr.Close();
            sr.Dispose();
            return fileTxt;
        }

        /// <summary>
        /// 追加写
        /// </summary>
        /// <param name="pathWrite"></param>
        /// <param name="content"></param>
        public static void WriteFile(string pathWrite, string content)
        {
            // Append mode creates the file if it is absent and adds the content plus a newline.
            StreamWriter sw = new StreamWriter(pathWrite, true, new System.Text.UTF8Encoding(false));
            sw.WriteLine(content);
            sw.Close();
        }
        
        /// <summary>
        /// 覆盖写文件
        /// </summary>
        /// <param name="pathWrite"></param>
        /// <param name="content"></param>
        public static void WriteOverFile(string pathWrite, string content)
        {
            // Overwrite mode discards any existing content.
            StreamWriter sw = new StreamWriter(pathWrite, false, new System.Text.UTF8Encoding(false));
            sw.WriteLine(content);
            sw.Close();
        }
    }
}

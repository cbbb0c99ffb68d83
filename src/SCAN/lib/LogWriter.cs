/*
 * Appends timestamped lines to log.txt in the directory of the assembly's first module, through
 * one lazily created shared instance. The two public Log overloads open the file in append mode on
 * each call and hand the text to the TextWriter overload, which writes "yyyy-MM-dd HH:mm:ss|
 * message". Setting the static Disable flag stops the writing, though the file is still opened.
 * Every exception is caught inside each overload, so logging does not throw to callers.
 */
using System;
using System.IO;

namespace SCAN.lib
{
    public class LogWriter
    {
        public static bool Disable = false;
        static LogWriter logWriter = null;
        private string m_exePath = string.Empty;
        public static LogWriter getInstance()
        {
            if(logWriter == null) logWriter = new LogWriter();
            return logWriter;
        }
        private LogWriter()
        {
            m_exePath = System.IO.Path.GetDirectoryName(this.GetType().Assembly.GetModules()[0].FullyQualifiedName);
        }
        /// <summary>
        /// 文字列のログ出力
        /// </summary>
        /// <param name="logMessage"></param>
        public void Log(string logMessage)
        {
            try
            {
                using (StreamWriter w = File.AppendText(m_exePath + "\\" + "log.txt"))
                {
                    Log(logMessage, w);
                    w.Flush();
                    w.Close();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 文字列配列のログ出力
        /// </summary>
        /// <param name="arry"></param>
        public void Log(string[] arry)
        {
            try
            {
                using (StreamWriter w = File.AppendText(m_exePath + "\\" + "log.txt"))
                {
                    string json = "[";
                    bool first = true;
                    foreach(var s in arry)
                    {
                        // For a two-item array a, b the result is ["a", newline, ,"b", newline, ]:
                        // every entry after the first starts with a comma, and every entry ends
                        // with a newline.
                        json += String.Format("{0}\"{1}\"\n", (first) ? "" : ",", s);
                        first = false;
                    }
                    json += "]";
                    Log(json, w);
                    w.Flush();
                    w.Close();
                }
            }
            catch (Exception ex)
            {
            }
        }
        public void Log(string logMessage, TextWriter txtWriter)
        {
            if (Disable) return;
            try
            { 
                txtWriter.WriteLine("{0}| {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), logMessage);
            }
            catch (Exception ex)
            {
            }
        }
    }
}

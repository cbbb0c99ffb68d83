/*
 * Static file-system and text helpers that share the LogWriter instance for the few errors they
 * report. The removers catch and log only not-found exceptions; any other I/O error reaches the
 * caller, as do all errors from listFile and mkdir. regexPattern returns the first capture group
 * of each case-insensitive match, and getCsvFormatString builds a composite format string of
 * quoted placeholders.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace SCAN.lib
{
    class Utils
    {
        private static LogWriter logger = LogWriter.getInstance();
        /// <summary>
        /// リスト化したファイルを返す
        /// </summary>
        /// <param name="dir">検索するパス</param>
        /// <param name="search">検索ワード</param>
        public static List<FileInfo> listFile(string dir, string search)
        {
            List<FileInfo> list = new List<FileInfo>();
            DirectoryInfo di = new DirectoryInfo(dir);
            // GetFiles applies the search pattern, such as "*.csv", to this directory only, not to
            // its subdirectories.
            foreach (FileInfo fi in di.GetFiles(search))
            {
                list.Add(fi);
            }
            return list;
        }
        /// <summary>
        /// 指定したディレクトリの中身を削除する
        /// </summary>
        /// <param name="dir">対象のディレクトリ</param>
        /// <param name="remove_dir">サブディレクトリも消す場合はtrue</param>
        public static void removeDirectory(string dir, bool remove_dir)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                // Files directly in dir are always deleted, but dir itself is kept; with
                // remove_dir each subdirectory is also deleted recursively with all its contents.
                foreach (System.IO.FileInfo fi in di.GetFiles())
                {
                    fi.Delete();
                }
                if (remove_dir)
                {
                    foreach (DirectoryInfo di2 in di.GetDirectories())
                    {
                        di2.Delete(true);
                    }
                }
            }
            catch (System.IO.DirectoryNotFoundException ex)
            {
                logger.Log(String.Format("Error: {0}[{1}]", ex.Message, dir));
            }
        }
        /// <summary>
        /// 指定したファイルを削除する
        /// </summary>
        /// <param name="file">削除するファイル(パス込み)</param>
        public static void removeFile(string file)
        {
            try
            {
                // Only FileNotFoundException is caught and logged; access or sharing errors reach
                // the caller.
                FileInfo fi = new FileInfo(file);
                fi.Delete();
            }
            catch (System.IO.FileNotFoundException ex)
            {
                logger.Log(String.Format("Error: {0}[{1}]", ex.Message, file));
            }
        }
        /// <summary>
        /// 指定したディレクトリを作る
        /// </summary>
        /// <param name="dir">指定するディレクトリ</param>
        public static void mkdir(string dir)
        {
            // CreateDirectory also creates missing parent directories and does nothing if the
            // directory already exists.
            Directory.CreateDirectory(dir);
        }
        /// <summary>
        /// 正規表現でパターンマッチをする
        /// </summary>
        /// <param name="input">いれる文字</param>
        /// <param name="pattern">パターン</param>
        public static List<string> regexPattern(string input, string pattern)
        {
            List<string> list = new List<string>();

            MatchCollection mc = Regex.Matches(input, pattern, RegexOptions.IgnoreCase);
            // Each match puts its whole match at index n and its group 1, if the pattern has one,
            // at n + 1; n advances by 2, so there are two slots for each match.
            Object[] objArray = new Object[2 * mc.Count];
            int n = 0;
            foreach( Match match in mc)
            {
                objArray[n] = match.Groups[0];
                if (match.Groups.Count > 1) objArray[n + 1] = match.Groups[1];
                n += 2;
            }
            // Reads the odd slots, which hold the group-1 values, in order and stops at the first
            // empty one. For example, pattern id=(\d+) on "id=4 ID=7" fills the slots with id=4,
            // 4, ID=7, 7 and returns "4" and "7". A pattern with no group leaves slot 1 null, so
            // the result is empty, and with no matches the loop does not run.
            for (int i = 1; i <= objArray.GetUpperBound(0); i = i + 2)
            {
                if (objArray[i] == null)
                    break;
                list.Add(objArray[i].ToString());
            }
            return list;
        }
        /// <summary>
        /// 列数分のフォーマット文字を返す
        /// </summary>
        /// <param name="cols">列数</param>
        /// <returns>フォーマット</returns>
        public static String getCsvFormatString(int cols)
        {
            String format = "";
            for (int i = 0; i < cols; i++)
            {
                // For cols 3 the result is "{0}","{1}","{2}", and a cols of 0 or less gives an
                // empty string.
                format += ((i > 0) ? "," : "") + "\"{" + i + "}\"";
            }
            return format;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;


namespace CsvReadWrite
{
    /// <summary>
    /// CSVファイル書込みクラス
    /// </summary>
    public class CsvWriter : IDisposable
    {

        // ストリーム
        private StreamWriter stream = null;


        /// <summary>
        /// エンコードでの指定無しを考慮したコンストラクタ（CSVファイル書込みの為の初期処理）
        /// </summary>
        /// <param name="path">CSVファイルの相対パス</param>
        public CsvWriter(string path) : this(path, Encoding.Default) { }


        /// <summary>
        /// コンストラクタ（CSVファイル書込みの為の初期処理）
        /// </summary>
        /// <param name="path">CSVファイルの相対パス</param>
        /// <param name="encoding">エンコード</param>
        public CsvWriter(string path, Encoding encoding)
        {

            // ファイル情報を格納し、処理中も編集するため、FileStream使用
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);

            // FileMode.Create empties an existing file; the writer owns the FileStream and closes
            // it along with itself.
            this.stream = new StreamWriter(fs, encoding);

            return;
        }


        /// <summary>
        /// エンコード
        /// </summary>
        public Encoding Encoding
        {

            get
            {
                return this.stream.Encoding;

            }

        }


        /// <summary>
        /// 改行文字
        /// </summary>
        public string NewLine
        {

            get
            {
                return this.stream.NewLine;

            }

            set
            {
                // WriteRow checks each field for this string, so set it before writing rows that
                // need quoting on it.
                this.stream.NewLine = value;

                return;

            }

        }


        /// <summary>
        /// ファイルを閉じる
        /// </summary>
        public void Close()
        {

            // ファイルストリームチェック
            if (this.stream == null)
            {

                // チェックペナルティ（抑止する）
            }
            else
            {

                // Close keeps the reference, so a later Dispose closes it again; any Write or
                // Flush after this throws.
                this.stream.Close();

            }


            return;
        }


        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {

            // ファイルストリームチェック
            if (this.stream == null)
            {

                // チェックペナルティ（抑止する）
            }
            else
            {

                this.stream.Close();
                this.stream.Dispose();

                // Clearing the reference makes a second Dispose do nothing, but Flush or WriteRow
                // after it throws NullReferenceException.
                this.stream = null;

            }

            return;

        }


        /// <summary>
        /// バッファをフラッシュ
        /// </summary>
        public void Flush()
        {
            this.stream.Flush();

        }


        /// <summary>
        /// データ（配列[行]=配列[列]=要素）を、指定CSVファイル（初期処理で指定したファイル）に書き込む
        /// </summary>
        /// <param name="data">行，列を考慮した文字列配列データ</param>
        /// <example>
        /// <![CDATA[
        /// // usage（利用方法）
        /// using (CsvWriter cw = new CsvWriter("CSV/a-output.csv", System.Text.Encoding.Default)) {
        ///     cw.Write(data);
        /// }
        /// 
        /// ]]>
        /// </example>
        public void Write<T>(List<List<T>> data)
        {
            
            
            foreach (List<T> row in data)
            {
                this.WriteRow(row);

            }

            return;

        }


        /// <summary>
        /// 配列に格納された、列データをファイルに書き込む（持ち回り追記用）
        /// </summary>
        /// <param name="row">List</param>
        public void WriteRow<T>(List<T> row)
        {

            StringBuilder builder = new StringBuilder();


            foreach (T col in row)
            {

                string s = col == null ? String.Empty : col.ToString();

                // 各列の文字列中に、セパレータ文字やクォート文字が含まれる場合には対処する
                if (s.Contains(this.NewLine) || s.Contains("\r") || s.Contains("\n") || s.Contains(",") || s.Contains("\""))
                {

                    // 各列の文字列中に、文字列中クォート文字があった場合は クォートを重複させる
                    s = s.Replace("\"", "\"\"");

                    // Example: say "hi" is written as "say ""hi""", with inner quotes doubled and
                    // the field wrapped.
                    builder.Append("\"");
                    builder.Append(s);
                    builder.Append("\"");

                }
                else
                {

                    builder.Append(s);
                }


                // セパレータを後付け
                builder.Append(",");

            }


            // 一番最後に追記したセパレータを削除する
            if (builder.Length > 0)
            {
                // An empty row and a row holding one empty string both produce an empty line.
                builder.Remove(builder.Length - 1, 1);
            }

            // 改行追加
            this.stream.WriteLine(builder.ToString());

        }

    }


    /// <summary>
    /// StreamReaderクラスの拡張関数ReadLine(区切り文字入力)を追加する.
    /// </summary>
    public static class StreamReaderExtention
    {

        /// <summary>
        /// CSV用リードライン関数の拡張（簡易）
        /// </summary>
        /// <param name="sr">StreamReader</param>
        /// <param name="delimiter">指定する終端の区切り文字</param>
        /// <returns>1レコード分の文字列</returns>
        /// <remarks>文字列内の区切り文字は非対応</remarks>
        /// <example>
        /// <![CDATA[
        /// // usage（利用方法）
        /// StreamReader sr = new StreamReader("data.csv");
        /// String line = sr.ReadLine("\n");
        ///
        /// ]]>
        /// </example>
        public static string ReadLine(this StreamReader sr, string delimiter)
        {

            // Reads one character at a time until the delimiter or end of stream; the delimiter
            // may be several characters long.
            StringBuilder builder = new StringBuilder();

            char[] wcs = new char[1];
            StringBuilder sb_test = new StringBuilder();
            bool isDelimiterReached = false;


            // 繰り返し処理
            // 終端でないか、前の処理で終端の区切り文字を確認する
            do
            {

                // If the stream is already at its end, Read returns 0 and nothing is appended, so
                // the length check below returns null.
                if (sr.Read(wcs, 0, 1) == 0) break;
                builder.Append(wcs);

                // 抽出対象の文字列確認用
                sb_test.Append(wcs);


                // 1文字の読み込みだと、区切り文字の入力が終わっていないため、
                // 区切り文字の存在を判定する
                if (!delimiter.StartsWith(sb_test.ToString()))
                {

                    // The characters that broke a partial match are dropped from its front until
                    // the rest starts the delimiter again, so with "\r\n" the input "\r\r\n" ends
                    // at its "\r\n".
                    while (!delimiter.StartsWith(sb_test.ToString())) sb_test.Remove(0, 1);

                }
                else if (delimiter == sb_test.ToString())
                {

                    isDelimiterReached = true;

                }
            }
            while (sr.EndOfStream == false && isDelimiterReached == false);


            // 文字列が無い場合(EOF)
            if (builder.Length == 0)
            {
                return null;

            }


            // 終端を探し当てた場合文字列削除
            if (isDelimiterReached)
            {
                // Only a found delimiter is removed; text ending at end of stream is returned
                // whole.
                builder = builder.Remove(builder.Length - delimiter.Length, delimiter.Length);
            }


            return builder.ToString();

        }

    }


    /// <summary>
    /// CSVファイル読み込みクラス
    /// </summary>
    public class CsvReader : IDisposable
    {


        // ストリーム
        StreamReader stream = null;


        bool isQuotedField = false;


        /// <summary>
        /// エンコードでの指定無しを考慮したコンストラクタ（CSVファイル読み込みの為の初期処理）
        /// </summary>
        /// <param name="path">CSVファイルの相対パス</param>
        public CsvReader(string path) : this(path, Encoding.Default) { }


        /// <summary>
        /// コンストラクタ（CSVファイル読み込みの為の初期処理）
        /// </summary>
        /// <param name="path">CSVファイルの相対パス</param>
        /// <param name="encoding">エンコード</param>
        public CsvReader(string path, Encoding encoding)
        {
            // FileMode.Open throws if the file does not exist.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            this.stream = new StreamReader(fs, encoding);

            return;

        }


        /// <summary>
        /// Stream系処理からCSVファイルを読み込む
        /// </summary>
        /// <param name="stream">Streamオブジェクト</param>
        public CsvReader(Stream stream)
        {

            // Encoding comes from byte-order-mark detection, defaulting to UTF-8; closing this
            // reader closes the caller's stream.
            this.stream = new StreamReader(stream);

        }


        /// <summary>
        /// 文字列から、CSVファイルを読み込む
        /// </summary>
        /// <param name="data">CSVとしての文字列</param>
        public CsvReader(StringBuilder data)
        {
            // Encoded and decoded as UTF-16, so the text reads back unchanged.
            byte[] byteData = Encoding.Unicode.GetBytes(data.ToString());

            MemoryStream encodedData = new MemoryStream(byteData);

            this.stream = new StreamReader(encodedData, Encoding.Unicode);

        }


        /// <summary>
        /// ファイルを閉じる
        /// </summary>
        public void Close()
        {

            // ファイルストリームチェック
            if (this.stream == null)
            {

                // チェックペナルティ（抑止する）
            }
            else
            {

                this.stream.Close();

            }

            return;

        }


        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {

            // ファイルストリームチェック
            if (this.stream == null)
            {

                // チェックペナルティ（抑止する）
            }
            else
            {

                this.stream.Close();
                this.stream.Dispose();

                this.stream = null;

            }

            return;

        }


        /// <summary>
        /// CSVファイルから1レコード（＝行）を読み込み、列データを戻す<br/>
        /// ファイル終端ではnullを戻します。
        /// </summary>
        /// <returns>列ごとの要素配列</returns>
        public List<string> ReadRow()
        {

            StreamReader streamReader = this.stream;


            string record = string.Empty;

            // Records end at \n or \r\n; while a quoted field is open (an odd count of quotes),
            // the line break is the field's own and the next line belongs to the record.
            if ((record = streamReader.ReadLine("\n")) != null)
            {
                while (record.Count(c => c == '"') % 2 == 1 && !streamReader.EndOfStream)
                {
                    record += "\n" + streamReader.ReadLine("\n");
                }
                if (record.EndsWith("\r")) record = record.Remove(record.Length - 1);

                // An empty line yields one empty cell, not null; only end of file returns null.
                List<string> result = new List<string>();

                // Only commas outside quotes split: those followed by an even count of quotes. A
                // quoted field loses its quotes and its doubled quotes are undoubled; other fields
                // have quotes or apostrophes trimmed from each end: "a,b",'c' gives a,b and c.
                string[] cells = Regex.Split(record, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                for (int i = 0; i < cells.Length; i++)
                {
                    string cell = cells[i];
                    string preprocessed = cell.Length > 1 && cell.StartsWith("\"") && cell.EndsWith("\"")
                        ? cell.Substring(1, cell.Length - 2).Replace("\"\"", "\"") : cell.Trim("\"'".ToCharArray());
                    result.Add(preprocessed);

                }


                return result;

            }

            return null;

        }


        /// <summary>
        /// CSVファイルを読み込んで戻す
        /// </summary>
        /// <returns>ListofList配列としての、行、列ごとの要素配列</returns>
        /// <example>
        /// <![CDATA[
        /// // usage（利用方法）
        /// using (CsvReader cr = new CsvReader("sjis.csv", Encoding.Default)) {
        ///     List<List<string>> data = cr.ReadToEnd();
        /// }
        /// 
        /// ]]>
        /// </example>
        public List<List<string>> ReadToEnd()
        {

            List<List<string>> result = new List<List<string>>();
            List<string> records = new List<string>();


            // Reads from the current position, so rows already taken by ReadRow are not included.
            while ((records = this.ReadRow()) != null)
            {

                result.Add(records);
            }


            return result;
        }


    }
}

// Stand-in for the handheld terminal's Bt library (a device): the scanner of Bt.ScanLib holds
// the results of the last read, fed by Control.Trigger, and announces them to the program's
// MessageWindow with message 848 (WParam 0), as the device does when a read completes.
using System;
using System.Text;
using Bt.LibDef;
using Microsoft.WindowsCE.Forms;

namespace Bt.ScanLib
{
    public static class Control
    {
        const int BT_SCAN_MSG = 848;
        const int CODE_TYPE_OCR = 99;
        const int ERR_NO_DATA = -1;

        static byte[][] data = new byte[0][];
        static int[] codeTypes = new int[0];
        static string ocrText;

        /// <summary>
        /// One read by the scanner: the data of each code read, their code type (99 for OCR) and,
        /// for OCR, the recognised text.
        /// </summary>
        public static void Trigger(string read, int codeType, string recognised = null)
        {
            data = new[] { Encoding.ASCII.GetBytes(read) };
            codeTypes = new[] { codeType };
            ocrText = recognised;
            MessageWindow.Post(BT_SCAN_MSG, IntPtr.Zero);
        }

        public static int btScanEnable()
        {
            return 0;
        }

        public static int btScanDisable()
        {
            data = new byte[0][];
            codeTypes = new int[0];
            return 0;
        }

        public static int btScanGetResultCount()
        {
            return data.Length;
        }

        public static int btScanGetDataSize(uint index)
        {
            return index < data.Length ? data[index].Length : ERR_NO_DATA;
        }

        public static int btScanGetData(uint index, byte[] buffer, ref BT_SCAN_REPORT report, ref BT_SCAN_QR_REPORT qrReport)
        {
            if (index >= data.Length) return ERR_NO_DATA;
            Array.Copy(data[index], buffer, Math.Min(buffer.Length, data[index].Length));
            report.keta = data[index].Length;
            report.codetype = codeTypes[index];
            qrReport.count = data.Length;
            return 0;
        }

        public static int btScanGetOCRData(ref BT_SCAN_OCR_REPORT report, ref BT_SCAN_OCR_REPORT_IMAGE image)
        {
            if (ocrText == null || Array.IndexOf(codeTypes, CODE_TYPE_OCR) < 0) return ERR_NO_DATA;
            report.SourceData = Encoding.ASCII.GetBytes(ocrText);
            report.SourceDataLen = (uint)report.SourceData.Length;
            report.CharAttention = new byte[report.SourceData.Length];
            image.bitmap = IntPtr.Zero;
            return 0;
        }

        public static int btScanGetStringSize()
        {
            return data.Length > 0 ? data[0].Length : ERR_NO_DATA;
        }

        public static int btScanGetString(byte[] buffer, ref ushort symbol)
        {
            if (data.Length == 0) return ERR_NO_DATA;
            Array.Copy(data[0], buffer, Math.Min(buffer.Length, data[0].Length));
            symbol = (ushort)codeTypes[0];
            return 0;
        }
    }

    public static class Utility
    {
        public static int btScanSetServiceEnable(int enable)
        {
            return 0;
        }
    }
}

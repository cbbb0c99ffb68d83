// Stand-in for the handheld terminal's Bt library (a device): the parameter and report
// structures of Bt.LibDef, with only the fields that src/SCAN/lib reads or sets.
using System;

namespace Bt.LibDef
{
    public struct BT_BUZZER_PARAM
    {
        public UInt32 dwOn;
        public UInt32 dwOff;
        public UInt32 dwCount;
        public Byte bTone;
        public Byte bVolume;
    }

    public struct BT_VIBRATOR_PARAM
    {
        public UInt32 dwOn;
        public UInt32 dwOff;
        public UInt32 dwCount;
    }

    public struct BT_SCAN_REPORT
    {
        public int keta;
        public int codetype;
        public int composite;
        public int quality;
        public int extraType;
        public int codelink;
    }

    public struct BT_SCAN_QR_REPORT
    {
        public int pos;
        public int parity;
        public int count;
    }

    public struct BT_SCAN_OCR_REPORT
    {
        public int DataFormat;
        public int AlertType;
        public int FormatNumber;
        public UInt32 SourceDataLen;
        public byte[] SourceData;
        public byte[] CharAttention;
    }

    public struct BT_SCAN_OCR_REPORT_IMAGE
    {
        public IntPtr bitmap;
    }
}

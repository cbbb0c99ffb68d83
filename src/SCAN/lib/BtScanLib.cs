/*
 * Turns scanner read events into strings for subscribers. A single shared instance from
 * getInstance is a message window that receives the scanner's notification message and, when
 * WParam is 0, pulls every pending result from the native library and raises OnScan once per
 * result. Creating the instance calls btScanSetServiceEnable(0), and Enable and Disable switch
 * scanning on and off. After each batch the scanner is disabled and re-enabled, and the catch for
 * unexpected exceptions does the same reset. Full details of each read reach the log only when
 * Debug is true.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.WindowsCE.Forms;
using Bt.ScanLib;
using Bt.LibDef;
using Bt.SysLib;

namespace SCAN.lib
{
    /**
     * BtScanLibClass... Event can pass data through a delegate
     **/
    public delegate void ScanEventHandler(string result);

    class BtScanLib : MessageWindow
    {
        /// <summary>
        /// WndProc acts only on this window message number; every other message passes straight to
        /// the base handler.
        /// </summary>
        private const int BT_SCAN_MSG = 848;
        private const int BT_SCAN_OK = 0;
        /// <summary>
        /// A result with this code type goes to the OCR branch, which fetches extra OCR data and
        /// frees its bitmap.
        /// </summary>
        private const int CODE_TYPE_OCR = 99;

        private static LogWriter logger = LogWriter.getInstance();
        /**
         * [DllImport("coredll.dll")]
         * DeleteObject: Delete memory secured for image data
         **/
        [DllImport("coredll.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Subscribe before scanning starts: the delegate is invoked directly, so with no
        /// subscriber the call throws. ScanData_once then jumps to its catch and skips the
        /// remaining results.
        /// </summary>
        private ScanEventHandler onScanHandler;             // event handlers
        private static BtScanLib btScanLib = null;          // static this for Singleton
        private bool m_debug = false;
        public bool Debug { get { return m_debug; } set { m_debug = value; } }
        /**
         * delegate event synchronous
         * 
         * @param value	-
         **/
        public event ScanEventHandler OnScan
        {
            // Synchronized accessors lock on the instance, so adds and removes from different
            // threads do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onScanHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onScanHandler -= value; }
        }
        /**
         * constructor of class
         * 
         * @return instance
         **/
        public static BtScanLib getInstance()
        {
            // The instance is created lazily on the first call, without locking, and every later
            // call returns that same object.
            if(btScanLib == null)
            {
                btScanLib = new BtScanLib();
            }
            return btScanLib;
        }
        /**
         * constructor of class
         * service:don't use it
         * @return -
         **/
        private BtScanLib()
        {
            // Runs only once, when the single instance is created by getInstance.
            Bt.ScanLib.Utility.btScanSetServiceEnable(0);
        }
        public void Enable()
        {
            Bt.ScanLib.Control.btScanEnable();
        }
        public void Disable()
        {
            Bt.ScanLib.Control.btScanDisable();
        }
        /**
         * get message of bt scan reader
         * 
         * @param msg - message of bt scan reader
         * 
         * @return -
         */
        protected override void WndProc(ref Message msg)
        {
            switch (msg.Msg)
            {
            case BT_SCAN_MSG:
                // Only a WParam of 0 triggers a read; other values are ignored, and in every case
                // the message still goes on to the base WndProc.
                if (msg.WParam.ToInt32() == 0)
                {
                    ScanData_once();
                }

                break;
            default:
                break;
            }
            base.WndProc(ref msg);
        }

        /// <summary>
        /// Walks results 0 to count−1. For each one it sizes a buffer from btScanGetDataSize, fills
        /// the buffer and the report structs with btScanGetData, decodes the bytes as ASCII and
        /// passes them to OnScan. A non-positive size or a non-zero data return stops the loop, but
        /// results already raised stay delivered and the scanner is still reset. For example, with
        /// count 3 and a size error on index 1, only index 0 reaches subscribers.
        /// </summary>
        private void ScanData_once()
        {
            #region local vars declare

            int ret = 0;
            // session completion/error message
            string logs = "";

            int i_BtScanGetResultCount = 0;
            byte[] byScanBuf; // Buffer
            int i_dtsz_BtScanGetDataSize = 0;
            BT_SCAN_REPORT list = new BT_SCAN_REPORT();
            BT_SCAN_QR_REPORT qr_list = new BT_SCAN_QR_REPORT();

            #endregion

            #region ScanData_once

            try
            {
                // Get the number of read results
                i_BtScanGetResultCount = Bt.ScanLib.Control.btScanGetResultCount();
                // A zero count and a negative error code are handled alike: logged, with no
                // handler call, before the reset below.
                if (0 >= i_BtScanGetResultCount)
                {
                    logs = "btScanGetResultCount error ret[" + i_BtScanGetResultCount + "]";
                    logger.Log(logs);
                }
                else
                {
                    for (uint i = 0; i < i_BtScanGetResultCount; i++)
                    {
                        //
                        // Get data size
                        //
                        i_dtsz_BtScanGetDataSize = Bt.ScanLib.Control.btScanGetDataSize(i);
                        if (0 >= i_dtsz_BtScanGetDataSize)
                        {
                            logs = "btScanGetDataSize error ret[" + i_dtsz_BtScanGetDataSize + "]";
                            logger.Log(logs);
                            break;
                        }

                        byScanBuf = new byte[i_dtsz_BtScanGetDataSize];

                        // Get the read result
                        list = new BT_SCAN_REPORT();
                        qr_list = new BT_SCAN_QR_REPORT();
                        ret = Bt.ScanLib.Control.btScanGetData(i, byScanBuf, ref list, ref qr_list);
                        if (BT_SCAN_OK != ret)
                        {
                            logs = "btScanGetData error ret[" + ret + "]";
                            logger.Log(logs);
                            break;

                        }

                        if (list.codetype == CODE_TYPE_OCR)
                        {
                            //
                            // OCR recognition result acquisition
                            //
                            BT_SCAN_OCR_REPORT ocr_list = new BT_SCAN_OCR_REPORT();
                            BT_SCAN_OCR_REPORT_IMAGE image_data = new BT_SCAN_OCR_REPORT_IMAGE();

                            ret = Bt.ScanLib.Control.btScanGetOCRData(ref ocr_list, ref image_data);
                            if (BT_SCAN_OK != ret)
                            {
                                logs = "btScanGetOCRData error";
                                logger.Log(logs);

                                // Release memory secured for image data
                                DeleteObject(image_data.bitmap);
                                // The bitmap is freed before breaking, so the failure path
                                // releases it as the success path does.
                                break;
                            }

                            // Obtaining acquired strings and character credit information
                            String strAttention = "";
                            // Builds the per-character confidence string by appending one
                            // CharAttention entry for each of SourceDataLen characters; it is used
                            // only in the debug log.
                            for (uint j = 0; j < ocr_list.SourceDataLen; j++)
                            {
                                strAttention += ocr_list.CharAttention[j];
                            }

                            // Subscribers get the raw buffer from btScanGetData;
                            // ocr_list.SourceData is only written to the debug log.
                            String ScanValue = System.Text.Encoding.ASCII.GetString(byScanBuf, 0, byScanBuf.Length);

                            logs = "OCR recognition pattern:" + ocr_list.DataFormat + "\r\n" +
                                    "Misidentification alert information:" + ocr_list.AlertType + "\r\n" +
                                    "Format registration number:" + (ocr_list.FormatNumber) + "\r\n" +
                                    "Recognized string length:" + (ocr_list.SourceDataLen) + "\r\n" +
                                    "Recognized string:" + System.Text.Encoding.ASCII.GetString(ocr_list.SourceData, 0, (int)ocr_list.SourceDataLen) + "\r\n" +
                                    "Character credit information:" + strAttention + "\r\n";
                            // section of log.write file

                            if (Debug) logger.Log(logs);

                            // Release memory secured for image data
                            DeleteObject(image_data.bitmap);

                            // Read output
                            onScanHandler(ScanValue);
                        }
                        else
                        {
                            String s = System.Text.Encoding.ASCII.GetString(byScanBuf, 0, byScanBuf.Length);
                            logs = "Data size:" + (i_dtsz_BtScanGetDataSize) + "\r\n" +
                                "[Report] \r\n" +
                                "Number of digits:" + (list.keta) + "\r\n" +
                                "result:" + s + "\r\n" +
                                "Code type:" + (list.codetype) + "\r\n" +
                                "Is it a composite:" + (list.composite) + "\r\n" +
                                "Quality:" + (list.quality).ToString() + "\r\n" +
                                "Details:" + (list.extraType) + "\r\n" +
                                "Code synthesis:" + (list.codelink) + "\r\n" +
                                "[QR] \r\n" +
                                "Read result position:" + qr_list.pos + "\r\n" +
                                "Parity:" + qr_list.parity + "\r\n" +
                                "Total number of concatenations:" + (qr_list.count) + "\r\n";
                            // section of log.write file

                            if (Debug) logger.Log(logs);

                            // Read output
                            onScanHandler(s);

                        }
                    }
                }
                
                // --------------------------------------------------------------
                //  After the process is completed, restart scanning immediately
                // 
                //
                ret = Bt.ScanLib.Control.btScanDisable();
                if (BT_SCAN_OK != ret)
                {
                    logs = "btScanDisable error ret[" + ret + "]";
                }

                // The enable call runs even when the preceding disable failed.
                ret = Bt.ScanLib.Control.btScanEnable();
                if (BT_SCAN_OK != ret)
                {
                    logs = "btScanEnable error ret[" + ret + "]";
                }

                
            }
            catch(System.MissingMethodException)
            {
            }
            catch (System.Exception e)
            {
                // Any exception other than MissingMethodException, including one thrown by a
                // subscriber, is logged and the scanner is reset with Disable then Enable. A
                // MissingMethodException skips both.
                logger.Log(e.ToString());
                Disable();
                Enable();
            }

            #endregion

        }

        /// <summary>
        /// Reads one bulk-mode string instead of per-result reports. It sizes a buffer from
        /// btScanGetStringSize, fills it and the symbol code with btScanGetString, and decodes it
        /// with code page 932. Unlike ScanData_once it raises no OnScan event, and it ends by
        /// disabling the scanner without re-enabling it, on the exception path as well.
        /// </summary>
        private void ScanData_bulk()
        {
            #region local vars declare

            int ret = 0;
            // session completion/error message
            string logs = "";
            byte[] byScanBuf; // Buffer
            string ScanStr = ""; // Scan character string (UNICODE)

            int nScanDataBuff = 0; // Barcode string / number of bytes of character string
            ushort sSymbol = 0; // Symbols

            #endregion

            #region ScanData_bulkバルクスキャンモード時
            // Get scanning result from BT scanner in Bulk_mode
            try
            {
                //
                // Get data size 
                //
                nScanDataBuff = Bt.ScanLib.Control.btScanGetStringSize();
                if (0 >= nScanDataBuff)
                {
                    logs = "btScanGetStringSize error ret[" + nScanDataBuff + "]";
                    logger.Log(logs);
                }
                else
                {
                    byScanBuf = new byte[nScanDataBuff];
                    //
                    // Get data
                    //

                    ret = Bt.ScanLib.Control.btScanGetString(byScanBuf, ref sSymbol);
                    if (BT_SCAN_OK != ret)
                    {
                        logs = "btScanGetString error ret[" + ret + "]";
                        logger.Log(logs);
                    }
                    else
                    {
                        //
                        // Convert ASCII string to character string
                        //
                        ScanStr = System.Text.Encoding.GetEncoding(932).GetString(byScanBuf, 0, nScanDataBuff);

                        //
                        // Output of acquisition result
                        //
                        logs = "Code length    :" + nScanDataBuff + "\r\n" +
                            "Symbol     :" + (sSymbol) + "\r\n" +
                            "Code data :" + ScanStr + "\r\n";

                    }
                }

                // --------------------------------------------------------------
                //  After the process is completed, stop scanning
                // 
                //
                ret = Bt.ScanLib.Control.btScanDisable();
                if (BT_SCAN_OK != ret)
                {
                    logs = "btScanDisable error ret[" + ret + "]";
                }


            }
            catch (System.Exception e)
            {
                logger.Log(e.ToString());
                Disable();
            }
            #endregion
        }
    }
}

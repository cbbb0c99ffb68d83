/*
 * Wraps native calls in static helpers for four jobs: the USB function setting, a session on a
 * fixed port, file transfers over that session, and a serial-port round trip. The USB helper reads
 * the current function setting, closes the connection, reopens it to inspect a virtual COM
 * setting, and then reopens it with the values it read first. The session and transfer helpers
 * pass COMM_PORT on every native call and turn native codes into int or bool results. Failures go
 * to the shared log file, not to the user, except in downloadFile's success box and the USB and
 * serial helpers, which use message boxes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using Bt.CommLib;

namespace SCAN.lib
{
    class BtCommLib
    {
        /// <summary>
        /// These are native result codes: zero means success, and the session helpers also return
        /// COMM_ERROR when the native call throws.
        /// </summary>
        private const int COMM_OK = 0;
        private const int COMM_ERROR = -1;
        private const int COMM_FLAG_ENABLE = 1;
        private const int COMM_FLAG_DISABLE = 0;
        private const uint USB_FUNCTION_VIRTUAL_COM = 3;
        private const uint PUBLIC_SPACE_VIRTUAL_COM = 3;
        /// <summary>
        /// The port is passed to every KProtocol call here; listen and the transfers also use
        /// COMM_TIMEOUT, while connect and disconnect take their timeout from the caller.
        /// </summary>
        private const uint COMM_PORT = 8;
        private const uint COMM_TIMEOUT = 10;

        /// <summary>
        /// This is the single LogWriter instance, so every failure logged here lands in the same
        /// log.txt as the scanner's.
        /// </summary>
        private static LogWriter logger = LogWriter.getInstance();
        /// <summary>
        /// Runs a fixed sequence: read the main setting, close, reopen with the virtual COM values,
        /// read that setting, close, then reopen with the main values read first. Only a failure in
        /// the first read returns at once, leaving the connection untouched. Later failures show a
        /// message box but do not stop the sequence, so the final reopen still runs. Any exception
        /// is caught and dropped.
        /// </summary>
        public static void openUsb()
        {
            int iRet = 0;
            string sMsg = "";
            string sCommMethod = "";

            int nMainEnableFlag = 0;
            uint nMainFunctionID = 0;
            uint nMainPublicSpaceSize = 0;

            uint nHstMainFunctionID = 0;
            uint nHstMainPublicSpaceSize = 0;

            int nSubEnableFlag = 0;
            uint nSubFunctionID = 0;
            uint nSubPublicSpaceSize = 0;

            try
            {   
                //
                // Get information about the main function
                //
                iRet = Usb.btUSBGetSetting(ref nMainEnableFlag, ref nMainFunctionID, ref nMainPublicSpaceSize);
                if (COMM_OK != iRet)
                {
                    sMsg = "btUSBGetSetting error ret[" + iRet + "]";
                    System.Windows.Forms.MessageBox.Show(sMsg, "Error");
                    return;
                }
                if (COMM_FLAG_ENABLE == nMainEnableFlag) sCommMethod = "Enable";
                else if (COMM_FLAG_DISABLE == nMainEnableFlag) sCommMethod = "Disable";

                sMsg = "Enable/Disable:" + sCommMethod + "\r\n"
                        + "Function:" + nMainFunctionID + "\r\n"
                        + "Public storage:" + nMainPublicSpaceSize + "\r\n";

                // --------------------------------------------------------------
                // Close once before switching the function
                iRet = Usb.btUSBClose();
                if (COMM_OK != iRet)
                {
                    sMsg = "btUSBClose error ret[" + iRet + "]";
                    System.Windows.Forms.MessageBox.Show(sMsg, "Error");
                }
                else
                {
                    //
                    // Open temporarily with communication function "VirtualCOM"
                    //
                    nHstMainFunctionID = USB_FUNCTION_VIRTUAL_COM;
                    // Both values come from constants equal to 3, so the temporary open uses
                    // function 3 with public space 3.
                    nHstMainPublicSpaceSize = PUBLIC_SPACE_VIRTUAL_COM;

                    iRet = Usb.btUSBOpen(nHstMainFunctionID, nHstMainPublicSpaceSize);
                    if (COMM_OK != iRet)
                    {
                        sMsg = "btUSBOpen error ret[" + iRet + "]";
                        System.Windows.Forms.MessageBox.Show(sMsg, "Error");
                    }
                    else
                    {
                        //
                        // Get subfunction switch information
                        //
                        iRet = Usb.btUSBGetSetting(ref nSubEnableFlag, ref nSubFunctionID, ref nSubPublicSpaceSize);
                        if (COMM_OK != iRet)
                        {
                            sMsg = "btUSBGetSetting error ret[" + iRet + "]";
                            System.Windows.Forms.MessageBox.Show(sMsg, "Error");
                        }
                        else
                        {
                            if (COMM_FLAG_ENABLE == nSubEnableFlag) sCommMethod = "Enable";
                            else if (COMM_FLAG_DISABLE == nSubEnableFlag) sCommMethod = "Disable";

                            sMsg = "Enable/Disable:" + sCommMethod + "\r\n"
                                    + "Function:" + nSubFunctionID + "\r\n"
                                    + "Public storage:" + nSubPublicSpaceSize + "\r\n";
                        }
                    }
                }

                // --------------------------------------------------------------
                // Close once before switching back to the main function
                iRet = Usb.btUSBClose();
                if (COMM_OK != iRet)
                {
                    sMsg = "btUSBClose error ret[" + iRet + "]";
                    System.Windows.Forms.MessageBox.Show(sMsg, "Error");
                }

                //
                // Open with main function
                // Since there are limits on the mount of work area, you can not act temporarily at the same time as the main function, so finally open it with the main function
                //
                nHstMainFunctionID = nMainFunctionID;
                // The values saved from the first btUSBGetSetting are reused here, so the final
                // open restores the main function even when the virtual COM steps failed or were
                // skipped.
                nHstMainPublicSpaceSize = nMainPublicSpaceSize;

                iRet = Usb.btUSBOpen(nHstMainFunctionID, nHstMainPublicSpaceSize);
                if (COMM_OK != iRet)
                {
                    sMsg = "btUSBOpen error ret[" + iRet + "]";
                    System.Windows.Forms.MessageBox.Show(sMsg, "Error");
                }

            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// Returns the connection flag the driver reports: 1 when communication is possible and 0
        /// when it is not. A failing status call also returns 0, the same value as no connection,
        /// and an exception leaves the flag at its initial 0.
        /// </summary>
        public static int checkUsbStatus()
        {
            int iRet = 0;
            string sMsg = "";
            string sCommMethod = "";

            int iConnectStatus = 0;

            try
            {
                // USB connection status acquisition
                iRet = Usb.btUSBGetConnectStatus(ref iConnectStatus);
                if (COMM_OK != iRet)
                {
                    sMsg = "btUSBGetConnectStatus error ret[" + iRet + "]";
                    return 0;
                }
                if (COMM_FLAG_ENABLE == iConnectStatus)
                    sCommMethod = "Communication is possible.";
                else if (COMM_FLAG_DISABLE == iConnectStatus)
                    sCommMethod = "Communication is not possible.";
                sMsg = sCommMethod + "\r\n";
            }
            catch (System.Exception)
            {
            }
            return iConnectStatus;
        }

        /**
       * Start listening for a connection
       * 
       * @param logFile - path of the communication log file
       * 
       * @return result code
       */
        public static int listen(String logFile) 
        {
            int iRet = 0;

            try
            {
                // The log path is passed as a StringBuilder for the native call; exceptions return
                // COMM_ERROR.
                iRet = KProtocol.btCommListen(COMM_TIMEOUT, COMM_PORT, new StringBuilder(logFile));
            }
            catch (System.Exception e)
            {
                logger.Log(e.ToString());
                iRet = COMM_ERROR;
            }

            return iRet;
        }


        /// <summary>
        /// The caller's timeout goes to the native call unchanged; a non-zero code is logged before
        /// it is returned as is.
        /// </summary>
        public static int connect(UInt32 timeout) 
        {
            int iRet = 0;

            try
            {
                // Returns the native code; an exception returns COMM_ERROR.
                iRet = KProtocol.btCommConnect(timeout, COMM_PORT);
                if (COMM_OK != iRet)
                {
                    logger.Log("btCommConnect error ret[" + iRet + "]");
                    return iRet;
                }

            }
            catch (System.Exception e)
            {
                logger.Log(e.ToString());
                iRet = COMM_ERROR;
            }

            return iRet;
        }

        /// <summary>
        /// Works like connect: same port, the caller's timeout, a non-zero native code logged and
        /// returned, and an exception logged and mapped to COMM_ERROR (-1).
        /// </summary>
        public static int disconnect(UInt32 timeout)
        {
            int iRet = 0;

            try
            {
                iRet = KProtocol.btCommDisconnect(timeout, COMM_PORT);
                if (COMM_OK != iRet)
                {
                    logger.Log("btCommDisconnect error ret["+iRet+"]");
                    return iRet;
                }

            }
            catch (System.Exception e)
            {
                logger.Log(e.ToString());
                iRet = COMM_ERROR;
            }

            return iRet;
        }

        /// <summary>
        /// Copies the remote file to the local path; btCommGetFile takes the remote path first and
        /// the local one second, the reverse of this method's parameters. It returns true only on a
        /// zero native code, after showing a message box. A non-zero code or an exception is logged
        /// and gives false.
        /// </summary>
        public static bool downloadFile(string local, string remote)
        {
            bool success = false;
            StringBuilder sPath = new StringBuilder(local);
            StringBuilder dPath = new StringBuilder(remote);

            try
            {
                logger.Log(String.Format("download file: local=>{0},remote=>{1}", local, remote));
                int iRet = KProtocol.btCommGetFile(
                    dPath,
                    sPath,
                    COMM_TIMEOUT,
                    COMM_PORT);
                if (COMM_OK != iRet)
                {
                    logger.Log("btCommGetFile error ret[" + iRet + "]");
                    return false;
                }
                System.Windows.Forms.MessageBox.Show("file downloaded");
                success = true;

            }
            catch (System.Exception e)
            {
                logger.Log(e.ToString());
            }
            return success;
        }

        /// <summary>
        /// Sends the local file to the remote path, with the local path first this time, and passes
        /// overWrite and createFolder straight through. It returns true only on a zero native code;
        /// otherwise the code or exception is logged and the result stays false. Unlike
        /// downloadFile, it shows no message box on success.
        /// </summary>
        public static bool uploadFile(string local, string remote, bool overWrite, bool createFolder)
        {
            bool success = false;
            StringBuilder sPath = new StringBuilder(local);
            StringBuilder dPath = new StringBuilder(remote);

            try
            {
                logger.Log(String.Format("upload file: local=>{0},remote=>{1},overWrite=>{2},createFolder=>{3}"
                            , local, remote, overWrite, createFolder));
                int iRet = KProtocol.btCommPutFile(
                    sPath,
                    dPath,
                    overWrite,
                    createFolder,
                    COMM_TIMEOUT,
                    COMM_PORT);

                if (COMM_OK != iRet)
                {
                    logger.Log("btCommPutFile error ret[" + iRet + "]");
                    return success;
                }
                logger.Log("file uploaded");

                success = true;
            }
            catch (System.Exception e)
            {
                logger.Log(e.ToString());
            }
            return success;
        }

        /// <summary>
        /// Opens COM1 and writes a fixed greeting, then blocks on a message box so the other end
        /// can reply before anything is read. Whatever bytes are buffered when the box is dismissed
        /// are read in one call and shown. Any exception closes the port and shows its message.
        /// </summary>
        public static void COMSend()
        {
            string sMsg = "";
            SerialPort sp = new SerialPort();

            try
            {

                sp.PortName = "COM1";
                sp.BaudRate = 9600; // Transfer speed
                sp.Parity = Parity.None; // Parity (None / Odd / Even / Mark / Space)
                sp.DataBits = 8; // Data length
                sp.StopBits = StopBits.One; // Stop bit ( None / One / Two / OnePointFive)

                //
                // Serial port connection
                //
                sp.Open();

                String sendStr = "Hello!!";
                // Code page 932 encodes the sent text and also decodes the reply, so both ends
                // need the same encoding for readable text.
                Byte[] sendBytes = System.Text.Encoding.GetEncoding(932).GetBytes(sendStr);
                sp.Write(sendBytes, 0, sendBytes.GetLength(0));

                sMsg = "Data to transmit:" + sendStr + "\r\n"
                        + "Input data with serial port communication terminal and then press OK.";
                System.Windows.Forms.MessageBox.Show(sMsg, "Virtual COM communication");


                //
                // Serial port Received data acquisition
                //
                Byte[] rcvBytes = new Byte[sp.BytesToRead];
                // The buffer was sized from BytesToRead at the moment the box closed, so bytes
                // that arrive later stay unread; if nothing has arrived, an empty string is shown.
                sp.Read(rcvBytes, 0, rcvBytes.GetLength(0));
                sMsg = "Received data:" + System.Text.Encoding.GetEncoding(932).GetString(rcvBytes, 0, rcvBytes.Length);
                System.Windows.Forms.MessageBox.Show(sMsg, "Virtual COM communication");


                //
                // Serial port disconnect
                //
                sp.Close();

            }
            catch (System.Exception e)
            {
                // Close is called here too, so a failure after Open still releases the port before
                // the error is shown.
                sp.Close();
                System.Windows.Forms.MessageBox.Show(e.Message, "Error");
            }

        }
    }
}

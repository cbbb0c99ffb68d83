using System;
using System.Collections.Generic;
using System.IO;
using Bt.CommLib;
using SCAN.lib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// This puts the class in the "log.txt" collection, and xUnit runs no two classes of one
    /// collection at the same time; the failing-handler test reads that log.
    /// </summary>
    [Collection("log.txt")]
    public class DeviceTests
    {
        [Fact]
        public void BarcodeAndOcrReads_ReachOnScan()
        {
            List<string> reads = new List<string>();
            ScanEventHandler onScan = read => reads.Add(read);
            BtScanLib scanner = BtScanLib.getInstance();
            // getInstance gives one shared scanner, so the handler is removed in finally; left
            // attached, it would also receive the reads of later tests.
            scanner.OnScan += onScan;
            try
            {
                scanner.Enable();
                // Trigger posts the scan message by calling WndProc directly, so both reads have
                // reached OnScan before the try block ends.
                Bt.ScanLib.Control.Trigger("4901234567894", 1);
                Bt.ScanLib.Control.Trigger("LOT-42", 99, "LOT-42");
            }
            finally
            {
                scanner.OnScan -= onScan;
            }

            Assert.Equal(new[] { "4901234567894", "LOT-42" }, reads);
        }

        [Fact]
        public void AReadWhoseHandlerFails_IsLogged_AndTheScannerIsRestarted()
        {
            // This handler throws on every read; the test then looks for its message in log.txt
            // under Program.AppFolder.
            ScanEventHandler onScan = read => { throw new InvalidOperationException("handler failed on " + read); };
            BtScanLib scanner = BtScanLib.getInstance();
            scanner.OnScan += onScan;
            try
            {
                Bt.ScanLib.Control.Trigger("4901234567894", 1);
            }
            finally
            {
                scanner.OnScan -= onScan;
            }

            Assert.Contains("handler failed on 4901234567894", File.ReadAllText(Path.Combine(PELLAVEL.Program.AppFolder, "log.txt")));
            Assert.Equal(0, Bt.ScanLib.Control.btScanGetResultCount());
        }

        [Fact]
        public void UploadThenDownload_RoundTripsAFile_AndAnOverwriteIsRefused()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("BT_HOST_DIR", Path.Combine(folder, "host"));
            try
            {
                string local = Path.Combine(folder, "data.csv");
                File.WriteAllText(local, "a,b\n");

                // The first call fails because the host has no "in" folder yet. The second
                // succeeds once the fourth argument lets that folder be made. The third fails
                // because the file now exists and the third argument forbids overwriting it.
                Assert.False(BtCommLib.uploadFile(local, "\\in\\data.csv", false, false));
                Assert.True(BtCommLib.uploadFile(local, "\\in\\data.csv", false, true));
                // The local file changes before the refused overwrite, so the download still
                // giving "a,b\n" shows the host copy was not replaced.
                File.WriteAllText(local, "changed\n");
                Assert.False(BtCommLib.uploadFile(local, "\\in\\data.csv", false, true));

                string back = Path.Combine(folder, "back.csv");
                bool downloaded = false;
                // downloadFile shows a message box, so it runs under ConfirmingMessageBoxes, which
                // closes each box and returns its text.
                string[] boxes = Helpers.ConfirmingMessageBoxes(() => downloaded = BtCommLib.downloadFile(back, "\\in\\data.csv"));
                Assert.True(downloaded);
                Assert.Equal(new[] { "file downloaded" }, boxes);
                Assert.Equal("a,b\n", File.ReadAllText(back));
            }
            finally
            {
                Environment.SetEnvironmentVariable("BT_HOST_DIR", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void OpenUsb_LeavesTheUsbFunctionAsItFoundIt()
        {
            int enable = 0, enableAfter = 0;
            uint function = 0, space = 0, functionAfter = 0, spaceAfter = 0;
            Usb.btUSBGetSetting(ref enable, ref function, ref space);

            BtCommLib.openUsb();

            Usb.btUSBGetSetting(ref enableAfter, ref functionAfter, ref spaceAfter);
            Assert.Equal(new[] { enable, (int)function, (int)space }, new[] { enableAfter, (int)functionAfter, (int)spaceAfter });
            Assert.Equal(1, BtCommLib.checkUsbStatus());
        }

        [Fact]
        public void BuzzerOn_ReachesTheDeviceWithItsPeriodAndCount()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                BtSysLib.buzzerOn(150, 3);
            }
            finally
            {
                Console.SetOut(console);
            }

            // buzzerOn(150, 3) reaches the device with on and off times both 150 and a count of 3;
            // tone 2 and volume 3 are set by the wrapper, not by the caller.
            Assert.Contains("on=1 onTime=150 offTime=150 count=3 tone=2 volume=3", output.ToString());
        }
    }
}

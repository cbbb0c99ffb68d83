// Stand-in for the handheld terminal's Bt library (a device): Bt.CommLib.Usb keeps the USB
// function in memory; Bt.CommLib.KProtocol's host PC is a folder, named by the environment
// variable BT_HOST_DIR, else "host" beside the program.
using System;
using System.IO;
using System.Text;

namespace Bt.CommLib
{
    public static class Usb
    {
        const int ERR_NOT_OPEN = -1;
        static int enableFlag = 1;
        static uint functionId = 1;
        static uint publicSpaceSize = 0;

        public static int btUSBGetSetting(ref int enable, ref uint function, ref uint publicSpace)
        {
            enable = enableFlag;
            function = functionId;
            publicSpace = publicSpaceSize;
            return 0;
        }

        public static int btUSBOpen(uint function, uint publicSpace)
        {
            functionId = function;
            publicSpaceSize = publicSpace;
            enableFlag = 1;
            return 0;
        }

        public static int btUSBClose()
        {
            if (enableFlag == 0) return ERR_NOT_OPEN;
            enableFlag = 0;
            return 0;
        }

        public static int btUSBGetConnectStatus(ref int status)
        {
            status = enableFlag;
            return 0;
        }
    }

    public static class KProtocol
    {
        const int ERR_NOT_FOUND = -2;
        const int ERR_EXISTS = -3;
        const int ERR_NO_FOLDER = -4;

        static string HostPath(StringBuilder remote)
        {
            string root = Environment.GetEnvironmentVariable("BT_HOST_DIR")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host");
            string relative = remote.ToString().Replace('\\', '/').TrimStart('/');
            return Path.Combine(root, relative);
        }

        public static int btCommListen(uint timeout, uint port, StringBuilder logFile)
        {
            return 0;
        }

        public static int btCommConnect(uint timeout, uint port)
        {
            return 0;
        }

        public static int btCommDisconnect(uint timeout, uint port)
        {
            return 0;
        }

        public static int btCommPutFile(StringBuilder local, StringBuilder remote, bool overWrite, bool createFolder, uint timeout, uint port)
        {
            string target = HostPath(remote);
            if (!File.Exists(local.ToString())) return ERR_NOT_FOUND;
            if (File.Exists(target) && !overWrite) return ERR_EXISTS;
            string folder = Path.GetDirectoryName(target);
            if (!Directory.Exists(folder))
            {
                if (!createFolder) return ERR_NO_FOLDER;
                Directory.CreateDirectory(folder);
            }
            File.Copy(local.ToString(), target, true);
            return 0;
        }

        public static int btCommGetFile(StringBuilder remote, StringBuilder local, uint timeout, uint port)
        {
            string source = HostPath(remote);
            if (!File.Exists(source)) return ERR_NOT_FOUND;
            File.Copy(source, local.ToString(), true);
            return 0;
        }
    }
}

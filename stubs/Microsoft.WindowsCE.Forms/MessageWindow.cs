// Stand-in for the Compact Framework's Microsoft.WindowsCE.Forms (MessageWindow, Message):
// only the members that src/SCAN/lib/BtScanLib.cs uses. A window is a plain object; the Bt
// stand-in delivers its messages by calling WndProc directly.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public int Msg;
        public IntPtr WParam;
    }

    public class MessageWindow
    {
        internal static readonly List<MessageWindow> Windows = new List<MessageWindow>();

        public MessageWindow()
        {
            lock (Windows) Windows.Add(this);
        }

        protected virtual void WndProc(ref Message m)
        {
        }

        internal static void Post(int msg, IntPtr wParam)
        {
            MessageWindow[] windows;
            lock (Windows) windows = Windows.ToArray();
            foreach (MessageWindow w in windows)
            {
                Message m = new Message { Msg = msg, WParam = wParam };
                w.WndProc(ref m);
            }
        }
    }
}

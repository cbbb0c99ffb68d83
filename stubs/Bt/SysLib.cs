// Stand-in for the handheld terminal's Bt library (a device): the buzzer and vibrator of
// Bt.SysLib.Device report on the console what they were asked to do.
using System;
using Bt.LibDef;

namespace Bt.SysLib
{
    public static class Device
    {
        public static int btBuzzer(int on, BT_BUZZER_PARAM param)
        {
            Console.WriteLine("buzzer: on={0} onTime={1} offTime={2} count={3} tone={4} volume={5}",
                on, param.dwOn, param.dwOff, param.dwCount, param.bTone, param.bVolume);
            return 0;
        }

        public static int btVibrator(int on, BT_VIBRATOR_PARAM param)
        {
            Console.WriteLine("vibrator: on={0} onTime={1} offTime={2} count={3}",
                on, param.dwOn, param.dwOff, param.dwCount);
            return 0;
        }
    }
}

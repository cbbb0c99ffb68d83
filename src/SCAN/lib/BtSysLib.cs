/*
 * Static helpers that drive the device's buzzer and vibrator through the Bt library. Each fills a
 * parameter struct with equal on and off durations and a repeat count, then passes it to the
 * matching Bt.SysLib.Device call.
 */
#region " Import "
using System;
#endregion

namespace SCAN.lib
{
    #region " BtSysLib "
    /// <summary>
    /// BtSysLib
    /// </summary>
    class BtSysLib
    {

        #region " buzzerOn "
        /// <summary>
        /// buzzerOn
        /// </summary>
        /// <param name="period"></param>
        /// <param name="count"></param>
        static public void buzzerOn(UInt32 period, UInt32 count)
        {
            Bt.LibDef.BT_BUZZER_PARAM param_Buzzer = new Bt.LibDef.BT_BUZZER_PARAM();

            param_Buzzer.dwOn = period;
            // The off time is set equal to the on time, so period 100 with count 3 gives three
            // equal on/off cycles.
            param_Buzzer.dwOff = period;
            param_Buzzer.dwCount = count;
            // Tone and volume are fixed here; callers can set only timing and repetition.
            param_Buzzer.bTone = 2;
            param_Buzzer.bVolume = 3;

            Bt.SysLib.Device.btBuzzer(1, param_Buzzer);
        }
        #endregion " buzzerOn "

        #region " vibrateOn "
        /// <summary>
        /// vibrateOn
        /// </summary>
        /// <param name="period"></param>
        /// <param name="count"></param>
        static public void vibrateOn(UInt32 period, UInt32 count)
        {
            Bt.LibDef.BT_VIBRATOR_PARAM param_Vib = new Bt.LibDef.BT_VIBRATOR_PARAM();

            param_Vib.dwOn = period;
            // The same symmetric on/off pattern as buzzerOn, without tone or volume settings.
            param_Vib.dwOff = period;
            param_Vib.dwCount = count;

            Bt.SysLib.Device.btVibrator(1, param_Vib);
        }
        #endregion " vibrateOn "

    }

    #endregion " BtSysLib "
}

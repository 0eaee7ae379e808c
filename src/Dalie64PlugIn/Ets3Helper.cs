/*
 * Wraps a few ETS3 object-model queries as static helpers. The static constructor caches the
 * default language id and whether group addresses are shown in two-level form, read once per
 * process for the public getters, and registers a named window message. Other helpers map a
 * communication-object length code to a bit size and find the device parameter that controls an
 * object's visibility.
 */
using System;
using System.Runtime.InteropServices;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;


namespace BRATAZO.Dalie64PlugIn
{
    public class Ets3Helper
    {
         [DllImport( "User32.dll", SetLastError = true, CharSet = CharSet.Ansi )]
        private static extern int SendMessageA( IntPtr hwnd, int message, int wparam, int lparam );

         [DllImport( "User32.dll", SetLastError = true, CharSet = CharSet.Ansi )]
         private static extern uint RegisterWindowMessageA( string messageName );

        private static uint s_ets3LCID = 0;
        private static bool s_twoLevelGroups = false;
        private static uint s_windowMessageHotParameter;

        [UnmanagedFunctionPointer( CallingConvention.StdCall )]
        private delegate int GetLifeDeviceConnection( IDevice device, bool localConnection, bool connectionless, uint accessKey, ref Guid riid, out IntPtr deviceManagement );

        /// <summary>
        /// Runs before first use of any member, so later changes to these settings in ETS3 are not
        /// picked up.
        /// </summary>
        static Ets3Helper()
        {
            ReadLCIDfromEts3();
            ReadTwoLevelGroupAddresses();
            s_windowMessageHotParameter = RegisterWindowMessageA( "ETS3:GETAPPPROC" );
        }

        /// <summary>
        /// Codes 0 to 7 give 1 to 8 bits; codes 8 to 14 give larger sizes (9 gives 24, 14 gives
        /// 112); any other code, including negatives, returns -1.
        /// </summary>
        public static short ConvertCommunicationLengthToSizeInBits( short communicationObjectLength )
        {
            switch (communicationObjectLength)
            {
                case 0: return 1;
                case 1: return 2;
                case 2: return 3;
                case 3: return 4;
                case 4: return 5;
                case 5: return 6;
                case 6: return 7;
                case 7: return 8;
                case 8: return 16;
                case 9: return 24;
                case 10: return 32;
                case 11: return 48;
                case 12: return 64;
                case 13: return 80;
                case 14: return 112;
                default: return -1;
            }
        }

        public static uint CurrentRunningEts3Language
        { get { return s_ets3LCID; } }

        /// <summary>
        /// Requires the object's parent to be an IDevice; returns the first device parameter whose
        /// Parameter is the same object as the communication object's parent parameter, or null.
        /// </summary>
        public static IDeviceParameter GetVisibilityParameterFor( IDeviceCommunicationObject deviceCommObject )
        {
            IUIParameter visParam = deviceCommObject.CommunicationObject.ParentParameter as IUIParameter;

            foreach (IDeviceParameter deviceParameter in (deviceCommObject.Parent as IDevice).DeviceParameters)
            {
                if (deviceParameter.Parameter == visParam)
                {
                    return deviceParameter;
                }
            }
            return null;
        }

        public static bool UsesTwoLevelGroupaddresses
        {
            get { return s_twoLevelGroups; }
        }
        
        private static void ReadLCIDfromEts3()
        {
            ILocalise localise = new LocaliseClass();
            uint ets3LCID = 0x409;
            localise.GetDefaultLCID( out ets3LCID );
            s_ets3LCID = ets3LCID;
        }

        /// <summary>
        /// Formats group address 1 and splits the text at '/': exactly two parts sets the flag,
        /// three or any other count leaves it false.
        /// </summary>
        private static void ReadTwoLevelGroupAddresses()
        {
            FormatterParserClass fmtPrsClass = new FormatterParserClass();
            string gaString = fmtPrsClass.Format( 1, "eteC.GroupAddress", 0 );
            s_twoLevelGroups = (gaString.Split( '/' ).Length == 2);
        }
    }
}

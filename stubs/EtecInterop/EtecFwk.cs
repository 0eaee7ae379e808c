// Stand-in for the host tool's (ETS3) COM interop namespace EIBA.Interop.EtecFwk. The host tool
// is not on this machine: LocaliseClass gives the current UI culture as the host tool's language,
// and FormatterParserClass formats group addresses in the style that the environment variable
// ETS3_GROUPADDRESS_LEVELS sets ("2" for main/sub, else main/middle/sub).
using System;
using System.Globalization;

namespace EIBA.Interop.EtecFwk
{
    public interface ILocalise
    {
        void GetDefaultLCID(out uint lcid);
    }

    public class LocaliseClass : ILocalise
    {
        public void GetDefaultLCID(out uint lcid)
        {
            lcid = (uint)CultureInfo.CurrentUICulture.LCID;
        }
    }

    public class FormatterParserClass
    {
        public string Format(int value, string formatName, int flags)
        {
            if (formatName != "eteC.GroupAddress")
            {
                throw new ArgumentException("Unknown format: " + formatName, "formatName");
            }
            int main = (value >> 11) & 0x1F;
            if (Environment.GetEnvironmentVariable("ETS3_GROUPADDRESS_LEVELS") == "2")
            {
                return string.Format("{0}/{1}", main, value & 0x7FF);
            }
            return string.Format("{0}/{1}/{2}", main, (value >> 8) & 0x07, value & 0xFF);
        }
    }
}

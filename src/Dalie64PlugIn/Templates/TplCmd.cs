/*
 * Models one timed template command and converts it between forms: four device bytes via
 * getValueBytes and setValue, XML attributes via ToXml and InitWithXml, and CSV columns via
 * InitWithCsv. The function set through CmdFunc decides which value type is valid and which fade
 * table applies, so it must be set before a value, fade time or parsed input is applied. The set
 * methods return the same instance so decoding calls can be chained. A time of day and a seven-bit
 * weekday mask complete the schedule.
 */
using System;
using System.Linq;
using System.Xml;
using System.Globalization;


namespace BRATAZO.Dalie64PlugIn.Templates
{
    /// <summary>
    /// One timed template command: function, value, fade time, weekdays and time of day. Functions
    /// below ColourTemp are dim-level commands that use the value fade table; the others use the
    /// colour fade table.
    /// </summary>
    public class TplCmd
    {
        private int Index;
        private TplFunc Func;
        /// <summary>
        /// Active value; its ValType has to agree with Func, and CmdValue rejects values of any
        /// other type.
        /// </summary>
        private TplValue Value;
        /// <summary>
        /// Holds a fade time from either the value or the colour table; which one is meaningful
        /// depends on Func.
        /// </summary>
        private TplFadeIn FadeIn;
        /// <summary>
        /// setWeekdays and InitWithXml keep only the low seven bits of this mask.
        /// </summary>
        private Weekdays DaysOfWeek;
        private byte Hour;
        private byte Minute;

        /// <summary>
        /// Func starts at None so the CmdFunc setter sees a change and sets the matching value
        /// type; passing None leaves the value type at its default. Fade starts at VFadeIn0 and the
        /// time at 00:00 with no weekdays.
        /// </summary>
        public TplCmd(int TheIndex, TplFunc TheFunc)
        {
            Index = TheIndex;
            Func = TplFunc.None;
            CmdFunc = TheFunc;

            FadeIn.VFadeTime = ValueFadeIn.VFadeIn0;
            Hour = 0;
            Minute = 0;
            DaysOfWeek = 0;
        }

        public int TplIndex { get { return Index; } }

        public TplFunc CmdFunc
        {
            get { return Func; }
            set
            {
                // None is ignored and setting the same function again does nothing, so an existing
                // value is kept; switching function changes ValType but leaves the stored numbers
                // in place.
                if (Func != value && value != TplFunc.None)
                {
                    Func = value;

                    switch (value)
                    {
                        case TplFunc.SetValue:
                        case TplFunc.SetMinValue:
                        case TplFunc.SetMaxValue:
                            Value.ValType = ValueType.ScaleValue;
                            break;

                        case TplFunc.ColourTemp:
                            Value.ValType = ValueType.TemperaturValue;
                            break;

                        case TplFunc.ColourXY:
                            Value.ValType = ValueType.XY_Value;
                            break;

                        case TplFunc.ColourRGBW:
                            Value.ValType = ValueType.RGBW_Value;
                            break;

                        // Functions not listed have no value type.
                        default:
                            Value.ValType = ValueType.None;
                            break;
                    }
                }
            }
        }

        public TplValue CmdValue
        {
            get { return Value; }
            set
            {
                // A value of a different type is dropped silently, so CmdFunc has to be set first.
                if (Value.ValType == value.ValType) { Value = value; }
            }
        }

        public TplFadeIn CmdFadeTime { get { return FadeIn; } }

        public Weekdays CmdWeekdays { get { return DaysOfWeek; } }
        public byte CmdHour { get { return Hour; } }
        public byte CmdMinute { get { return Minute; } }

        public byte[] getValueBytes()
        { return getValueBytes(Value); }
        /// <summary>
        /// Always returns four bytes, multi-byte fields little-endian. A scale percent maps to 0 to
        /// 255 (50 gives 127.5, rounded to even 128); a temperature T becomes 1000000 / T (4000
        /// gives 250, bytes FA 00) and 0 stays 0; XY fractions scale to 0 to 65535 (0.5 gives
        /// 32768, bytes 00 80); RGBW percents map to 0 to 254 (100 gives 254).
        /// </summary>
        public static byte[] getValueBytes(TplValue TheValue)
        {
            byte[] values = new byte[] { 0, 0, 0, 0 };
            ushort value;

            switch (TheValue.ValType)
            {
                case ValueType.ScaleValue:
                    values[0] = (byte)Math.Round((TheValue.ScaleVal * 255.0) / 100.0);
                    values[1] = values[2] = values[3] = 0x00;
                    break;

                case ValueType.TemperaturValue:
                    value = (TheValue.Temperatur == 0) ? (ushort)0 : (ushort)Math.Round(1000000.0f / TheValue.Temperatur);
                    values[0] = (byte)(value & 0xFF);
                    values[1] = (byte)((value >> 8) & 0xFF);
                    values[2] = values[3] = 0x00;
                    break;

                case ValueType.XY_Value:
                    ushort X = (ushort)Math.Round(TheValue.XYVal.X * 0xFFFF);
                    ushort Y = (ushort)Math.Round(TheValue.XYVal.Y * 0xFFFF);
                    values[0] = (byte)(X & 0xFF);
                    values[1] = (byte)((X >> 8) & 0xFF);
                    values[2] = (byte)(Y & 0xFF);
                    values[3] = (byte)((Y >> 8) & 0xFF);
                    break;

                case ValueType.RGBW_Value:
                    values[0] = (byte)Math.Round(TheValue.RGBWVal.R * 254.0 / 100.0);
                    values[1] = (byte)Math.Round(TheValue.RGBWVal.G * 254.0 / 100.0);
                    values[2] = (byte)Math.Round(TheValue.RGBWVal.B * 254.0 / 100.0);
                    values[3] = (byte)Math.Round(TheValue.RGBWVal.W * 254.0 / 100.0);
                    break;

                default:
                    values[0] = values[1] = values[2] = values[3] = 0x00;
                    break;
            }
            return values;
        }

        /// <summary>
        /// Low seven bits as binary text, most significant first and padded to seven digits, e.g.
        /// mask 5 gives "0000101"; both InitWithXml and InitWithCsv parse this form back.
        /// </summary>
        public string getWeekdaysString()
        {
            byte value = (byte)((byte)DaysOfWeek & 0x7F);
            return Convert.ToString(value, 2).PadLeft(7, '0');
        }

        /// <summary>
        /// Inverse of getValueBytes, chosen by Func rather than the current ValType: dim-level
        /// functions read one byte (128 gives 50 percent), ColourTemp two little-endian bytes (FA
        /// 00 gives 250, then 4000), ColourXY and ColourRGBW four (254 gives 100). Fewer bytes than
        /// the function needs throw IndexOutOfRangeException; a function matching no branch leaves
        /// the value unchanged.
        /// </summary>
        public TplCmd setValue(params byte[] TheValues)
        {
            if ((byte)Func < (byte)TplFunc.ColourTemp)
            {
                Value.ScaleVal = (byte)Math.Round(TheValues[0] * 100.0f / 255.0f);
                Value.ValType = ValueType.ScaleValue;
            }
            else if (Func == TplFunc.ColourTemp) // Color Temp
            {
                ushort val = (ushort)((TheValues[1] << 8) | TheValues[0]);
                if (val != 0)
                {
                    Value.Temperatur = (ushort)Math.Round(1000000.0f / val);
                }
                else
                {
                    Value.Temperatur = 0;
                }
                Value.ValType = ValueType.TemperaturValue;
            }
            else if (Func == TplFunc.ColourXY) // XY-Farbraum
            {
                ushort valX = (ushort)((TheValues[1] << 8) | TheValues[0]);
                ushort valY = (ushort)((TheValues[3] << 8) | TheValues[2]);
                Value.XYVal.X = (float)valX / 0xFFFF;
                Value.XYVal.Y = (float)valY / 0xFFFF;
                Value.ValType = ValueType.XY_Value;
            }
            else if (Func == TplFunc.ColourRGBW) // RGBW Farben
            {
                Value.RGBWVal.R = (byte)Math.Round(TheValues[0] * 100.0f / 254.0f);
                Value.RGBWVal.G = (byte)Math.Round(TheValues[1] * 100.0f / 254.0f);
                Value.RGBWVal.B = (byte)Math.Round(TheValues[2] * 100.0f / 254.0f);
                Value.RGBWVal.W = (byte)Math.Round(TheValues[3] * 100.0f / 254.0f);
                Value.ValType = ValueType.RGBW_Value;
            }
            return this;
        }

        /// <summary>
        /// Stores the byte in the value fade table for dim-level functions and in the colour table
        /// otherwise.
        /// </summary>
        public TplCmd setFadeTime(byte TheValue)
        {
            if ((byte)Func < (byte)TplFunc.ColourTemp)
            {
                try { FadeIn.VFadeTime = (ValueFadeIn)TheValue; }
                catch { FadeIn.VFadeTime = ValueFadeIn.VFadeIn0; }
            }
            else
            {
                try { FadeIn.CFadeTime = (ColourFadeIn)TheValue; }
                catch { FadeIn.CFadeTime = ColourFadeIn.CFadeIn1; }
            }
            return this;
        }

        /// <summary>
        /// Bits above the seventh are dropped, e.g. 0xFF becomes 0x7F.
        /// </summary>
        public TplCmd setWeekdays(byte TheValue)
        {
            DaysOfWeek = (Weekdays)(TheValue & 0x7F);
            return this;
        }
        /// <summary>
        /// Sets or clears the given day flags and leaves the others as they are.
        /// </summary>
        public TplCmd setWeekday(Weekdays TheDay, bool Enabled)
        {
            if (Enabled) { DaysOfWeek |= TheDay; }
            else { DaysOfWeek &= ~TheDay; }
            return this;
        }

        public TplCmd setHour(byte TheValue)
        {
            Hour = TheValue;
            return this;
        }

        public TplCmd setMinute(byte TheValue)
        {
            Minute = TheValue;
            return this;
        }

        /// <summary>
        /// Decodes a packed byte whose low three bits are tens of minutes and the rest the hour,
        /// e.g. 0x62 (98) gives 12:20; patterns 6 and 7 would mean 60 or 70 minutes and are capped
        /// at 50.
        /// </summary>
        public TplCmd setDayTime(byte TheValue)
        {
            Minute = (byte)(((TheValue & 0x07)) * 10);
            Hour = (byte)((TheValue >> 3) & 0x3F);
            if (Minute > 50) { Minute = 50; }

            return this;
        }

        /// <summary>
        /// The constructor sets the value type from Func, then the copied Value replaces it, so the
        /// copy matches this command field for field.
        /// </summary>
        public TplCmd Clone()
        {
            TplCmd newCmd = new TplCmd(Index, Func);
            newCmd.FadeIn = FadeIn;
            newCmd.Value = Value;
            newCmd.Hour = Hour;
            newCmd.Minute = Minute;
            newCmd.DaysOfWeek = DaysOfWeek;
            return newCmd;
        }

        private string Reverse(string TheText)
        {
            if (TheText == null) { return null; }     // nicht zu reversieren
            Char[] charArray = TheText.ToCharArray();   // String in char-Array umwandeln
            Array.Reverse(charArray);   // ganzes char-Array umdrehen
            return new string(charArray);    // char-Array in String umwandeln
        }


        /// <summary>
        /// Writes the function name, the value as its ToString returns it, the fade name from this
        /// function's table, the time as two-digit "HH:MM" and the weekdays as the seven-digit
        /// binary string.
        /// </summary>
        public virtual XmlElement ToXml(XmlDocument doc)
        {
            XmlElement elem = doc.CreateElement(this.GetType().Name);
            XmlAttribute attr = null;

            attr = doc.CreateAttribute("func");
            attr.Value = Func.ToString();
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("value");
            attr.Value = Value.ToString();
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("fadeIn");
            attr.Value = ((byte)Func < (byte)TplFunc.ColourTemp) ? FadeIn.VFadeTime.ToString() : FadeIn.CFadeTime.ToString();
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("time");
            attr.Value = string.Format("{0:d02}:{1:d02}", Hour, Minute);
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("weekdays");
            attr.Value = getWeekdaysString();
            elem.Attributes.Append(attr);

            return elem;
        }

        public virtual void InitWithXml(XmlElement element)
        {
            // Leaves the command unchanged unless the tag matches this runtime type's name, as
            // written by ToXml; the function is not read here, so the caller must have set it
            // already.
            if (element == null || element.Name != this.GetType().Name) return;

            XmlAttribute attr = element.Attributes["fadeIn"];
            if (attr != null && !string.IsNullOrEmpty(attr.Value))
            {
                try
                {
                    // Case-insensitive name parse; an unknown name throws inside the try and the
                    // fade time is left unchanged.
                    if ((byte)Func < (byte)TplFunc.ColourTemp) { FadeIn.VFadeTime = (ValueFadeIn)Enum.Parse(typeof(ValueFadeIn), attr.Value, true); }
                    else { FadeIn.CFadeTime = (ColourFadeIn)Enum.Parse(typeof(ColourFadeIn), attr.Value, true); }
                }
                catch { }
            }

            attr = element.Attributes["value"];
            if (attr != null && !string.IsNullOrEmpty(attr.Value))
            {
                // Reset first so that a failed parse leaves the type at None instead of a stale
                // type.
                Value.ValType = ValueType.None;
                if ((byte)Func < (byte)TplFunc.ColourTemp)
                {
                    byte val;
                    if (byte.TryParse(attr.Value, out val))
                    {
                        // Values above 100 are clamped, e.g. 150 becomes 100; text above 255 fails
                        // the byte parse.
                        if (val > 100) { val = 100; }
                        Value.ValType = ValueType.ScaleValue;
                        Value.ScaleVal = val;
                    }
                }
                else if (Func == TplFunc.ColourTemp)
                {
                    if (ushort.TryParse(attr.Value, out Value.Temperatur))
                    {
                        Value.ValType = ValueType.TemperaturValue;
                    }
                }
                else
                {
                    // Colour values are semicolon-separated, two parts for XY and four for RGBW;
                    // other counts leave the type at None, and a failed TryParse still writes 0
                    // into the component it was parsing.
                    string[] parts = attr.Value.Split(';');
                    if (parts.Length == 2 && Func == TplFunc.ColourXY)
                    {
                        // Commas become dots and the text is parsed with the invariant culture, so
                        // "0,3127" and "0.3127" read as the same number.
                        if (float.TryParse(parts[0].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out Value.XYVal.X)
                            && float.TryParse(parts[1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out Value.XYVal.Y))
                        {
                            Value.ValType = ValueType.XY_Value;
                        }
                    }
                    else if (parts.Length == 4 && Func == TplFunc.ColourRGBW)
                    {
                        if (byte.TryParse(parts[0], out Value.RGBWVal.R)
                            && byte.TryParse(parts[1], out Value.RGBWVal.G)
                            && byte.TryParse(parts[2], out Value.RGBWVal.B)
                            && byte.TryParse(parts[3], out Value.RGBWVal.W))
                        {
                            Value.ValType = ValueType.RGBW_Value;
                        }
                    }
                }
            }

            attr = element.Attributes["time"];
            if (attr != null && !string.IsNullOrEmpty(attr.Value))
            {
                // Hour and minute are parsed separately with no range check; an unparsable part
                // keeps its previous value.
                string[] parts = attr.Value.Split(':');
                if (parts.Length == 2)
                {
                    byte val;
                    if (byte.TryParse(parts[0], out val)) { Hour = val; }
                    if (byte.TryParse(parts[1], out val)) { Minute = val; }
                }
            }

            attr = element.Attributes["weekdays"];
            if (attr != null && !string.IsNullOrEmpty(attr.Value))
            {
                // Convert.ToByte with base 2 throws on non-binary text or a value above 255, and
                // the exception is not caught here; only the low seven bits are kept.
                byte weekdays = Convert.ToByte(attr.Value, 2);
                DaysOfWeek = (Weekdays)(weekdays & 0x7F);
            }
        }

        /// <summary>
        /// Reads the columns written by Tpl.ToCsv and needs at least ten entries, which
        /// Tpl.AddCsvCommand checks. Columns 2 to 5 are read according to the function with the
        /// same clamping and comma handling as InitWithXml, but the value type is not reset first,
        /// so a failed parse keeps the type set by CmdFunc.
        /// </summary>
        internal void InitWithCsv(string[] TheCsvColumns)
        {
            if ((byte)Func < (byte)TplFunc.ColourTemp)
            {
                byte val;
                if (byte.TryParse(TheCsvColumns[2], out val))
                {
                    if (val > 100) { val = 100; }
                    Value.ValType = ValueType.ScaleValue;
                    Value.ScaleVal = val;
                }
            }
            else if (Func == TplFunc.ColourTemp)
            {
                if (ushort.TryParse(TheCsvColumns[2], out Value.Temperatur))
                {
                    Value.ValType = ValueType.TemperaturValue;
                }
            }
            else if (Func == TplFunc.ColourXY)
            {
                if (float.TryParse(TheCsvColumns[2].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out Value.XYVal.X)
                    && float.TryParse(TheCsvColumns[3].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out Value.XYVal.Y))
                {
                    Value.ValType = ValueType.XY_Value;
                }
            }
            else if (Func == TplFunc.ColourRGBW)
            {
                if (byte.TryParse(TheCsvColumns[2], out Value.RGBWVal.R)
                    && byte.TryParse(TheCsvColumns[3], out Value.RGBWVal.G)
                    && byte.TryParse(TheCsvColumns[4], out Value.RGBWVal.B)
                    && byte.TryParse(TheCsvColumns[5], out Value.RGBWVal.W))
                {
                    Value.ValType = ValueType.RGBW_Value;
                }
            }

            try
            {
                byte ft;
                if (byte.TryParse(TheCsvColumns[6], out ft))
                {
                    // Numbers 0 to 20 are accepted for dim-level functions and 0 to 15 for colour
                    // functions; a larger number sets VFadeTime to VFadeIn0, and an unparsable
                    // column leaves the fade unchanged.
                    if ((byte)Func < (byte)TplFunc.ColourTemp && ft <= 20)
                    {
                        FadeIn.VFadeTime = (ValueFadeIn)ft;
                    }
                    else if ((byte)Func >= (byte)TplFunc.ColourTemp && ft <= 15)
                    {
                        FadeIn.CFadeTime = (ColourFadeIn)ft;
                    }
                    else
                    {
                        FadeIn.VFadeTime = ValueFadeIn.VFadeIn0;
                    }
                }
            }
            catch { FadeIn.VFadeTime = ValueFadeIn.VFadeIn0; }

            // A failed parse sets Hour or Minute to 0.
            byte.TryParse(TheCsvColumns[7], out Hour);
            byte.TryParse(TheCsvColumns[8], out Minute);
            // Column 9 is the binary weekday string; it is not masked to seven bits here, and text
            // that is not binary throws FormatException out of this method.
            DaysOfWeek = (Weekdays)Convert.ToByte(TheCsvColumns[9], 2);
        }
    }
}

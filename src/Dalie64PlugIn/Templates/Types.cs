/*
 * Defines the enums and small structs that template settings are built from: what a template does
 * and whether it runs, the fade-in time choices, the kind of value a command carries, and the
 * weekday flags. TplValue is a tagged value whose ValType picks the one field that matters, and
 * ToString writes only that field. TplFadeIn lays two fade-time enums over the same storage, so
 * one slot is read either as a value fade or as a colour fade.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace BRATAZO.Dalie64PlugIn.Templates
{
    #region Enums 

    public enum TplFunc
    {
        [Description("None")]
        None,
        [Description("Set Value")]
        SetValue,
        [Description("Min Value")]
        SetMinValue,
        [Description("Max Value")]
        SetMaxValue,
        [Description("Colour Temperature")]
        ColourTemp,
        [Description("Colour XY")]
        ColourXY,
        [Description("Colour RGBW")]
        ColourRGBW,
    };

    public enum TplMode
    {
        [Description("Disable Template")]
        Disabled,
        [Description("Enable Template")]
        Enabled,
        [Description("Template controlled by effect object")]
        Controlled,
    }

    /// <summary>
    /// Members take implicit values from 0 upward, ten seconds per step, so VFadeIn30 is 3 and
    /// VFadeIn200 is 20.
    /// </summary>
    public enum ValueFadeIn
    {
        [Description("0s")]
        VFadeIn0,
        [Description("10s")]
        VFadeIn10,
        [Description("20s")]
        VFadeIn20,
        [Description("30s")]
        VFadeIn30,
        [Description("40s")]
        VFadeIn40,
        [Description("50s")]
        VFadeIn50,
        [Description("60s")]
        VFadeIn60,
        [Description("70s")]
        VFadeIn70,
        [Description("80s")]
        VFadeIn80,
        [Description("90s")]
        VFadeIn90,
        [Description("100s")]
        VFadeIn100,
        [Description("110s")]
        VFadeIn110,
        [Description("120s")]
        VFadeIn120,
        [Description("130s")]
        VFadeIn130,
        [Description("140s")]
        VFadeIn140,
        [Description("150s")]
        VFadeIn150,
        [Description("160s")]
        VFadeIn160,
        [Description("170s")]
        VFadeIn170,
        [Description("180s")]
        VFadeIn180,
        [Description("190s")]
        VFadeIn190,
        [Description("200s")]
        VFadeIn200,
    }

      /// <summary>
      /// The codes are explicit and not evenly spaced, so a member's number can't be worked out
      /// from its seconds.
      /// </summary>
      public enum ColourFadeIn
    {
        [Description("1s")]
        CFadeIn1 = 0x00,
        [Description("5s")]
        CFadeIn5 = 0x07,
        [Description("10s")]
        CFadeIn10 = 0x09,
        [Description("20s")]
        CFadeIn20 = 0x0B,
        [Description("30s")]
        CFadeIn30 = 0x0C,
        [Description("60s")]
        CFadeIn60 = 0x0E,
        [Description("90s")]
        CFadeIn90 = 0x0F,
    }

    /// <summary>
    /// ValType in TplValue holds one of these; None, or any unlisted number, makes ToString return
    /// an empty string.
    /// </summary>
    public enum ValueType
    {
        None = 0x00,
        ScaleValue = 0x01,
        TemperaturValue = 0x02,
        XY_Value = 0x03,
        RGBW_Value = 0x04,
    }

    /// <summary>
    /// One flag per weekday, in the low seven bits of a byte.
    /// </summary>
    [Flags]
    public enum Weekdays : byte
    {
        /// <summary>
        /// Flags combine with |, so Monday | Friday is 0x11. The 0x80 bit has no member.
        /// </summary>
        Monday = 0x01,
        Tuesday = 0x02,
        Wednesday = 0x04,
        Thursday = 0x08,
        Friday = 0x10,
        Saturday = 0x20,
        Sunday = 0x40,
    }

    #endregion

    #region Structs

    public struct RGBW
    {
        public byte R;
        public byte G;
        public byte B;
        public byte W;
    };
    public struct FloatXY
    {
        public float X;
        public float Y;
    };

    /// <summary>
    /// A command value; ValType tells which field holds it. ToString gives the text that
    /// TplCmd.InitWithXml reads back: a number, or the parts joined by ';'.
    /// </summary>
    public struct TplValue
    {
        public ValueType ValType;
        public byte ScaleVal;
        public ushort Temperatur;
        public FloatXY XYVal;
        public RGBW RGBWVal;

        public override string ToString()
        {
            // The invariant culture keeps the text the same on every machine, so a float never
            // gets a comma decimal separator that would clash with the text's structure.
            CultureInfo ci = CultureInfo.InvariantCulture;
            switch (ValType)
            {
                case ValueType.ScaleValue: return ScaleVal.ToString(ci);
                case ValueType.TemperaturValue: return Temperatur.ToString(ci);
                // The "R" format writes enough digits for the float to parse back to the same
                // value.
                case ValueType.XY_Value: return XYVal.X.ToString("R", ci) + ";" + XYVal.Y.ToString("R", ci);
                case ValueType.RGBW_Value: return string.Join(";", RGBWVal.R, RGBWVal.G, RGBWVal.B, RGBWVal.W);
                default: return string.Empty;
            }
        }
    }

    /// <summary>
    /// Both enums are int-backed and share offset 0, so writing one overwrites the other. Setting
    /// CFadeTime to CFadeIn10 (0x09) makes VFadeTime read VFadeIn90.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct TplFadeIn
    {
        [FieldOffset(0)]
        public ValueFadeIn VFadeTime;

        [FieldOffset(0)]
        public ColourFadeIn CFadeTime;
    }
    #endregion
}

/*
 * Tests a template's device bytes, its command value and time encoding, cloning, and the XML and
 * CSV round trips. Every template takes its members from the shared controller instance, so member
 * lists compare equal by item identity. FullTemplate holds one command of each value kind, and
 * AssertSameCommands compares the fields that the round trips must keep.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BRATAZO.Dalie64PlugIn;
using BRATAZO.Dalie64PlugIn.Templates;
using Xunit;
using ValueType = BRATAZO.Dalie64PlugIn.Templates.ValueType;

namespace Dalie64PlugIn.Tests
{
    public class TemplateTests
    {
        private static Dalie64Controller Ctl { get { return Dalie64Controller.Instance; } }

        private static TplCmd Cmd(TplFunc func, params byte[] valueBytes)
        {
            // Value bytes are decoded by the function given here: SetValue reads one byte as a
            // percentage, ColourTemp reads two bytes, and ColourXY and ColourRGBW read four.
            return new TplCmd(3, func).setValue(valueBytes);
        }

        // A template with a command of each value kind and groups and ECGs as members.
        private static Tpl FullTemplate()
        {
            // IsDirty is set so that the XML round trip can show the flag is saved.
            Tpl tpl = new Tpl(3) { Mode = TplMode.Controlled, IsDirty = true };
            tpl.Members.AddRange(new ControllerItem[] { Ctl.Groups[0], Ctl.Groups[7], Ctl.Groups[15], Ctl.ECGs[0], Ctl.ECGs[10], Ctl.ECGs[63] });
            tpl.Commands.Add(Cmd(TplFunc.SetMinValue, 0x80).setFadeTime(7).setDayTime(0x6B).setWeekdays(0x15));
            tpl.Commands.Add(Cmd(TplFunc.ColourTemp, 0xFA, 0x00).setFadeTime((byte)ColourFadeIn.CFadeIn60).setHour(23).setMinute(59));
            tpl.Commands.Add(Cmd(TplFunc.ColourXY, 0x34, 0x12, 0xCD, 0xAB).setWeekday(Weekdays.Sunday, true));
            tpl.Commands.Add(Cmd(TplFunc.ColourRGBW, 254, 127, 0, 64).setFadeTime((byte)ColourFadeIn.CFadeIn90));
            return tpl;
        }

        private static void AssertSameCommands(Tpl expected, Tpl actual)
        {
            Assert.Equal(expected.Commands.Count, actual.Commands.Count);
            for (int i = 0; i < expected.Commands.Count; i++)
            {
                TplCmd e = expected.Commands[i], a = actual.Commands[i];
                Assert.Equal(e.CmdFunc, a.CmdFunc);
                Assert.Equal(e.CmdValue.ValType, a.CmdValue.ValType);
                Assert.Equal(e.getValueBytes(), a.getValueBytes());
                Assert.Equal(e.CmdFadeTime.CFadeTime, a.CmdFadeTime.CFadeTime);
                Assert.Equal(e.CmdHour, a.CmdHour);
                Assert.Equal(e.CmdMinute, a.CmdMinute);
                Assert.Equal(e.getWeekdaysString(), a.getWeekdaysString());
            }
        }

        [Fact]
        public void MemberBytesPackGroupsAndEcgsAndReadBackFromTheirTemplateBlock()
        {
            Tpl tpl = FullTemplate();
            byte[] bytes = tpl.getMemberBytes();
            // Two group bytes come first, then eight ECG bytes, with the lowest index in the
            // lowest bit. Groups 0 and 7 give 81 and group 15 gives 80. ECGs 0, 10 and 63 give 01
            // at byte 2, 04 at byte 3 and 80 at byte 9.
            Assert.Equal(new byte[] { 0x81, 0x80, 0x01, 0x04, 0, 0, 0, 0, 0, 0x80 }, bytes);

            byte[] device = new byte[30];
            Array.Copy(bytes, 0, device, 10, 10);
            // The FF bytes around the block must not leak in, because template 1 reads only bytes
            // 10 to 19.
            device[0] = 0xFF;
            device[29] = 0xFF;
            Tpl read = new Tpl(1);
            read.setMembers(device, 1);
            Assert.Equal(tpl.Members, read.Members);
            Assert.IsType<Group>(read.Members[1]);
            Assert.IsType<ECG>(read.Members[5]);

            // A block of zeros leaves no members and replaces the earlier list.
            read.setMembers(new byte[10], 0);
            Assert.Empty(read.Members);
        }

        [Fact]
        public void ValueBytesOfEachKindDecodeBackToTheValue()
        {
            TplCmd scale = new TplCmd(0, TplFunc.SetValue) { CmdValue = new TplValue { ValType = ValueType.ScaleValue, ScaleVal = 50 } };
            // A scale of 50 percent becomes 80 in the first byte, and the unused bytes stay zero.
            Assert.Equal(new byte[] { 0x80, 0, 0, 0 }, scale.getValueBytes());
            TplCmd temp = new TplCmd(0, TplFunc.ColourTemp) { CmdValue = new TplValue { ValType = ValueType.TemperaturValue, Temperatur = 4000 } };
            // Temperature 4000 and the bytes FA 00 map to each other. A zero temperature or zero
            // input bytes give zeros rather than failing.
            Assert.Equal(new byte[] { 0xFA, 0x00, 0, 0 }, temp.getValueBytes());
            TplValue xy = new TplValue { ValType = ValueType.XY_Value };
            xy.XYVal.X = 0.5f;
            xy.XYVal.Y = 0.25f;
            // X and Y are 16-bit little-endian fractions, so 0.5 is 0x8000 and 0.25 is 0x4000.
            Assert.Equal(new byte[] { 0x00, 0x80, 0x00, 0x40 }, TplCmd.getValueBytes(xy));
            TplValue rgbw = new TplValue { ValType = ValueType.RGBW_Value };
            rgbw.RGBWVal = new RGBW { R = 100, G = 50, B = 0, W = 10 };
            // RGBW percentages scale to 254: 100 gives 254, 50 gives 127 and 10 gives 25.
            Assert.Equal(new byte[] { 254, 127, 0, 25 }, TplCmd.getValueBytes(rgbw));
            Assert.Equal(new byte[4], TplCmd.getValueBytes(new TplValue { ValType = ValueType.TemperaturValue }));

            Assert.Equal(50, Cmd(TplFunc.SetValue, 0x80).CmdValue.ScaleVal);
            Assert.Equal(4000, Cmd(TplFunc.ColourTemp, 0xFA, 0x00).CmdValue.Temperatur);
            Assert.Equal(0, Cmd(TplFunc.ColourTemp, 0, 0).CmdValue.Temperatur);
            Assert.Equal(0.5f, Cmd(TplFunc.ColourXY, 0x00, 0x80, 0x00, 0x40).CmdValue.XYVal.X, 4);
            Assert.Equal(rgbw.RGBWVal, Cmd(TplFunc.ColourRGBW, 254, 127, 0, 25).CmdValue.RGBWVal);

            // A value of another kind than the function's is dropped.
            scale.CmdValue = temp.CmdValue;
            Assert.Equal(50, scale.CmdValue.ScaleVal);
            Assert.Equal(ValueType.ScaleValue, scale.CmdValue.ValType);
        }

        [Fact]
        public void TimeWeekdaysAndFadeTimeDecodeAndClone()
        {
            TplCmd cmd = new TplCmd(0, TplFunc.SetValue).setDayTime(0x6B).setWeekdays(0xFF).setWeekday(Weekdays.Monday, false).setFadeTime(20);
            // 0x6B reads as 13:30, and 0x07 below reads as minute 50 with hour 0.
            Assert.Equal(13, cmd.CmdHour);
            Assert.Equal(30, cmd.CmdMinute);
            // The string keeps seven days with Monday last, so clearing Monday from FF zeroes the
            // final digit.
            Assert.Equal("1111110", cmd.getWeekdaysString());
            // The fade code is read by function: 20 is a value fade for SetValue, and 0x09 is a
            // colour fade for ColourRGBW.
            Assert.Equal(ValueFadeIn.VFadeIn200, cmd.CmdFadeTime.VFadeTime);
            Assert.Equal(50, cmd.setDayTime(0x07).CmdMinute);
            Assert.Equal(ColourFadeIn.CFadeIn10, new TplCmd(0, TplFunc.ColourRGBW).setFadeTime(0x09).CmdFadeTime.CFadeTime);

            TplCmd clone = cmd.setValue(0xFF).Clone();
            // Changing the original after Clone must leave the clone's days, time, value and fade
            // untouched.
            cmd.setWeekdays(0).setHour(1).setValue(0);
            Assert.Equal(TplFunc.SetValue, clone.CmdFunc);
            Assert.Equal(100, clone.CmdValue.ScaleVal);
            Assert.Equal(0, clone.CmdHour);
            Assert.Equal(50, clone.CmdMinute);
            Assert.Equal("1111110", clone.getWeekdaysString());
            Assert.Equal(ValueFadeIn.VFadeIn200, clone.CmdFadeTime.VFadeTime);
        }

        [Fact]
        public void XmlRoundTripKeepsModeMembersAndCommands()
        {
            Tpl tpl = FullTemplate();
            XmlDocument doc = new XmlDocument();
            // Reparsing the OuterXml makes the load work from the text alone, not from nodes
            // shared with the source document.
            doc.LoadXml(tpl.ToXml(new XmlDocument()).OuterXml);

            Tpl loaded = new Tpl(3);
            loaded.InitWithXml(doc.DocumentElement);
            Assert.Equal(TplMode.Controlled, loaded.Mode);
            Assert.True(loaded.IsDirty);
            Assert.Equal(tpl.Members, loaded.Members);
            AssertSameCommands(tpl, loaded);
        }

        [Fact]
        public void XmlCommandValuesAreClampedOrDroppedByTheirFunction()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<TplCmd func=\"SetValue\" value=\"200\" time=\"07:05\" weekdays=\"11111111\" />");
            TplCmd scale = new TplCmd(0, TplFunc.SetValue);
            scale.InitWithXml(doc.DocumentElement);
            // 200 is clamped to 100, and the eighth weekday digit is dropped.
            Assert.Equal(100, scale.CmdValue.ScaleVal);
            Assert.Equal(5, scale.CmdMinute);
            Assert.Equal("1111111", scale.getWeekdaysString());

            doc.LoadXml("<TplCmd func=\"ColourXY\" value=\"0.5\" />");
            TplCmd xy = new TplCmd(0, TplFunc.ColourXY);
            xy.InitWithXml(doc.DocumentElement);
            // A single number cannot be an XY pair, so the value is dropped.
            Assert.Equal(ValueType.None, xy.CmdValue.ValType);
        }

        [Fact]
        public void CsvRoundTripKeepsCommandsAndSkipsBadLines()
        {
            Tpl tpl = FullTemplate();
            StringWriter writer = new StringWriter();
            tpl.ToCsv(writer);
            string[] lines = writer.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, lines.Length);
            // Each command gives one line of ten fields split by semicolons. The first line is the
            // SetMinValue command with scale 50, fade 7, time 13:30 and weekday bits 0x15.
            Assert.Equal("3;2;50;0;0;0;7;13;30;0010101", lines[0]);

            Tpl loaded = new Tpl(3);
            foreach (string line in lines)
            {
                Assert.NotNull(loaded.AddCsvCommand(line));
            }
            AssertSameCommands(tpl, loaded);

            // These lines are rejected: nine fields with no weekdays, function codes 0 and 7, and
            // an empty line. None of them adds a command.
            Assert.Null(loaded.AddCsvCommand("3;1;50;0;0;0;0;12;00"));
            Assert.Null(loaded.AddCsvCommand("3;0;50;0;0;0;0;12;00;0000001"));
            Assert.Null(loaded.AddCsvCommand("3;7;50;0;0;0;0;12;00;0000001"));
            Assert.Null(loaded.AddCsvCommand(""));
            Assert.Equal(4, loaded.Commands.Count);
        }
    }
}

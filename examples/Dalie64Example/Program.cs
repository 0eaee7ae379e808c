/*
 * Builds one template of two groups and two ECGs with two timed commands, prints its device bytes,
 * saves it to XML and reads it back into a fresh template, then switches the text language and
 * prints what the host tool reports. Every member comes from the single controller instance, so
 * the members are the same objects that later lookups return.
 */
using System;
using System.Xml;
using BRATAZO.Dalie64PlugIn;
using BRATAZO.Dalie64PlugIn.Templates;

namespace Dalie64Example
{
    /// <summary>
    /// Does the caller's part: builds a template, prints its device bytes, saves it to XML and
    /// loads it back, switches to German, and prints what the host tool reports.
    /// </summary>
    internal class Program
    {
        private static void Main()
        {
            Dalie64Controller controller = Dalie64Controller.Instance;
            Tpl tpl = new Tpl(0);
            tpl.Mode = TplMode.Enabled;
            tpl.Members.Add(controller.Groups[1]);
            tpl.Members.Add(controller.Groups[9]);
            tpl.Members.Add(controller.ECGs[10]);
            tpl.Members.Add(controller.ECGs[63]);
            tpl.Commands.Add(new TplCmd(0, TplFunc.SetValue).setValue(128).setDayTime(0x3A).setWeekdays(0x1F));
            tpl.Commands.Add(new TplCmd(0, TplFunc.ColourTemp).setValue(0xFA, 0x00).setDayTime(0x6B).setWeekday(Weekdays.Sunday, true));

            // Groups 1 and 9 each set bit 1 of bytes 0 and 1, giving 02 02. ECG 10 sets 04 in byte
            // 3, and ECG 63 sets 80 in the last of the ten bytes.
            Console.WriteLine("{0}: member bytes {1}", tpl.Name, BitConverter.ToString(tpl.getMemberBytes()));
            foreach (TplCmd cmd in tpl.Commands)
            {
                Console.WriteLine("  {0} {1} at {2:d02}:{3:d02} on {4}: value bytes {5}", cmd.CmdFunc, cmd.CmdValue,
                    cmd.CmdHour, cmd.CmdMinute, cmd.getWeekdaysString(), BitConverter.ToString(cmd.getValueBytes()));
            }

            XmlDocument doc = new XmlDocument();
            doc.AppendChild(tpl.ToXml(doc));
            Console.WriteLine(doc.OuterXml);
            Tpl loaded = new Tpl(0);
            loaded.InitWithXml(doc.DocumentElement);
            Console.WriteLine("Loaded: mode {0}, {1} members, {2} commands, member bytes {3}", loaded.Mode,
                loaded.Members.Count, loaded.Commands.Count, BitConverter.ToString(loaded.getMemberBytes()));

            // The name is looked up each time it is read, so the loaded template's name now prints
            // in German.
            Bratazo.LocalizedText.LanguageId = "DE";
            Console.WriteLine("Language {0}: {1}", Bratazo.LocalizedText.LanguageId, loaded.Name);

            // Length code 7 stands for 8 bits.
            Console.WriteLine("Host language LCID 0x{0:X}, two-level group addresses: {1}, size of length code 7: {2} bits",
                Ets3Helper.CurrentRunningEts3Language, Ets3Helper.UsesTwoLevelGroupaddresses,
                Ets3Helper.ConvertCommunicationLengthToSizeInBits(7));
        }
    }
}

/*
 * Holds one schedule template: its position, mode, a dirty flag, the controller groups and ECGs it
 * applies to, and its timed commands. Membership travels to and from a 10-byte bitmap, two bytes
 * for 16 groups followed by eight for 64 ECGs, through getMemberBytes and setMembers. The whole
 * template round-trips through XML via ToXml and InitWithXml, and its commands through
 * semicolon-separated lines, where ToCsv writes the ten columns that AddCsvCommand and
 * TplCmd.InitWithCsv read back. Group and ECG objects are taken from the Dalie64Controller
 * singleton, so it must be populated before members are loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

using System.Xml;
using System.Windows.Forms;

namespace BRATAZO.Dalie64PlugIn.Templates
{
    public class Tpl
    {
        /// <summary>
        /// Zero-based position of the template; set only by the constructor and passed on to every
        /// command and to the display name.
        /// </summary>
        public int Index { get; private set; }
        public TplMode Mode { get; set; }
        public bool IsDirty { get; set; }

        public List<TplCmd> Commands { get; private set; }
        public List<ControllerItem> Members { get; private set; }

        public Tpl(int TheIndex)
        {
            Index = TheIndex;
            Commands = new List<TplCmd>();
            Members = new List<ControllerItem>();
            // New templates start disabled and not dirty; InitWithXml only overwrites these when
            // the attributes parse.
            Mode = TplMode.Disabled;
            IsDirty = false;
        }

        /// <summary>
        /// Each member sets one bit: the byte is item.Index / 8 and the bit item.Index % 8, with
        /// ECGs shifted two bytes past the group bytes. For example ECG 13 sets bit 5 of byte 3
        /// (0x20), while group 13 sets bit 5 of byte 1. Group indexes must stay below 16 and ECG
        /// indexes below 64 to land inside their own bytes.
        /// </summary>
        public byte[] getMemberBytes()
        {
            byte[] members = new byte[10];
            Array.Clear(members, 0, members.Length);

            if (Members.Count > 0)
            {
                int bitmask, byteindex, index;

                foreach (ControllerItem item in Members)
                {
                    index = item.Index;
                    byteindex = index >> 3;
                    bitmask = 1 << (index & 0x07);
                    if (item is ECG) byteindex += 2;
                    members[byteindex] |= (byte)bitmask;
                }
            }
            return members;
        }
        /// <summary>
        /// Reads the 10-byte block for template TheIndex from a buffer of consecutive blocks, e.g.
        /// TheIndex 2 reads bytes 20 to 29, so the buffer must be at least that long. Block bytes 0
        /// and 1 hold groups and bytes 2 to 9 ECGs; bit k of block byte j maps to item (j - offset)
        /// * 8 + k. Existing members are replaced, not merged.
        /// </summary>
        public void setMembers(byte[] TheMembers, int TheIndex)
        {
            Members.Clear();
            int i = TheIndex * 10;
            for (int j = 0; j < 10; j++)
            {
                if (TheMembers[i + j] != 0)
                {
                    bool isGroup = (j < 2);
                    for (int k = 0; k < 8; k++)
                    {
                        byte mask = (byte)(1 << k);
                        if ((TheMembers[i + j] & mask) != 0)
                        {
                            if (isGroup)
                            { Members.Add(Dalie64Controller.Instance.Groups[(j * 8) + k]); }
                            else
                            { Members.Add(Dalie64Controller.Instance.ECGs[((j - 2) * 8) + k]); }
                        }
                        // Stops once the bit just tested exceeds the byte's value, since no higher
                        // bit can then be set; for 0x05 bits 0 and 2 are added and the loop ends
                        // at bit 3.
                        if (mask > TheMembers[i + j])
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The tag is the runtime type name, so a subclass writes its own tag; each member becomes
        /// a TplItem with its full type name and index, and each command is nested under Commands.
        /// Empty lists still produce empty Members and Commands elements.
        /// </summary>
        public virtual XmlElement ToXml(XmlDocument doc)
        {
            XmlElement elem = doc.CreateElement(this.GetType().Name);
            XmlAttribute attr = null;

            attr = doc.CreateAttribute("index");
            attr.Value = Index.ToString();
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("mode");
            attr.Value = Mode.ToString();
            elem.Attributes.Append(attr);

            attr = doc.CreateAttribute("isDirty");
            attr.Value = IsDirty.ToString();
            elem.Attributes.Append(attr);

            XmlElement members = doc.CreateElement("Members");
            if (Members.Count > 0)
            {
                foreach (ControllerItem member in Members)
                {
                    XmlElement tplitem = doc.CreateElement("TplItem");
                    XmlAttribute itemattr = doc.CreateAttribute("itemtype");
                    itemattr.Value = member.GetType().ToString();
                    tplitem.Attributes.Append(itemattr);
                    itemattr = doc.CreateAttribute("itemindex");
                    itemattr.Value = member.Index.ToString();
                    tplitem.Attributes.Append(itemattr);
                    members.AppendChild(tplitem);
                }
            }
            elem.AppendChild(members);

            XmlElement commands = doc.CreateElement("Commands");
            if (Commands.Count > 0)
            {
                foreach (TplCmd cmd in Commands)
                {
                    commands.AppendChild(cmd.ToXml(doc));
                }
            }
            elem.AppendChild(commands);

            return elem;
        }

        /// <summary>
        /// Members and commands are cleared first. Nodes that are not elements, and commands or a
        /// mode with an unknown name, are passed over so the rest of the template still loads.
        /// </summary>
        public virtual void InitWithXml(XmlElement element)
        {
            Members.Clear();
            Commands.Clear();

            try
            {
                XmlAttribute attr = element.Attributes["mode"];
                TplMode tplMode;
                // Case-insensitive parse; a missing or unknown mode keeps the current one.
                if (attr != null && !string.IsNullOrEmpty(attr.Value) && Enum.TryParse(attr.Value, true, out tplMode))
                {
                    Mode = tplMode;
                }

                attr = element.Attributes["isDirty"];
                if (attr != null && !string.IsNullOrEmpty(attr.Value))
                {
                    bool blVal;
                    if (bool.TryParse(attr.Value, out blVal))
                    {
                        IsDirty = blVal;
                    }
                }

                foreach (XmlElement topic in element.ChildNodes.OfType<XmlElement>())
                {
                    if (topic.Name.Equals("Members", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (topic.HasChildNodes)
                        {
                            // Items without a type, or with a missing, unparsable or negative
                            // index, are skipped.
                            foreach (XmlElement memDev in topic.SelectNodes("TplItem"))
                            {
                                int itemIndex = 0;
                                attr = memDev.Attributes["itemindex"];
                                if (attr != null && !string.IsNullOrEmpty(attr.Value)
                                    && int.TryParse(attr.Value, out itemIndex) && itemIndex >= 0)
                                {
                                    attr = memDev.Attributes["itemtype"];
                                    if (attr != null && !string.IsNullOrEmpty(attr.Value))
                                    {
                                        // Only the end of the type name is checked: a Group item
                                        // with index 0 to 15 goes to Groups, and any other item
                                        // with index below 64 is looked up among the ECGs.
                                        if (attr.Value.EndsWith("Group") && itemIndex < 16)
                                        {
                                            Members.Add(Dalie64Controller.Instance.Groups[itemIndex]);
                                        }
                                        else if (itemIndex < 64)
                                        {
                                            Members.Add(Dalie64Controller.Instance.ECGs[itemIndex]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (topic.Name.Equals("Commands", StringComparison.InvariantCultureIgnoreCase) && topic.HasChildNodes)
                    {
                        foreach (XmlElement cmdEle in topic.SelectNodes("TplCmd"))
                        {
                            attr = cmdEle.Attributes["func"];
                            TplFunc tplFunc;
                            if (attr != null && !string.IsNullOrEmpty(attr.Value) && Enum.TryParse(attr.Value, true, out tplFunc))
                            {
                                // The command takes this template's Index, and its function is set
                                // here before its own attributes are read.
                                TplCmd tplCmd = new TplCmd(Index, tplFunc);
                                tplCmd.InitWithXml(cmdEle);
                                Commands.Add(tplCmd);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes one line per command with ten semicolon-separated columns: template index,
        /// function number, four value columns padded with zeros, fade time, two-digit hour,
        /// two-digit minute and the seven-digit weekday bit string, e.g. a dim-level command at 50
        /// with fade 0 at 7:05 gives "index;func;50;0;0;0;0;07;05;0000101" for weekday mask 5.
        /// </summary>
        internal void ToCsv(TextWriter TheWriter)
        {
            StringBuilder sb = new StringBuilder();

            foreach (TplCmd tplCmd in Commands)
            {
                // The builder is reused, so it is emptied for each command.
                sb.Length = 0;
                sb.Append(tplCmd.TplIndex).Append(';');
                sb.Append((int)tplCmd.CmdFunc).Append(';');
                // XY is chosen by value type while the other colour branches go by function; X and
                // Y are appended in the current culture's number format, which InitWithCsv accepts
                // by turning commas into dots.
                if (tplCmd.CmdValue.ValType == ValueType.XY_Value)
                {
                    // include two values (X and Y)
                    sb.Append(tplCmd.CmdValue.XYVal.X).Append(';').Append(tplCmd.CmdValue.XYVal.Y).Append(";0;0;");
                }
                else if (tplCmd.CmdFunc == TplFunc.ColourRGBW)
                {
                    // include four values (R, G, B and W)
                    sb.Append(tplCmd.CmdValue.RGBWVal.R).Append(';').Append(tplCmd.CmdValue.RGBWVal.G).Append(';')
                        .Append(tplCmd.CmdValue.RGBWVal.B).Append(';').Append(tplCmd.CmdValue.RGBWVal.W).Append(';');
                }
                else if (tplCmd.CmdFunc == TplFunc.ColourTemp)
                {
                    // include color temperature
                    sb.Append(tplCmd.CmdValue.Temperatur).Append(";0;0;0;");
                }
                else
                {
                    // include convert value type
                    sb.Append(tplCmd.CmdValue.ScaleVal).Append(";0;0;0;");
                }
                // Dim-level functions, numbered below ColourTemp, keep their fade in the value
                // table and colour functions in the colour table, as in TplCmd.
                if ((byte)tplCmd.CmdFunc < (byte)TplFunc.ColourTemp)
                {
                    sb.Append((int)tplCmd.CmdFadeTime.VFadeTime).Append(';');
                }
                else
                {
                    sb.Append((int)tplCmd.CmdFadeTime.CFadeTime).Append(';');
                }
                sb.Append(tplCmd.CmdHour.ToString("d02")).Append(';');
                sb.Append(tplCmd.CmdMinute.ToString("d02")).Append(';');
                sb.Append(tplCmd.getWeekdaysString());
                TheWriter.WriteLine(sb.ToString());
            } //foreach command
        }

        /// <summary>
        /// Needs at least ten columns and a function number from 1 up to ColourRGBW; column 0 is
        /// ignored and the new command gets this template's Index. Returns the added command, or
        /// null when the line is rejected.
        /// </summary>
        internal TplCmd AddCsvCommand(string TheLine)
        {
            if (!string.IsNullOrEmpty(TheLine))
            {
                string[] subStr = TheLine.Split(';');
                if (subStr.Length >= 10)
                {
                    int i = 0;
                    if (int.TryParse(subStr[1], out i) && i > 0 && i <= (int)TplFunc.ColourRGBW)
                    {
                        TplFunc func = (TplFunc)i;
                        TplCmd newCmd = new TplCmd(Index, func);
                        newCmd.InitWithCsv(subStr);
                        Commands.Add(newCmd);
                        return newCmd;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Localised "TEMPLATE" text followed by the one-based index, e.g. index 0 gives "Template
        /// 1" when no translation is loaded.
        /// </summary>
        public string Name
        {
            get
            {
                return Bratazo.LocalizedText.Get("TEMPLATE", "Template ") + (Index + 1).ToString();
            }
        }

    }
}

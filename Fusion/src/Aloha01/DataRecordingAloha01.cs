/*
 * Clears the data recorded on an ALOHA01 chip. When CRC repair is requested, each state of every
 * effect whose name contains "recordeddata" goes through three steps. Its EEPROM settings XML is
 * loaded, every value under a register or element node is set to 0, and the result is written back
 * to EEPROM. Without CRC repair, a single reset command is sent to the chip instead.
 */
using System;
using System.Linq;
using Belmerex.BaseTypes.Chips;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA01;
using System.Xml;

using Evvonex.Common;
using Fusion.Effects;

namespace Fusion.Aloha01
{
    public class DataRecordingAloha01 : DataRecording
    {
        public DataRecordingAloha01(FusionChip fusionChip)
            : base(fusionChip)
        {
        }

        /// <summary>
        /// Repair Logged and Learned data
        /// </summary>
        private void RepairLogging()
        {
            Log.DetailedFlow("Repair Logged and Learned data {0}", m_fusionChip.SideText);

            Effect recordedData;
            EffectState recordedDataState;
            AttributeList attributes = new AttributeList();
            attributes.Clear();

            // The name match ignores case, so for example RecordedData and RECORDEDDATA both
            // qualify.
            foreach (string effectName in this.EffectNameList)
            {
                if (effectName.ToLowerInvariant().Contains("recordeddata"))
                {
                    recordedData = this.GetIEffect(effectName) as Effect;
                    foreach (string state in recordedData.GetStates())
                    {
                        recordedDataState = recordedData.GetEffectState(state);

                        // Each state gets its own settings object and EEPROM layout, and is
                        // written on its own.
                        XmlSettings xmlSettings = new XmlSettings("effect_state_settings", "DataRecording");

                        string settings = recordedDataState.GetStateSettings(eMEMORY_TYPE.EEPROM);
                        xmlSettings.SettingsFromXmlString(settings);
                        XmlDocument doc = xmlSettings.SettingsXmlDocument;
                        // HandleNode is called on every top-level node, so the whole settings tree
                        // is zeroed before it is loaded into the layout.
                        foreach (XmlNode node in doc.ChildNodes)
                        {
                            this.HandleNode(node);
                        }
                        xmlSettings.SettingsToXmlString(true);

                        Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout eeprom = new Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout();
                        xmlSettings.SetSettings(eeprom);
                        // REPAIR CRC is always set in this feature
                        try
                        {
                            // A CommunicationException on one state is caught and not rethrown, so
                            // the loop goes on with the next state; other exceptions end the
                            // repair.
                            this.m_fusionChip.WriteEeprom(eeprom, true, true, true);
                        }
                        catch (CommunicationException ce)
                        {
                            string MsgStr = ce.CommunicationError.ToString();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// recursive element finder , we simply need to clear any leafnode within a register or element node.
        /// </summary>
        /// <param name="node"></param>
        private void HandleNode(XmlNode node)
        {
            // Only leaves are changed. For <register>12</register>, the text node's parent is
            // register, so its text becomes 0; nodes with children are only descended into.
            if (node == null)
                return;
            if (node.HasChildNodes)
            {
                foreach (XmlNode child in node.ChildNodes)
                    HandleNode(child);
            }
            else if (node.ParentNode.LocalName == "register" || node.ParentNode.LocalName == "element")
            {
                // All data is reduced to 0
                node.InnerText = "0";
            }
        }

        /// <summary>
        /// Clear all recorded data
        /// </summary>
        /// <param name="repairCRC">True to repair CRC otherwise false.</param>
        public override void ClearAllRecordedData(bool repairCRC)
        {
            // Unlike the base class, which sends RESET_REPAIR, CRC repair here rewrites the
            // recorded-data EEPROM values directly.
            if (repairCRC)
            {
                RepairLogging();
            }
            else
            {
                m_fusionChip.PIFCommands.ResetRecordedData(eRESET_RECORDED_DATA_TYPE.RESET);
            }
        }

    }

}

/*
 * Clears recorded data on the chip by first running the base clear, but only when repairCRC is
 * set, and then performing a fast erase. The fast erase reads DATARECORDING_MASTER_ID from EEPROM,
 * increments it with wraparound, stores it in both the real and simulated EEPROM layouts, and
 * writes the EEPROM. HandleNode recursively sets to "0" the leaf content of every register or
 * element node in an XML tree.
 */
using System;
using System.Xml;

using Evvonex.Common;

using Belmerex.Lego2mm2;

using Belverio.MemoryMaps.ALOHA22;

namespace Fusion.Aloha22
{
    public class DataRecordingAloha22 : DataRecording
    {
        private Aloha22Chip _alohaChip;

        /// <summary>
        /// Both layout properties are resolved from the chip on every access and are null if the
        /// chip's layout is not an ALOHA22 one.
        /// </summary>
        private Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout _eepromSimul
        {
            get { return _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout; }
        }

        private Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout _eeprom
        {
            get { return _alohaChip.Eeprom as Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout; }
        }

        public DataRecordingAloha22(FusionChip fusionChip) : base(fusionChip) 
        {
            _alohaChip = (Aloha22Chip)fusionChip;
        }

        private void HandleNode(XmlNode node)
        {
            if (node == null)
            {
                return;
            }


            if (node.HasChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    HandleNode(childNode);
                }
            }
            else if (node.ParentNode.LocalName == "register" || node.ParentNode.LocalName == "element")
            {
                node.InnerText = "0";
            }
        }

        public override void ClearAllRecordedData(bool repairCRC)
        {
            if(repairCRC)
                base.ClearAllRecordedData(repairCRC);

         
            // Fast Erase

            Log.DebugFlow("Start Fast Erasing ");

            // Don`t want to reset the fitting EEPROM - we need to be able to upload the EEPROM to Genie after FastErase 
            AttributeList masterIDAttrib = new AttributeList();
            masterIDAttrib.Clear();
            masterIDAttrib.Add(_eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
            // The current ID is read from the chip first, so the increment starts from the value
            // actually stored there.
            m_fusionChip.ReadEEPROMAttributesList(masterIDAttrib, null);
            UInt32 masterID = _eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar;
            // The increment wraps modulo 0xFFFF: 0xFFFE becomes 0 rather than 0xFFFF, so 0xFFFF is
            // never written.
            masterID = (masterID + 1) % 0xFFFF;
            // Setting the ID in both layouts keeps the simulated copy in step with the value about
            // to be written.
            _eepromSimul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = masterID;
            _eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = masterID;
            m_fusionChip.WriteEeprom((Belmerex.Lego2mm2.LogicalEepromLayout)_eeprom);
            Log.DebugFlow("Stop Fast Erasing ");
        }
    }
}

/*
 * Clears recorded data on an Aloha04 chip's EEPROM, running the base clear first only when
 * repairCRC is set. It then does a fast erase that changes only the data-recording master ID. The
 * ID is read from the chip into the EEPROM layout, incremented with wraparound, and stored in both
 * the simulator layout and the chip layout. The chip layout is then written back. HandleNode is a
 * recursive XML helper that zeros leaf text under register or element nodes.
 */
using Belverio.MemoryMaps.ALOHA04;
using System.Xml;

namespace Fusion.Aloha04
{
    public class DataRecordingAloha04 : DataRecording
    {
        private Aloha04Chip _alohaChip;

        /// <summary>
        /// Get hold of EepromSimulator reference.
        /// </summary>
        private LogicalEepromLayout _eepromSimul
        {
            get { return _alohaChip.EepromSimul as LogicalEepromLayout; }
        }

        /// <summary>
        /// Get hold of chip Eeprom reference.
        /// </summary>
        private LogicalEepromLayout _eeprom
        {
            get { return _alohaChip.Eeprom as LogicalEepromLayout; }
        }

        public DataRecordingAloha04(FusionChip fusionChip)
            : base(fusionChip)
        {
            _alohaChip = (Aloha04Chip)fusionChip;
        }

        // Set the value of all leaf nodes below "register" or "element" nodes to zero.
        private void HandleNode(XmlNode node)
        {
            // Returning on null ends the recursion safely for a missing node.
            if (node == null)
            {
                return;
            }
            if (node.HasChildNodes)
            {
                foreach (XmlNode nd in node.ChildNodes)
                {
                    HandleNode(nd);
                }
            }
            else
            {
                // Only leaves whose parent is named register or element are zeroed; other leaves
                // keep their text.
                if (node.ParentNode.LocalName == "register" || node.ParentNode.LocalName == "element")
                {
                    node.InnerText = "0";
                }
            }
        }

        public override void ClearAllRecordedData(bool repairCRC)
        {
            if (repairCRC)
            {
                base.ClearAllRecordedData(repairCRC);
            }

            Evvonex.Common.Log.DebugFlow("Start Fast Erasing ", new object[0]);

            // Increment DATARECORDING_MASTER_ID without changing data in other parts of EEPROM
            AttributeList attr = new AttributeList();
            attr.Clear();
            attr.Add(_eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
            m_fusionChip.ReadEEPROMAttributesList(attr, null);
            uint master_id_uint16 = _eeprom.
                        Fixed.
                        Software_fixed.
                        WindowData_log_fixed.
                        DATARECORDING_MASTER_ID.
                        RawValue.
                        Scalar;
            master_id_uint16++;
            // The modulo keeps the ID in 0 to 65534. For example, 65534 + 1 = 65535 becomes 0, and
            // a stored 65535 becomes 65536 % 65535 = 1.
            master_id_uint16 = (master_id_uint16 % 65535);
            // The simulator layout gets the same ID, so it stays in step with the chip.
            _eepromSimul.
                Fixed.
                Software_fixed.
                WindowData_log_fixed.
                DATARECORDING_MASTER_ID.
                RawValue.
                Scalar = master_id_uint16;
            _eeprom.
                Fixed.
                Software_fixed.
                WindowData_log_fixed.
                DATARECORDING_MASTER_ID.
                RawValue.
                Scalar = master_id_uint16;
            m_fusionChip.WriteEeprom((Belmerex.Lego2mm2.LogicalEepromLayout)_eeprom);

            Evvonex.Common.Log.DebugFlow("Stop Fast Erasing ", new object[0]);
        }
    }
}

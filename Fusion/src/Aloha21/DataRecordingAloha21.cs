/*
 * Provides chip-specific data recording around the data log master ID in EEPROM. Clearing recorded
 * data optionally runs the base clearing first. It then reads the master ID from the chip,
 * increments it with wraparound, stores the result in both the live and the simulated EEPROM
 * layouts, and writes the EEPROM.
 */
using System.Xml;
using Evvonex.Common;
using Oticon.Lego2mm2;
using Estia;
using Fusion.Estia;
using Evvonex.Model.ChipIdentification;
using Belverio.Lego2;
using Belverio.MemoryMaps.ALOHA21;

namespace Fusion.Aloha21
{
    /// <summary>
    /// DataRecording class for the Estia hearing aid chip.
    /// </summary>
    public class DataRecordingAloha21 : DataRecording
    {
        Aloha21Chip _alohaChip;

        /// <summary>
        /// Typed view of the chip's layout, re-cast on each access; it is null if the chip holds
        /// another layout type.
        /// </summary>
        private Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout _eepromSimul
        {
            get
            {
                return _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout;
            }
        }

        private Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout _eeprom
        {
            get
            {
                return _alohaChip.Eeprom as Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout;
            }
        }

        /// <summary>
        /// Initialize the data recording.
        /// </summary>
        public DataRecordingAloha21(FusionChip fusionChip)
            : base(fusionChip)
        {
            _alohaChip = (Aloha21Chip)fusionChip;
        }


        /// <summary>
        /// Walks an XML tree depth-first and sets each leaf whose parent is a register or element
        /// node to "0"; a null node ends that branch.
        /// </summary>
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
            else
            {
                // Is this node with no child - it should be a register or an element node.
                if (node.ParentNode.LocalName == "register" || node.ParentNode.LocalName == "element")
                {
                    node.InnerText = "0"; 
                }
            }
        }

        /// <summary>
        /// Overriding of default implementation.
        /// </summary>
        /// <param name="repairCRC">If true, the default implementation is run first</param>
        public override void ClearAllRecordedData(bool repairCRC)
        {
            // With repairCRC the base clearing runs before the master ID update; without it only
            // the master ID changes.
            if (repairCRC)
            {
                base.ClearAllRecordedData(repairCRC);
            }
            Evvonex.Common.Log.DebugFlow("Start Fast Erasing ");
            AttributeList al = new AttributeList();
            al.Clear();
            al.Add(_eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
            // Reads from the device so the increment starts from the chip's current value.
            m_fusionChip.ReadEEPROMAttributesList(al);
            uint eepromMasterId;
            eepromMasterId = _eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar;
            // Wraps modulo 65535: 41 becomes 42, and 65534 becomes 0.
            eepromMasterId = (eepromMasterId + 1) % 65535;
            // Both layouts get the new value so the simulated EEPROM matches what is written to
            // the chip.
            _eepromSimul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = eepromMasterId;
            _eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = eepromMasterId;
            m_fusionChip.WriteEeprom(_eeprom);
            Evvonex.Common.Log.DebugFlow("Stop Fast Erasing ");
        }
    }
}

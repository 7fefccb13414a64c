/*
 * Clears recorded data on an ALOHA23 chip by incrementing the master ID stored in EEPROM and
 * writing it back. This can be combined with the base class clear when a CRC repair is requested.
 */
using Belverio.MemoryMaps.ALOHA23;
using Evvonex.Common;
namespace Fusion.Aloha23
{
	public class DataRecordingAloha23 : DataRecording
	{
		private Aloha23Chip _alohaChip;
		private LogicalEepromLayout _eepromSimul
		{
			get
			{
				return this._alohaChip.EepromSimul as LogicalEepromLayout;
			}
		}
		private LogicalEepromLayout _eeprom
		{
			get
			{
				return this._alohaChip.Eeprom as LogicalEepromLayout;
			}
		}
		public DataRecordingAloha23(FusionChip fusionChip) : base(fusionChip)
		{
			this._alohaChip = (Aloha23Chip)fusionChip;
		}
		public override void ClearAllRecordedData(bool repairCRC)
		{
			// The base clear runs only when a CRC repair is requested. The master ID is bumped in
			// every case.
			if (repairCRC)
			{
				base.ClearAllRecordedData(repairCRC);
			}
			Log.DebugFlow("Start Fast Erasing ", new object[0]);
			AttributeList attributeList = new AttributeList();
			attributeList.Clear();
			attributeList.Add(this._eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
			this.m_fusionChip.ReadEEPROMAttributesList(attributeList, null);
			uint num = this._eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar;
			// The ID wraps modulo 65535, so 65534 becomes 0.
			num = (num + 1u) % 65535u;
			this._eepromSimul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = num;
			// The new ID is set in both the simulated and real EEPROM copies so that they agree
			// before the write.
			this._eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = num;
			this.m_fusionChip.WriteEeprom(this._eeprom);
			Log.DebugFlow("Stop Fast Erasing ", new object[0]);
		}
	}
}

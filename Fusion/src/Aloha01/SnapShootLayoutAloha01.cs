/*
 * Holds an ALOHA01 EEPROM layout filled from the one given at construction, and copies it into
 * another layout on CopyTo.
 */
using Belverio.MemoryMaps.ALOHA01;

using Fusion.Effects;

namespace Fusion.Aloha01
{
	/// <summary>
    /// Snapshot of an ALOHA01 EEPROM layout.
	/// </summary>
    public class SnapShootLayoutAloha01 : SnapShootLayout
	{
		/// <summary>
		/// Set once in the constructor and then only read, by CopyTo and the property.
		/// </summary>
		private LogicalEepromLayout _snapShootLayout;

		//read-only property for the snapshot layout
        public Belmerex.Lego2mm2.LogicalEepromLayout SnapShootLayout
		{
			get {return _snapShootLayout;}			
		}
		
		public SnapShootLayoutAloha01(LogicalEepromLayout eepromLayout) : base (eepromLayout)
		{
			_snapShootLayout = new LogicalEepromLayout();
			_snapShootLayout.CopyFrom(eepromLayout, false);
		}

        public override void CopyTo(Belmerex.Lego2mm2.LogicalEepromLayout eepromLayout)
		{
			eepromLayout.CopyFrom(_snapShootLayout,true);            			
		}
	}
}

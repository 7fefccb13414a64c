/*
 * Keeps a copy of an Aloha02 EEPROM layout taken at construction and can copy it back into another
 * layout later. The constructor fills a new layout with CopyFrom(..., false), and CopyTo copies it
 * out with CopyFrom(..., true).
 */
using Belverio.MemoryMaps.ALOHA02;
using NT=Belverio.MemoryMaps.ALOHA02.Naming;

namespace Fusion.Aloha02
{
	/// <summary>
	/// Snapshot of the Aloha02 EEPROM layout.
	/// </summary>
	public class SnapShootLayoutAloha02 : SnapShootLayout
	{
        private Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout _snapShootLayout;

        public Belmerex.Lego2mm2.LogicalEepromLayout SnapShootLayout
        {
            get { return _snapShootLayout; }
        }

        public SnapShootLayoutAloha02(Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout eepromLayout)
            : base(eepromLayout)
		{
            _snapShootLayout = new LogicalEepromLayout();
			_snapShootLayout.CopyFrom(eepromLayout, false);
		}

        public override void CopyTo(Belmerex.Lego2mm2.LogicalEepromLayout eepromLayout)
        {
	        eepromLayout.CopyFrom(_snapShootLayout, true);
        }
    }
}

/*
 * Keeps a private copy of an ALOHA23 EEPROM layout taken at construction, and CopyTo writes that
 * copy into another layout.
 */
using Belverio.MemoryMaps.ALOHA23;

namespace Fusion.Aloha23
{
    public class SnapShootLayoutAloha23 : SnapShootLayout
    {
        LogicalEepromLayout _snapShootLayout;
        public Belmerex.Lego2mm2.LogicalEepromLayout SnapShootLayout
        {
            get { return _snapShootLayout; }
        }

        public SnapShootLayoutAloha23(Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout eepromLayout)
            : base(eepromLayout)
        {
            _snapShootLayout = new LogicalEepromLayout();
            // The snapshot copy stops on a missing read, while CopyTo passes true and continues
            // past them.
            _snapShootLayout.CopyFrom(eepromLayout, continueOnMissingRead: false);
        }

        public override void CopyTo(Belmerex.Lego2mm2.LogicalEepromLayout eepromLayout)
        {
            eepromLayout.CopyFrom(_snapShootLayout, continueOnMissingRead: true);
        }
    }
}

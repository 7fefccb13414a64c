using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA22;

namespace Fusion.Aloha22
{
    // summary:
    // SnapShootLayoutAloha22 is the Aloha needed class that implements
    // the generic SnapShootLayout class for ALOHA.
    public class SnapShootLayoutAloha22 : SnapShootLayout
    {
        private Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout _snapShootLayout;
        public Belmerex.Lego2mm2.LogicalEepromLayout SnapShootLayout
        {
            get
            {
                return _snapShootLayout;
            }
        }

        public SnapShootLayoutAloha22(Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout eepromLayout)
            :base(eepromLayout)
        {
            // Copying into a new layout keeps the snapshot apart from later edits to the source.
            _snapShootLayout = new Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout();
            _snapShootLayout.CopyFrom(eepromLayout, false);// Copy the eepromlayout from EEPROM
        }

        public override void CopyTo(Belmerex.Lego2mm2.LogicalEepromLayout eepromLayout)
        {
            // The snapshot is copied back into the target layout given by the caller.
            eepromLayout.CopyFrom(_snapShootLayout, true);
        }      
    }

}

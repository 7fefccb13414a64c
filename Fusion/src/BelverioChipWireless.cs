/*
 * Wireless link medium whose constructor only sets the detection vendor ID to 3.
 */
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Fusion
{
    public class BelverioChipWireless : FusionnEARLink
    {
        internal const int VendorID = 3;

        internal BelverioChipWireless()
        {
            DetectVendorId = VendorID;
        }
    }
}

using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Fusion
{
    class BfMediumConnectLink : FittingLink
    {
        internal BfMediumConnectLink()
            : base()
        { }

        /// <summary>
        /// This is to simplify the task of building the connectLink info. As the code is very likely to change, 
        /// it is isolated so it doesn't have to be modified in all Snapshots.
        /// Even though it is in the Belverio extension, the transport layer presentation is forced on all, 
        /// This is to avoid Belmerex forgetting to do it.
        /// </summary>
        /// <param name="versionInfo">The version information read from the medium</param>
        /// <param name="mediumType">The type of medium</param>
        /// <returns></returns>
        public static ProgMediumInfo BuildConnectLinkInfoHelper(MediumVersionInfo versionInfo, ePRG_MEDIUM mediumType)
        {
            ProgMediumInfo info;

            // Only the exact string "USB" counts as a direct link. Any other transport also
            // includes the dongle serial number and firmware version in the displayed fields.
            if (versionInfo.TransportName == "USB")
            {
                info = new ProgMediumInfo(
                  versionInfo.Medium,
                  versionInfo.TransportName,
                  versionInfo.SerialNo,
                  mediumType,
                  versionInfo.FirmwareVersion,
                  versionInfo.DllVersion);
            }
            else
            {
                info = new ProgMediumInfo(
                  versionInfo.Medium,
                  versionInfo.TransportName,
                  versionInfo.SerialNo + " DongleN° " + versionInfo.DongleSerialNo,
                  mediumType,
                  versionInfo.FirmwareVersion + " DongleVers " + versionInfo.DongleFirmwareVersion,
                  versionInfo.DllVersion);
            }

            return info;
        }
    }
}

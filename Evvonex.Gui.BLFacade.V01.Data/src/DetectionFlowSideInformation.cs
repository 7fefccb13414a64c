/*
 * Serves one side's detection details by querying the session's detection object on each read,
 * without caching.
 */
using Evvonex.Bl.Hidetection;
using Evvonex.Flowcontroller;
namespace Evvonex.Gui.BLFacade.V01.Data {
    internal class DetectionFlowSideInformation : FlowSideInformation, IDetectionFlowSideInformation {
        private IHIDetection BlHIDetection => SessionData.BlHIDetection;

        internal DetectionFlowSideInformation(SessionData sessionData, IFlowBaseInformation disposableFlowInformation, Evvonex.Common.Side side) : base(sessionData, disposableFlowInformation, side) {
        }

        /// <summary>
        /// Null when IsHIAvailable is false; the detection object is not queried then.
        /// </summary>
        public override string HISerialNumber => !IsHIAvailable ? null : BlHIDetection.GetSerialNumber(Side);

        /// <summary>
        /// Returns LockState.Invalid when IsHIAvailable is false, instead of querying.
        /// </summary>
        public LockState LockState => !IsHIAvailable ? LockState.Invalid : BlHIDetection.GetLockState(Side);

        /// <summary>
        /// Neither gated on availability nor tied to a side.
        /// </summary>
        public int MaxPasswordLength => BlHIDetection.GetMaxPasswordLength();

        public string PasswordToCheck {
            set {
                BlHIDetection.SetPasswordToCheck(Side, value);
            }
        }
    }
}

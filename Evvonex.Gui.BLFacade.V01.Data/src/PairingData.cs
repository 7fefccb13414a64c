/*
 * Exposes the pairing state of an external device to the GUI by wrapping two business-layer
 * controls: an external device control for status, codes, types and removal, and a pairing flow
 * control for the interactive pairing flow. Both controls are created lazily through
 * BlControlFactory. The factory is given a binaural target when the session has both sides and a
 * monaural target otherwise, and that target is disposed once the control exists. Removing a
 * pairing and finishing the flow both raise Changed inside an updater scope, so bound views read
 * the properties again. Disposal unhooks the flow controller's Finished handler before disposing
 * the controller and the two controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Externaldevicecontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Flowcontrol;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class PairingData : BaseData, IPairingData
    {
        #region Construction and disposing

        internal PairingData(V01.SessionNode session)
            : base(session)
        {
        }

        protected override void DoDisposeManagedResources()
        {
            // The handler is removed first so that the controller no longer refers back to this
            // object once it is disposed.
            if (_flowController != null)
            {
                this._flowController.Finished -= new EventHandler(FlowController_Finished);
            }
            DisposeSafely(ref _flowController);
            DisposeSafely(ref _blFlowControl);
            DisposeSafely(ref _blExternalDeviceControl);

            base.DoDisposeManagedResources();
        }

        #endregion // Construction and disposing

        private IExternalDeviceControl _blExternalDeviceControl;
        private IFlowControl _blFlowControl;
        private IFlowController _flowController;

        #region IPairingData Members

        /// <summary>
        /// The &amp;&amp; stops early: when HasPairing is false, the control's IsPaired is never
        /// called and the result is false.
        /// </summary>
        public bool IsPaired
        {
            get { return HasPairing && GetBlExternalDeviceControl().IsPaired(); }
        }

        public bool HasPairing
        {
            get { return GetBlExternalDeviceControl().HasPairing(); }
        }

        /// <summary>
        /// CanPair follows the same pattern: it is false without calling the control's CanPair
        /// whenever HasPairing is false.
        /// </summary>
        public bool CanPair
        {
            get { return HasPairing && GetBlExternalDeviceControl().CanPair(); }
        }

        public String Code
        {
            get { return GetBlExternalDeviceControl().GetExternalDeviceCode(); }
        }

        /// <summary>
        /// The control returns the literal "LBL_NOT_PAIRED_YET" when no device is paired; that
        /// value becomes null instead of being translated into a token.
        /// </summary>
        public Token? Type
        {
            get
            {
                String blToken = GetBlExternalDeviceControl().GetExternalDeviceType();
                return blToken == "LBL_NOT_PAIRED_YET"
                           ? (Token?)null
                           : TranslationHelper.GetToken(blToken);
            }
        }

        /// <summary>
        /// With both sides, the shorter list wins unless it is empty, in which case the other list
        /// is used. For example, left 2 and right 3 gives left; left 0 and right 3 gives right;
        /// equal counts give right, or left when right is empty. With one side, only that side is
        /// queried.
        /// </summary>
        public List<Token> GetPairableDeviceList(Sides sides)
        {
            List<Token> list;
            if (sides.HasBoth)
            {
                List<Token> leftList = GetBlPairableDeviceList(Side.Left);
                List<Token> rightList = GetBlPairableDeviceList(Side.Right);
                if (leftList.Count < rightList.Count)
                {
                    list = leftList.Count > 0 ? leftList : rightList;
                }
                else
                {
                    list = rightList.Count > 0 ? rightList : leftList;
                }
            }
            else
            {
                Side side = sides.GetEither();
                list = GetBlPairableDeviceList(side);
            }
            return list;
        }

        /// <summary>
        /// A wrapper that was disposed elsewhere is dropped after its handler is removed. A new
        /// FlowController is then built around the flow control's controller, and its Finished
        /// event is hooked so that completing the flow raises Changed.
        /// </summary>
        public IFlowController GetFlowController()
        {
            if (_flowController != null && _flowController.IsDisposed)
            {
                this._flowController.Finished -= new EventHandler(FlowController_Finished);
                _flowController = null;
            }
            if (_flowController == null)
            {
                _flowController = new FlowController(this.SessionData, GetBlFlowControl().GetFlowController());
                this._flowController.Finished += new EventHandler(FlowController_Finished);
            }

            return _flowController;
        }

        public bool RemovePairing()
        {
            bool isRemoved;
            // The indenter logs the call and appends the result to its context before the scope
            // closes.
            using (Log.Indenter indenter = Log.GetIndenter("PairingData.RemovePairing()"))
            {
                isRemoved = GetBlExternalDeviceControl().RemovePairing();
                indenter.Context += String.Format("  => {0}", isRemoved);
            }

            // Changed is raised whether or not the removal succeeded, so callers should check the
            // returned flag.
            using (GetUpdater())
            {
                RaiseChanged();
            }

            return isRemoved;
        }

        #endregion IPairingData Members

        #region lower level

        /// <summary>
        /// Each type string becomes a translated Token. A null collection gives an empty list,
        /// never null.
        /// </summary>
        private List<Token> GetBlPairableDeviceList(Side side)
        {
            StringCollection availableTypes = GetBlExternalDeviceControl().GetPairableExternalDeviceTypes(side);
            List<Token> list = new List<Token>();
            if (availableTypes != null)
            {
                foreach (String blType in availableTypes)
                {
                    list.Add(TranslationHelper.GetToken(blType));
                }
            }
            return list;
        }

        /// <summary>
        /// Simplifies the BL calls by lazy instanciation.
        /// </summary>
        private IExternalDeviceControl GetBlExternalDeviceControl()
        {
            // The control is created on first use and then kept for the lifetime of this object;
            // it is not checked for validity later. ThrowIfBLReturnsNull throws if either the
            // target or the control comes back null.
            if (_blExternalDeviceControl == null)
            {
                var requests = new StringCollection();
                IControlTarget target = SessionData.AvailableSides.HasBoth
                    ? BlControlFactory.CreateBinauralTarget(requests)
                    : BlControlFactory.CreateMonauralTarget(SessionData.AvailableSides.ToSide(), requests);
                using (target)
                {
                    ThrowIfBLReturnsNull(target, "Target");
                    IControl control = BlControlFactory.CreateControl("ExternalDeviceControl", target);
                    ThrowIfBLReturnsNull(control, "ExternalDeviceControl");

                    _blExternalDeviceControl = (IExternalDeviceControl)control;
                }
            }

            return _blExternalDeviceControl;
        }

        private IFlowControl GetBlFlowControl()
        {
            // Unlike the device control, this one is created again whenever it is missing or
            // IsObjectValid reports false.
            if (_blFlowControl == null || !_blFlowControl.IsObjectValid())
            {
                var requests = new StringCollection();
                IControlTarget target = SessionData.AvailableSides.HasBoth
                    ? BlControlFactory.CreateBinauralTarget(requests)
                    : BlControlFactory.CreateMonauralTarget(SessionData.AvailableSides.ToSide(), requests);
                using (target)
                {
                    ThrowIfBLReturnsNull(target, "ControlTarget");

                    IFlowControl control =
                        (IFlowControl)BlControlFactory.CreateControl("ExternalDevicePairingControl", target);
                    ThrowIfBLReturnsNull(control, "ExternalDevicePairingControl");

                    _blFlowControl = control;
                }
            }

            return _blFlowControl;
        }

        /// <summary>
        /// When the pairing flow finishes, Changed is raised so that IsPaired, Code and Type are
        /// read again.
        /// </summary>
        private void FlowController_Finished(object sender, EventArgs e)
        {
            using (GetUpdater())
            {
                RaiseChanged();
            }
        }


        #endregion lower level
    }
}

/*
 * Provides feedback settings and operations for one slot on top of the "FeedbackControl" dynamic
 * data. The three ISidesBand properties expose bands only when the control has them. Minimizing
 * feedback goes straight to the active slot of each side's slot manager. Measuring feedback goes
 * through BL flow controls for two control names, created per Sides value, cached, and rebuilt
 * when the BL reports them invalid. The FlowController wrappers given to callers are cached per
 * Sides in a second pair of dictionaries and recreated once disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Flowcontrol;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Common;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class FeedbackData : DynamicData, IFeedbackData
    {
        #region Fields
        private const string ControlName = "FeedbackMeasurementControl";
        private const string EasyFitControlName = "EasyReduceFeedbackControl";

        private readonly SlotsData _slotsData;
        /// <summary>
        /// BL measurement flow controls keyed by Sides; the dictionary below holds the
        /// FlowController wrappers built around them.
        /// </summary>
        private readonly Dictionary<Sides, IFlowControl> _blFlowControls = new Dictionary<Sides, IFlowControl>();
        private readonly Dictionary<Sides, IFlowController> _flowControllers = new Dictionary<Sides, IFlowController>();

        /// <summary>
        /// The same pair of caches for the easy-fit control; both pairs are filled only on demand.
        /// </summary>
        private readonly Dictionary<Sides, IFlowControl> _blEasyFitFlowControls = new Dictionary<Sides, IFlowControl>();
        private readonly Dictionary<Sides, IFlowController> _easyFitFlowControllers = new Dictionary<Sides, IFlowController>();
        #endregion
        
        internal FeedbackData(SessionNode session, SlotId slotId)
            : base(session, slotId, "FeedbackControl", false)
        {
            _slotsData = (SlotsData)session.Fitting.Slots.Data;
        }

        protected override void DoDisposeManagedResources()
        {
            //We need to dispose all slotconcept object that we have created ourselves.
            foreach (IFlowControl control in _blFlowControls.Values)
            {
                control.Dispose();
            }
            // Clearing after disposing stops a later getter call from handing out a disposed
            // control.
            _blFlowControls.Clear();

            foreach (IFlowControl control in _blEasyFitFlowControls.Values)
            {
                control.Dispose();
            }
            _blEasyFitFlowControls.Clear();

            base.DoDisposeManagedResources();
        }

        #region IFeedbackData implementation
        public ISidesBand FeedbackCancelers
        {
            // Returns null rather than throwing when the control has no such band.
            get { return Has("AdaptiveFeedbackCanceler") ? this["AdaptiveFeedbackCanceler"] : null; }
        }

        public ISidesBand SafetyMargins
        {
            get { return Has("SafetyMargin") ? this["SafetyMargin"] : null; }
        }

        public ISidesBand ThresholdSources
        {
            get { return Has("ThresholdSource") ? this["ThresholdSource"] : null; }
        }

        public bool CanMinimizeFeedback(Sides sides)
        {
            Side side = sides.ToSide();
            // Left and Right ask the active slot of that side. Binaural needs both sides to answer
            // true and checks the right only if the left did. Any other value yields false.
            switch (side)
            {
                case Side.Left:
                case Side.Right:
                    // The slot is disposed as soon as its answer is read.
                    using (Evvonex.Bl.Fitting.Slotconceptmodel.ISlot slot = _slotsData.GetSlotManager(side).GetSlot(_slotsData.ActiveSlotName))
                        return slot.CanMinimizeFeedback();
                case Side.Binaural:
                    return CanMinimizeFeedback(Sides.Left) && CanMinimizeFeedback(Sides.Right);
                default:
                    return false;
            }
        }

        public bool MinimizeFeedback(Sides sides)
        {
            bool result = false;
            // The updater scope covers the whole call, including both recursive calls in the
            // binaural case.
            using (IDisposable updater = GetUpdater())
            {
                Side side = sides.ToSide();
                switch (side)
                {
                    case Side.Left:
                    case Side.Right:
                        using (Evvonex.Bl.Fitting.Slotconceptmodel.ISlot slot = _slotsData.GetSlotManager(side).GetSlot(_slotsData.ActiveSlotName))
                            result = slot.MinimizeFeedback();
                        break;
                    case Side.Binaural:
                        // Both sides are always attempted before combining, so a failure on the
                        // left does not skip the right. With left true and right false the result
                        // is false, and an unhandled side value leaves it false as well.
                        bool left = MinimizeFeedback(Sides.Left);
                        bool right = MinimizeFeedback(Sides.Right);
                        result = left && right;
                        break;
                }
            }
            return result;
        }

        public bool CanMeasureFeedback(Sides sides)
        {
            // Builds or reuses the BL flow control for these sides only to ask whether it can
            // supply a flow controller.
            return GetBlFlowControl(sides).HasFlowController();
        }

        public IFlowController GetDisposableFlowController(Sides sides)
        {
            // Example: the first call for Sides.Left builds and stores a wrapper, and later calls
            // return that same wrapper. Once a caller disposes it, the next call builds a new one.
            if (!_flowControllers.ContainsKey(sides) || _flowControllers[sides].IsDisposed)
            {
                _flowControllers[sides] = new FlowController(SessionData, GetBlFlowControl(sides).GetFlowController());
            }
            return _flowControllers[sides];
        }

        public IFlowController GetDisposableEasyFitFlowController(Sides sides)
        {
            if (!_easyFitFlowControllers.ContainsKey(sides) || _easyFitFlowControllers[sides].IsDisposed)
            {
                _easyFitFlowControllers[sides] = new FlowController(SessionData, GetBlEasyFitFlowControl(sides).GetFlowController());
            }
            return _easyFitFlowControllers[sides];
        }

        #endregion

        private IFlowControl GetDisposableBlFlowControl(Sides sides, string controlName)
        {
            StringCollection slotNames = _slotsData.AllSlotNames;
            // A value with both sides gets a binaural target, anything else a monaural target for
            // its single side; either target covers all slot names.
            using (IControlTarget target = sides.HasBoth ? BlControlFactory.CreateBinauralTarget(slotNames) : BlControlFactory.CreateMonauralTarget(sides.ToSide(), slotNames))
            {
                BaseData.ThrowIfBLReturnsNull(target, "ControlTarget");
                // The control is created while the target is still alive, and the target is
                // disposed when the using block ends. The returned control is kept in the callers'
                // caches and disposed with them.
                IFlowControl flowControl = (IFlowControl)BlControlFactory.CreateControl(controlName, target);
                BaseData.ThrowIfBLReturnsNull(flowControl, controlName);
                return flowControl;
            }
        }

        private IFlowControl GetBlFlowControl(Sides sides)
        {
            // A cached control that the BL has invalidated is logged, disposed and removed, so the
            // check below rebuilds it.
            if(_blFlowControls.ContainsKey(sides) && !_blFlowControls[sides].IsObjectValid())
            {
                Log.Warning("FeedbackData.GetBLFlowControl: BlFlowControl '{0}'/{1} was disposed by BL, refreshing...", ControlName, sides);
                _blFlowControls[sides].Dispose();
                _blFlowControls.Remove(sides);
            }
            
            if (!_blFlowControls.ContainsKey(sides))
            {
                _blFlowControls[sides] = GetDisposableBlFlowControl(sides, ControlName);
            }
            return _blFlowControls[sides];
        }

        private IFlowControl GetBlEasyFitFlowControl(Sides sides)
        {
            // Same refresh rule as GetBlFlowControl, applied to the easy-fit control name.
            if (_blEasyFitFlowControls.ContainsKey(sides) && !_blEasyFitFlowControls[sides].IsObjectValid())
            {
                Log.Warning("FeedbackData.GetBLFlowControl: BlFlowControl '{0}'/{1} was disposed by BL, refreshing...", EasyFitControlName, sides);
                _blEasyFitFlowControls[sides].Dispose();
                _blEasyFitFlowControls.Remove(sides);
            }

            if (!_blEasyFitFlowControls.ContainsKey(sides))
            {
                _blEasyFitFlowControls[sides] = GetDisposableBlFlowControl(sides, EasyFitControlName);
            }
            return _blEasyFitFlowControls[sides];
        }
    }
}

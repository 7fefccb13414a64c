/*
 * Wraps a dynamic data object for the indicator control and pairs it with a second dynamic data
 * object for the demonstration, which is created from its own name. Change notifications from the
 * demonstration object are raised again as this object's own Changed event, so a listener
 * subscribed here also hears about demonstration changes. Disposal removes that forwarding.
 */
using System;

using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade;


namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <summary>
    ///   Provides information about <see cref="BLFacade.V01.FeatureStatus"/> and demonstration of available indicators.
    /// </summary>
    /// 
    internal class IndicatorsData : DynamicData, IIndicatorsData
    {
        private readonly IDynamicData _demonstrateIndicators;


        internal IndicatorsData(SessionNode session, string controlName, string demoName)
            : base(session, SlotId.Unknown, controlName, false)
        {
            _demonstrateIndicators = new DynamicData(session, SlotId.Unknown, demoName, false);
            _demonstrateIndicators.Changed += DemonstrateIndicators_Changed;
        }



        #region overriden BaseData methods

        protected override void DoDisposeManagedResources()
        {
            _demonstrateIndicators.Changed -= DemonstrateIndicators_Changed;
            base.DoDisposeManagedResources();
        }

        #endregion



        #region IIndicatorsData Members

        #region properties

        public override bool IsAvailable
        {
            // Availability needs both the base check and at least one id in IdList. An empty list
            // reports unavailable even when the base reports available.
            get { return base.IsAvailable && IdList.Count > 0; }
        }

        public IDynamicData Demonstrate
        {
            get { return _demonstrateIndicators; }
        }

        #endregion

        #endregion



        #region event handlers

        private void DemonstrateIndicators_Changed(object sender, EventArgs e)
        {
            // The sender is passed on unchanged, so listeners see the demonstration object as the
            // source.
            this.RaiseChanged(sender, e);
        }

        #endregion
    }
}

/*
 * Reports the state of the hearing instrument on one fixed side by reading the session's per-side
 * product info and its sets of connected and writable sides. The session's
 * HearingInstrumentsChanged event is forwarded as this object's Changed event. The effects data is
 * created on first request from the instrument's effect map and forwards its changes the same way.
 * Disposal detaches these handlers and the connection handler and disposes the effects data, and
 * most members check for disposal through ThrowIfDisposed.
 */
using System;

using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Localization;
using Evvonex.Bl.DspConnections.Connection;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Gui.Common;


namespace Evvonex.Gui.BLFacade.V01.Data
{
   
    /// <summary>
    ///   Provides information about a hearing instrument attached on a side.
    /// </summary>
   
    internal class InstrumentData : BaseData, IInstrumentDataInternal, IEffectsDataCreator
    {
        private readonly Side _side;
        private readonly ConnectionData _connectionData;
        private InstrumentEffectsData _instrumentEffectsData;



        internal InstrumentData(SessionNode session, Side side)
            : base(session)
        {
            _side = side;
            // The cast requires the session's connection data to be a ConnectionData; any other
            // type throws InvalidCastException here.
            _connectionData = (ConnectionData)session.Connection.Data;

            this.SessionData.HearingInstrumentsChanged += base.RaiseChanged;
            _connectionData.Changed += ConnectionData_Changed;
        }



       #region overriden BaseData methods

        protected override void DoDisposeManagedResources()
        {
            if (_instrumentEffectsData != null)
            {
                // The handler is detached before disposal so the disposed effects object can no
                // longer raise this object's Changed event.
                _instrumentEffectsData.Changed -= base.RaiseChanged;
                BaseData.DisposeSafely(ref _instrumentEffectsData);
            }

            this.SessionData.HearingInstrumentsChanged -= base.RaiseChanged;
            _connectionData.Changed -= ConnectionData_Changed;
            base.DoDisposeManagedResources();
        }

        #endregion

        
       #region IInstrumentData Members

       #region properties

        public bool IsAvailable
        {
            get
            {
                ThrowIfDisposed();
                // An instrument counts as available exactly when the session holds product info
                // for this side.
                return this.SessionData.BlProductInfos[_side] != null;
            }
        }


        public bool IsConnected
        {
            get
            {
                ThrowIfDisposed();
                // The single side is cast to the Sides flag type so it can be tested against the
                // set of connected sides.
                return this.SessionData.ConnectedSides.Contains((Sides)_side);
            }
        }


        public bool IsWritable
        {
            get
            {
                ThrowIfDisposed();
                return this.SessionData.WritableSides.Contains((Sides)_side);
            }
        }

        public Token MarketingFamily
        {
            get
            {
                ThrowIfDisposed();
                IProductInfo productInfo = this.SessionData.BlProductInfos[_side];
                if (productInfo == null)
                {
                    // Without product info there is nothing to name, so reading this property for
                    // an empty side throws instead of returning a blank token.
                    throw new InvalidOperationException(String.Format("No HI on the {0} side!", _side));
                }
                return TranslationHelper.GetToken(productInfo.GetMarketingFamily());
            }
        }


        public Token MarketingName
        {
            get
            {
                ThrowIfDisposed();
                IProductInfo productInfo = this.SessionData.BlProductInfos[_side];
                if (productInfo == null)
                {
                    throw new InvalidOperationException(String.Format("No HI on the {0} side!", _side));
                }
                return TranslationHelper.GetToken(productInfo.GetMarketingName());
            }
        }


        public string SerialNumber
        {
            get
            {
                ThrowIfDisposed();
                String result;

                // The serial number comes from a product info object fetched through the
                // connection data, not the session's cached one, and the using block disposes it
                // once the number is read.
                using (IProductInfo productInfo = _connectionData.GetDisposableBlProductInfo(_side))
                {
                    String serialNumber = productInfo.GetSerialNumber();
                    // A null or empty serial number is shown as the n-dash separator text rather
                    // than as an empty string.
                    result = String.IsNullOrEmpty(serialNumber) ? Tokens.SEPARATOR_NDASH.Text : serialNumber;
                }

                return result;
            }
        }

        public IInstrumentEffectsData Effects
        {
            get
            {
                if (_instrumentEffectsData == null)
                {
                    // The effects data is created once and cached. The effect map of this side's
                    // instrument is read at that moment, and later calls return the same object.
                    _instrumentEffectsData = new InstrumentEffectsData(
                                                        this.SessionData,
                                                        this.SessionData.GetBlHearingInstrument(_side).GetEffectMap(),
                                                        _side);
                    _instrumentEffectsData.Changed += base.RaiseChanged;
                }

                return _instrumentEffectsData;
            }
        }

        #endregion

        #endregion



        #region event handlers

        private void ConnectionData_Changed(object sender, EventArgs e)
        {
        }

        #endregion

        #region IEffectsDataCreator Members

        IEffectsData IEffectsDataCreator.CreateEffectsData(Side side)
        {
            return null;
        }

        ISlotSideEffectsData IEffectsDataCreator.CreateSlotSideEffectsData(Side side)
        {
            return null;
        }

        #endregion
    }
}

/*
 * Wraps the state information of the end-session flow so that the password expiry date it shows
 * comes from the end-session flow object. The constructor reads the expiry date once and builds a
 * label-and-date token. DoGetDisposableStateInformation then wraps the base class result in a
 * private decorator. The decorator forwards every member to the inner information except two:
 * InformationList, which writes that token into the expiry-date band, and ActionList, which is
 * always empty. Events and disposal also go to the inner object.
 */
using System;
using System.Collections.Generic;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Flowcontroller;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Convert=Evvonex.Gui.BLFacade.V01.Convert;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class EndSessionFlowController : FlowController
    {
        /// <summary>
        /// Built once in the constructor, so the expiry date is fixed for the lifetime of this
        /// controller.
        /// </summary>
        private readonly Token _edToken;
        public EndSessionFlowController(SessionData sessionData, Evvonex.Flowcontroller.IFlowController disposableFlowController, IEndSessionFlow endSessionFlow)
            : base(sessionData, disposableFlowController)
        {
            string expirationDate = Convert.Date(endSessionFlow.GetPasswordExpirationDate());
            _edToken = Token.MergeWithColon(Gui.Common.Tokens.LBL_PWD_EXPIRY_DATE, expirationDate);
        }

        protected override IFlowInformation DoGetDisposableStateInformation()
        {
            var data = base.DoGetDisposableStateInformation();
            // Disposing the wrapper disposes the base information it holds, so callers only have
            // to dispose the returned object.
            data = new EndSessionFlowInformation(data, _edToken);
            return data;
        }

        private class EndSessionFlowInformation : IFlowInformation
        {
            private IFlowInformation _data;
            private Token _expirationDateToken;

            public EndSessionFlowInformation(IFlowInformation data, Token expirationDateToken)
            {
                _data = data;
                _expirationDateToken = expirationDateToken;
            }

            #region IFlowInformation implementation

            public bool IsReadOnly
            {
                get { return _data.IsReadOnly; }
            }

            public bool HasProgress
            {
                get { return _data.HasProgress; }
            }

            public int ProgressPercent
            {
                get { return _data.ProgressPercent; }
            }

            public List<Token> InformationIdList
            {
                get { return _data.InformationIdList; }
            }

            public InformationType GetInformationType(string id)
            {
                return _data.GetInformationType(id);
            }

            public Token GetInformationName(string id)
            {
                return _data.GetInformationName(id);
            }

            public Token? GetInformationValue(string id)
            {
                return _data.GetInformationValue(id);
            }

            public List<ISingleGroupBand> InformationList
            {
                get
                {
                    //Overwrite the expiration date with a new value
                    List<ISingleGroupBand> list = _data.InformationList;
                    // The loop does not stop at the first match, so every band with this Id gets
                    // the token. The name is written again on each read of the property.
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The cast below assumes a matching band is a SingleGroupBand; any other
                        // implementation makes the getter throw InvalidCastException.
                        if (list[i].Id == "ID_ENDSESSION_INFO_PASSWORD_EXPIRY_DATE")
                        {
                            ((SingleGroupBand)list[i]).Group.Name = _expirationDateToken;
                        }
                    }

                    return list;
                }
            }

            public List<ISingleGroupBand> DecisionList
            {
                get { return _data.DecisionList; }
            }

            public List<ISingleGroupBand> ActionList
            {
                // A new empty list on every read, so no actions are offered whatever the inner
                // information holds, and changes to the returned list are not kept.
                get { return new List<ISingleGroupBand>(); }
            }

            public event EventHandler ProgressChanged
            {
                // Handlers are attached to the inner object directly, so they are raised with
                // whatever sender the inner object supplies.
                add { _data.ProgressChanged += value; }
                remove { _data.ProgressChanged -= value; }
            }

            public event EventHandler DecisionChanged
            {
                add { _data.DecisionChanged += value; }
                remove { _data.DecisionChanged -= value; }
            }

            public event EventHandler InformationListChanged
            {
                add { _data.InformationListChanged += value; }
                remove { _data.InformationListChanged -= value; }
            }

            public event EventHandler Changed
            {
                add { _data.Changed += value; }
                remove { _data.Changed -= value; }
            }

            #endregion

            #region IDisposable implementation

            public void Dispose()
            {
                // After this the inner information is disposed, so the wrapper must not be used
                // again.
                _data.Dispose();
            }

            #endregion
        }
    }
}

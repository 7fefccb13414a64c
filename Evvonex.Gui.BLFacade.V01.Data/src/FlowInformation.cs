/*
 * Wraps a business-layer flow information object, general or per side, for the GUI. Actions run
 * through ActionManager via the nested adapter, while progress, information entries and decision
 * groups are read from the wrapped object. The information lists are built lazily and cached until
 * the business layer reports a changed id list, whereas the decision list is rebuilt on every
 * read. Each decision group is a selectable Group whose StateChanged handler writes the user's
 * choice back and then calls DoAfterUpdateBandState. Four business-layer events are re-raised with
 * this object as sender; disposal unsubscribes them and disposes the wrapped object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Flowcontroller;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01.Data {
    internal class FlowInformation: ActionManager, IFlowInformation {

        /// <summary>
        /// Adapter giving ActionManager id-based access to the wrapped object's actions. It never
        /// disposes that object.
        /// </summary>
        private class ActionManagerFacade: ActionManager.IBLWrapper {

            readonly IFlowBaseInformation _flowInformation;

            public ActionManagerFacade(IFlowBaseInformation flowInformation) {
                _flowInformation=flowInformation;
            }

            public StringCollection GetActionIdList() {
                return _flowInformation.GetActionIdList();
            }

            public bool HasAction(string id) {
                return _flowInformation.HasAction(id);
            }

            public bool CanExecute(string id) {
                return _flowInformation.CanExecute(id);
            }

            public bool Execute(string id) {
                return _flowInformation.Execute(id);
            }

        }

        /// <summary>
        /// Owned and disposed by this wrapper. Its runtime type decides which of the two typed
        /// views at the end of the class is non-null.
        /// </summary>
        private IFlowBaseInformation _flowInformation;
        /// <summary>
        /// Groups from the most recent DecisionList read, kept so their StateChanged handlers can
        /// be removed on disposal.
        /// </summary>
        private List<ISingleGroupBand> _decisionList;
        /// <summary>
        /// Lazy caches: null until first read, and set back to null when the business layer reports
        /// a changed information id list.
        /// </summary>
        private List<ISingleGroupBand> _informationList;
        private List<Token> _informationIdList;

        public FlowInformation(SessionData sessionData, IFlowBaseInformation disposableFlowInformation)
            : base(sessionData, new ActionManagerFacade(disposableFlowInformation)) {
            _flowInformation=disposableFlowInformation;
            // The events live on the two derived interfaces, not on the base one, so the object is
            // subscribed through whichever interface it implements. If it implements both, only
            // the IFlowInformation branch runs; if it implements neither, no events are forwarded.
            if(disposableFlowInformation is Evvonex.Flowcontroller.IFlowInformation) {
                BlFlowInformation.ProgressChanged+=OnFlowInformation_ProgressChanged;
                BlFlowInformation.InformationIdListChanged+=BlFlowInformation_InformationIdListChanged;
                BlFlowInformation.DecisionChanged+=BlFlowInformation_DecisionChanged;
                BlFlowInformation.Changed+=BlFlowInformation_Changed;
            }
            else if(disposableFlowInformation is Evvonex.Flowcontroller.IFlowSideInformation) {
                BlFlowSideInformation.ProgressChanged+=OnFlowInformation_ProgressChanged;
                BlFlowSideInformation.InformationIdListChanged+=BlFlowInformation_InformationIdListChanged;
                BlFlowSideInformation.DecisionChanged+=BlFlowInformation_DecisionChanged;
                BlFlowSideInformation.Changed+=BlFlowInformation_Changed;
            }
        }

        protected override void DoDisposeManagedResources() {
            // Unhooks the groups from the last DecisionList read before dropping them, so they no
            // longer call back into this object.
            if(_decisionList!=null) {
                foreach(SingleGroupBand item in _decisionList) {
                    item.Group.StateChanged-=Band_StateChanged;
                }
                _decisionList.Clear();
                _decisionList=null;
            }
            // Checks the two typed views in the same order as the constructor, so the handlers
            // removed are exactly the ones that were added.
            if(BlFlowInformation!=null) {
                BlFlowInformation.ProgressChanged-=OnFlowInformation_ProgressChanged;
                BlFlowInformation.InformationIdListChanged-=BlFlowInformation_InformationIdListChanged;
                BlFlowInformation.DecisionChanged-=BlFlowInformation_DecisionChanged;
                BlFlowInformation.Changed-=BlFlowInformation_Changed;
            }
            else if(BlFlowSideInformation!=null) {
                BlFlowSideInformation.ProgressChanged-=OnFlowInformation_ProgressChanged;
                BlFlowSideInformation.InformationIdListChanged-=BlFlowInformation_InformationIdListChanged;
                BlFlowSideInformation.DecisionChanged-=BlFlowInformation_DecisionChanged;
                BlFlowSideInformation.Changed-=BlFlowInformation_Changed;
            }
            // Disposing the wrapper therefore disposes the business-layer object too; the field is
            // cleared, and members that read it cannot be used afterwards.
            _flowInformation.Dispose();
            _flowInformation=null;
            base.DoDisposeManagedResources();
        }

        public bool IsReadOnly {
            get {
                return BlFlowBaseInformation.IsReadOnly();
            }
        }

        public bool HasProgress {
            get {
                return BlFlowBaseInformation.HasProgress();
            }
        }

        /// <summary>
        /// Returns 0 when the flow reports no progress; the business layer is asked for a
        /// percentage only when it has one.
        /// </summary>
        public int ProgressPercent {
            get {
                if(!HasProgress) {
                    return 0;
                }
                return BlFlowBaseInformation.GetProgressPercent();
            }
        }

        /// <summary>
        /// Built once from the id list and then cached. Ids of type UnknownItem are skipped, and
        /// every other id becomes a single group whose last argument is the type name as text. For
        /// example, ids a and b with b unknown give one group, for a.
        /// </summary>
        public virtual List<ISingleGroupBand> InformationList {
            get {
                if(_informationList==null) {
                    _informationList=new List<ISingleGroupBand>();
                    var idList=BlFlowBaseInformation.GetInformationIdList();
                    foreach(string id in idList) {
                        if(GetInformationType(id)!=InformationType.UnknownItem){
                             _informationList.Add(
                                new SingleGroupBand(new Group(id, String.Empty, true, null, true, false, GetInformationType(id).ToString())));
                        }
                    }
                }
                return _informationList;
            }
        }

        /// <summary>
        /// Unlike InformationList, this keeps every id, unknown types included, each turned into a
        /// translation token; three ids give three tokens.
        /// </summary>
        public List<Token> InformationIdList {
            get {
                if(_informationIdList==null) {
                    _informationIdList=new List<Token>();
                    foreach(var key in BlFlowBaseInformation.GetInformationIdList()) {
                        _informationIdList.Add(TranslationHelper.GetToken(key));
                    }
                }
                return _informationIdList;
            }
        }

        public InformationType GetInformationType(string id) {
            return BlFlowBaseInformation.GetInformationType(id);
        }

        /// <summary>
        /// Untranslated value text, exposed so subclasses can work with the raw string.
        /// </summary>
        protected string GetInformationValueRaw(string key) {
            return BlFlowBaseInformation.GetInformationValue(key);
        }
        
        /// <summary>
        /// Returns null for a null or empty value; otherwise the value is translated into a token.
        /// </summary>
        public Token? GetInformationValue(string key) {
            var value=GetInformationValueRaw(key);
            if(!String.IsNullOrEmpty(value)) {
                return TranslationHelper.GetToken(value);
            }
            return null;
        }

        /// <summary>
        /// The key itself is translated to serve as the display name; the business layer is not
        /// called.
        /// </summary>
        public Token GetInformationName(string key) {
            return TranslationHelper.GetToken(key);
        }

        /// <summary>
        /// Rebuilt on every read into the same List instance, which is cleared or created and then
        /// refilled from the current decision ids, so a list returned earlier changes along with
        /// it.
        /// </summary>
        public virtual List<ISingleGroupBand> DecisionList {
            get {
                if(_decisionList==null) {
                    _decisionList=new List<ISingleGroupBand>();
                }
                else {
                    _decisionList.Clear();
                }

                foreach(string groupId in BlFlowBaseInformation.GetDecisionIdList()) {

                    // Create a new group, add items and select the current items
                    bool isMultiSelectionAllowed=BlFlowBaseInformation.IsMultiSelectionAllowed(groupId);
                    // The group's items come from the choice id list. The loop below reads that
                    // list again and indexes Items by position, so both reads must return the
                    // choices in the same order.
                    var singleGroup=new SingleGroupBand(new Group(groupId, String.Empty, true, BlFlowBaseInformation.GetChoiceIdList(groupId), true, isMultiSelectionAllowed, ""));
                    var selectedChoiceIds=new List<string>();
                    int index=0;
                    foreach(string choiceId in BlFlowBaseInformation.GetChoiceIdList(groupId)) {
                        if(BlFlowBaseInformation.IsChoiceIdSelected(groupId, choiceId)) {
                            selectedChoiceIds.Add(choiceId);
                        }
                        // An item is enabled only when the business layer allows that choice to be
                        // selected.
                        singleGroup.Group.Items[index++].IsEnabled=BlFlowBaseInformation.CanSelectChoiceId(groupId, choiceId);
                    }
                    // A multi-selection group gets the full selected set. A single-selection group
                    // gets only the first selected choice, or nothing if none is selected; for
                    // example, choices x, y and z with y and z selected give SelectedItemId y.
                    if(isMultiSelectionAllowed) {
                        singleGroup.Group.SelectedItemIds=selectedChoiceIds;
                    }
                    else if(selectedChoiceIds.Count>0) {
                        singleGroup.Group.SelectedItemId=selectedChoiceIds[0];
                    }
                    // Subscribed after the initial selection is set, so setting it cannot trigger
                    // Band_StateChanged and write back.
                    singleGroup.Group.StateChanged+=Band_StateChanged;

                    // Add the new group
                    _decisionList.Add(singleGroup);
                }

                return _decisionList;
            }
        }

        /// <summary>
        /// Writes a user change back to the business layer, reading the multi-selection flag from
        /// the business layer rather than from the group. With multi-selection, each item is
        /// selected or deselected to match IsSelected; for example, x selected and y not gives
        /// SelectChoiceId(x) and DeselectChoiceId(y). Otherwise only the group's single selected id
        /// is passed to SelectChoiceId.
        /// </summary>
        private void Band_StateChanged(object sender, EventArgs e) {
            var group=(Group)sender;
            bool isMultiSelectionAllowed=BlFlowBaseInformation.IsMultiSelectionAllowed(group.Id);
            if(isMultiSelectionAllowed) {
                foreach(var item in group.Items) {
                    if(item.IsSelected) {
                        BlFlowBaseInformation.SelectChoiceId(group.Id, item.Id);
                    }
                    else {
                        BlFlowBaseInformation.DeselectChoiceId(group.Id, item.Id);
                    }
                }
            }
            else {
                string selectedItemId=group.SelectedItemId;
                BlFlowBaseInformation.SelectChoiceId(group.Id, selectedItemId);
            }
            DoAfterUpdateBandState(group);
        }

        /// <summary>
        /// Subclass hook, called with the changed group after each write-back; it does nothing
        /// here.
        /// </summary>
        public virtual void DoAfterUpdateBandState(Group group) {
        }

        #region SnapEvent implementation
        /// <summary>
        /// Handler list for ProgressChanged; the four events in this region use the same
        /// CompareExchange retry loop to add and remove handlers.
        /// </summary>
        private EventHandler mProgressChangedHandler;

        /// <summary>
        /// Event sink for IFlowInformation.ProgressChanged event.
        /// </summary>
        public event EventHandler ProgressChanged {
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mProgressChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mProgressChangedHandler,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mProgressChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mProgressChangedHandler,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }
        /// <summary>
        /// Handler list for DecisionChanged, raised when the business layer reports a decision
        /// change.
        /// </summary>
        private EventHandler mDecisionChangedHandler;

        /// <summary>
        /// Invoked when something within the decision nodes has changed.
        /// </summary>
        public event EventHandler DecisionChanged {
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mDecisionChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mDecisionChangedHandler,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mDecisionChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mDecisionChangedHandler,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }

        /// <summary>
        /// Handler list for InformationListChanged, raised after the information caches have been
        /// dropped.
        /// </summary>
        private EventHandler mInformationListChangedHandler;

        /// <summary>
        /// Invoked when the information list has changed.
        /// </summary>
        public event EventHandler InformationListChanged {
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mInformationListChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mInformationListChangedHandler,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mInformationListChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mInformationListChangedHandler,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }

        /// <summary>
        /// Handler list for Changed, forwarded from the business layer's Changed event.
        /// </summary>
        private EventHandler mChangedHandler;

        /// <summary>
        /// Invoked when something within the flow information has changed.
        /// </summary>
        public event EventHandler Changed {
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mChangedHandler,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mChangedHandler;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mChangedHandler,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }
        #endregion // SnapEvent implementation

        /// <summary>
        /// Re-raised with this wrapper as sender and empty arguments, so the business layer's
        /// sender and arguments are not passed on.
        /// </summary>
        private void BlFlowInformation_DecisionChanged(object sender, EventArgs e) {
            if(mDecisionChangedHandler!=null) {
                mDecisionChangedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both caches are dropped before subscribers are notified, so a handler that reads
        /// InformationList or InformationIdList gets freshly built lists.
        /// </summary>
        private void BlFlowInformation_InformationIdListChanged(object sender, EventArgs e) {
            _informationIdList=null;
            _informationList=null;
            if(mInformationListChangedHandler!=null) {
                mInformationListChangedHandler(this, EventArgs.Empty);
            }
        }

        private void OnFlowInformation_ProgressChanged(object sender, EventArgs e) {
            if(mProgressChangedHandler!=null) {
                mProgressChangedHandler(this, EventArgs.Empty);
            }
        }

        private void BlFlowInformation_Changed(object sender, EventArgs e) {
            if(mChangedHandler!=null) {
                mChangedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null when the wrapped object does not implement this interface, and after disposal.
        /// </summary>
        private Evvonex.Flowcontroller.IFlowInformation BlFlowInformation {
            get {
                return _flowInformation as Evvonex.Flowcontroller.IFlowInformation;
            }
        }

        private Evvonex.Flowcontroller.IFlowSideInformation BlFlowSideInformation {
            get {
                return _flowInformation as Evvonex.Flowcontroller.IFlowSideInformation;
            }
        }

        /// <summary>
        /// Base view used by every query here; null after disposal.
        /// </summary>
        private IFlowBaseInformation BlFlowBaseInformation {
            get {
                return _flowInformation;
            }
        }

    }
}

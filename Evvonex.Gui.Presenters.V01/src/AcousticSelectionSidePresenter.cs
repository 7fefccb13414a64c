using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Presenter for acoustic selection side tab's user control.
    /// </summary>
    public class AcousticSelectionSidePresenter : BasePresenter, ISideAware
    {
        private new Evvonex.Gui.Views.V01.Types.IAcousticSelectionSideView View { get { return (Evvonex.Gui.Views.V01.Types.IAcousticSelectionSideView)base.View; } }
        #region Members

        // Maximum options used
        private const int MaxOptions = 4;

        // Label list
        private List<ILabel> _labels = new List<ILabel>();

        // Label list (single)
        private List<ILabel> _singleItems = new List<ILabel>();

        // Option list
        private List<ISelectOne> _options = new List<ISelectOne>();

        // Label dictionary
        private Dictionary<string, ILabel> _labelsById = new Dictionary<string, ILabel>();

        // Option dictionary
        private Dictionary<string, ISelectOne> _optionsById = new Dictionary<string, ISelectOne>();

        // Acoustics
        private IAcoustics _acoustics;

        // Synchronizes updates on views.
        private readonly Gate _gate = new Gate();

        #region Wizard generics
        // Session Light.
        private ISessionLight _sessionLight;

        // Is used in wizard mode.
        private bool _isWizardContent;

        // Is editable.
        private bool _isEditable;

        #endregion

        /// <summary>
        /// Fits audiometric threshold tab's user control.
        /// </summary>
        public ILabel lablOption1;

        /// <summary>
        /// fits audiometric threshold tab's user control.
        /// </summary>
        public ILabel lablOption2;

        /// <summary>
        /// fits audiometric threshold tab's user control.
        /// </summary>
        public ILabel lablOption3;

        /// <summary>
        /// fits audiometric threshold tab's user control.
        /// </summary>
        public ILabel lablOption4;

        /// <summary>
        /// Enables presenter to display a single item.
        /// </summary>
        public ILabel lablSingleItem1;

        /// <summary>
        /// Enables presenter to display a single item.
        /// </summary>
        public ILabel lablSingleItem2;

        /// <summary>
        /// Enables presenter to display a single item.
        /// </summary>
        public ILabel lablSingleItem3;

        /// <summary>
        /// Enables presenter to display a single item.
        /// </summary>
        public ILabel lablSingleItem4;

        /// <summary>
        /// Fits audiometric threshold tab's user control.
        /// </summary>
        public ISelectOne sel1Option1;

        /// <summary>
        /// Fits audiometric threshold tab's user control.
        /// </summary>
        public ISelectOne sel1Option2;

        /// <summary>
        /// Fits audiometric threshold tab's user control.
        /// </summary>
        public ISelectOne sel1Option3;

        /// <summary>
        /// Fits audiometric threshold tab's user control.
        /// </summary>
        public ISelectOne sel1Option4;

        #endregion

        #region Overriden methods

        protected override void OnActivate()
        {
            base.OnActivate();

            // Clear nodes so that audiogram have only requested side data
            DiscardSession();

            // Acoustics are taken only when this side is available. Otherwise the earlier value,
            // or null, stays in place, and Update hides every row when it is null.
            if (Session.AvailableSides.Contains((Sides)Side))
            {
                _acoustics = Session[Side].Acoustics;
            }

            Update();
        }

        protected override void OnDeactivate()
        {
            // Info tokens are cleared on all four labels, so DoInitialize must have run before
            // this.
            for (int index = 0; index < MaxOptions; index++)
            {
                View.SetInfoToken(_labels[index], null);
            }

            _acoustics = null;

            base.OnDeactivate();
        }

        /// <summary>
        /// Configures to retrieve session data on demand, when <see cref="ISession"/> is not valid.
        /// </summary>
        /// <param name="sessionLight">The session light.</param>
        public void Configure(ISessionLight sessionLight)
        {
            _sessionLight = sessionLight;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>
        /// The session.
        /// </value>
        protected new ISessionLight Session
        {
            // The session set through Configure takes priority over the base session.
            get { return _sessionLight ?? (ISessionLight)base.Session; }
        }

        /// <summary>
        /// Side.
        /// </summary>
        public Side Side { get; set; }

        /// <summary>
        /// We are in a wizard.
        /// </summary>
        public bool IsWizardContent
        {
            get
            {
                return _isWizardContent;
            }
            set
            {
                if (value != _isWizardContent)
                {
                    _isWizardContent = value;
                    Update();
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Update presenter.
        /// </summary>
        public void Update()
        {
            // The gate blocks re-entry. Setting SelectedIndex during Update raises
            // SelectionChanged, which calls Update again.
            if (_gate.IsGuarded)
            {
                return;
            }

            using (_gate.GetGuard())
            {
                // The id maps are rebuilt from scratch on every update. Add throws on a duplicate
                // id in IdList.
                _labelsById.Clear();
                _optionsById.Clear();

                int row = 0;
                int index = 0;

                if (_acoustics != null)
                {
                    _isEditable = _acoustics.Data.IsEditable;

                    StringCollection idList = _acoustics.Data.IdList;
                    // Each id takes the next of the four rows. An IdList longer than MaxOptions
                    // would go out of range on _options.
                    foreach (string key in idList)
                    {
                        ISelectOne options = _options[row];
                        ILabel label = _labels[row];
                        ILabel singleItem = _singleItems[row];
                        label.Token = _acoustics.Data.NameList[index];
                        var infoToken = _acoustics.Data.GetStateInfo(key);
                        View.SetInfoToken(label, infoToken);
                        index++;

                        _labelsById.Add(key, label);

                        _optionsById.Add(key, options);

                        options.Tag = key;

                        View.SetRecommendationType(row, Side, AcousticRecommendationType.None, _isEditable);
                        // With more than one state the row shows a selector filled with the
                        // states, their ratings and the recommended default. With exactly one
                        // state it shows a plain label instead. With no states the label is shown
                        // and nothing else is changed.
                        if (_acoustics.Data.GetStates(key).Count > 1)
                        {
                            options.Items.Clear();

                            int stateCount = _acoustics.Data.GetStates(key).Count;
                            for (int stateIndex = 0; stateIndex < stateCount; stateIndex++)
                            {
                                Token state = _acoustics.Data.GetStates(key)[stateIndex];
                                options.Items.AddToken(state);
                                AcousticsRating rating = _acoustics.Data.GetRating(_acoustics.Data.IdList.IndexOf(key), stateIndex);
                                View.SetRecommendationRating(row, Side, stateIndex, rating);
                            }

                            foreach (var item in options.Items)
                            {
                                item.Enabled = _isEditable;
                            }

                            if (_acoustics.Data.GetRecommendedStateIndex(key) >= 0)
                            {
                                View.SetRecommendationType(row, Side, AcousticRecommendationType.Recommended, _isEditable);
                                options.Items[_acoustics.Data.GetRecommendedStateIndex(key)].IsDefault = true;
                            }

                            // This test can never be true here, because this branch needs more
                            // than one state.
                            if (_acoustics.Data.GetStates(key).Count == 1)
                            {
                                View.SetRecommendationType(row, Side, AcousticRecommendationType.Limited, false);
                            }

                            options.SelectedIndex = _acoustics.Data.GetStateIndex(key);
                            options.Visible = true;
                            singleItem.Visible = false;
                        }
                        else if (_acoustics.Data.GetStates(key).Count == 1)
                        {
                            options.Visible = false;
                            singleItem.Visible = true;
                            singleItem.Token = _acoustics.Data.GetStates(key)[0];
                        }

                        label.Visible = true;
                        row++;
                    }
                }

                // Rows left without an id are hidden. For example, two ids hide rows 3 and 4; null
                // acoustics hide all four.
                while (row < MaxOptions)
                {
                    View.SetInfoToken(_labels[row], null);
                    _labels[row].Visible = false;

                    _options[row].Visible = false;

                    _singleItems[row].Visible = false;
                    row++;
                }
            }
        }

        /// <summary>
        /// Gets the exit dialog.
        /// </summary>
        /// <returns>
        /// exit dialog information.
        /// </returns>
        public AcousticsConsequence GetExitDialog()
        {
            // Both this method and ApplyResolution need acoustics to be set, which happens only
            // while active on an available side.
            return _acoustics.Data.GetConsequence();
        }

        /// <summary>
        /// Applies resolution setback.
        /// </summary>
        /// <param name="resolution">resolution setback.</param>
        /// <returns>
        /// <see langword="true"/> if succeeded; otherwise, <see langword="false"/>.
        /// </returns>
        public bool ApplyResolution(AcousticsResolution resolution)
        {
            return _acoustics.Data.ApplyResolution(resolution);
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // The list order, option 1 to 4, matches the row index that Update and the view calls
            // use.
            _labels.Add(lablOption1);
            _labels.Add(lablOption2);
            _labels.Add(lablOption3);
            _labels.Add(lablOption4);

            _options.Add(sel1Option1);
            _options.Add(sel1Option2);
            _options.Add(sel1Option3);
            _options.Add(sel1Option4);

            _singleItems.Add(lablSingleItem1);
            _singleItems.Add(lablSingleItem2);
            _singleItems.Add(lablSingleItem3);
            _singleItems.Add(lablSingleItem4);

            sel1Option1.SelectionChanged += Sel1Option_SelectionChanged;
            sel1Option2.SelectionChanged += Sel1Option_SelectionChanged;
            sel1Option3.SelectionChanged += Sel1Option_SelectionChanged;
            sel1Option4.SelectionChanged += Sel1Option_SelectionChanged;
        }

        protected override void DoDisposeManagedResources()
        {
            _labels.Clear();
            _labelsById.Clear();
            _options.Clear();
            _optionsById.Clear();
            _singleItems.Clear();
            _acoustics = null;

            base.DoDisposeManagedResources();
        }

        private void Sel1Option_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ISelectOne options = (ISelectOne)sender;
            string id = (string)options.Tag;

            // Only a real change made by the user is stored. A cleared selection (-1) or the
            // current index is ignored, and this also screens out the echo from Update setting
            // SelectedIndex.
            if (options.SelectedIndex >= 0 && options.SelectedIndex != _acoustics.Data.GetStateIndex(id))
            {
                _acoustics.Data.SetStateIndex(id, options.SelectedIndex);
                Update();
                //Headset acoustic mode list does not follow the results of an Adaptive Fitting
                base.Session.TransactionManager.Data.Reset();
            }
        }

        #endregion

    }
}

namespace Evvonex.Mn.Controller.V01
{
    using System;
    using System.Collections.Generic;
    using Evvonex.Common;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.Common.WinForms;
    using Evvonex.Gui.Presenters;
    using NoahUserPreferences = Evvonex.Gui.BLFacade.V01.NoahUserPreferences;
    using Data = Evvonex.Gui.BLFacade.V01.Data;

    using Evvonex.Localization;

    public sealed partial class GroupDetection : IGroupDetection, IDisposable
    {
        private const int _minCategoryNumber = 0;

        private EventHandler _detectionStarted;
        private EventHandler<DetectionProgressEventArgs> _detectionProgress;
        private EventHandler<DetectionCompleteEventArgs> _detectionCompleted;
        private EventHandler _detectionAborted;
        private EventHandler<ResolveConflictEventArgs> _resolvingConflict;
        private EventHandler _programmingChannelConfigurationChanged;
        private EventHandler<ModuleSelectionConflictEventArgs> _moduleSelectionConflictHandler;
        private bool _detectionIsInProgress;
        private bool _detectionHasBeenCanceled;
        private int _maxCategoryNumber;
        private readonly Presenter _presenter;
        private readonly IFittingModuleNavigator _fittingModuleNavigator;
        private FittingModule _fittingModule;
        private List<HiGroup> _groups;
        private List<HiGroup> _otherGroups;
        private Dictionary<int, List<HiGroup>> _lifeStyleGroups;
        private Dictionary<int, List<HiGroup>> _normalGroups;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupDetection"/> class.
        /// </summary>
        /// <param name="fittingModuleNavigator">The fitting module navigator.</param>
        /// <param name="presenter">The presenter object.</param>
        public GroupDetection(IFittingModuleNavigator fittingModuleNavigator, Presenter presenter)
        {
            Log.DebugFlow("Entering HiGroup Detection");
            _fittingModuleNavigator = fittingModuleNavigator;
            _presenter = presenter;
            // Handlers are attached to the navigator for the life of this instance and removed in
            // Dispose, which also disposes the navigator.
            _fittingModuleNavigator.ProgrammingChannelConfigurationChanged += FittingModuleNavigator_ProgrammingChannelConfigurationChanged;
            _fittingModuleNavigator.DetectionStarted += FittingModuleNavigator_DetectionStarted;
            _fittingModuleNavigator.DetectionProgress += FittingModuleNavigator_DetectionProgress;
            _fittingModuleNavigator.DetectionCompleted += FittingModuleNavigator_DetectionCompleted;
            _fittingModuleNavigator.DetectionAborted += FittingModuleNavigator_DetectionAborted;
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="isDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool isDisposing)
        {
            // A second call returns early, so the handlers are unhooked and the navigator is
            // disposed only once.
            if (IsDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // Each handler is unhooked before the navigator is disposed so no event can reach
                // this instance afterwards.
                _fittingModuleNavigator.ProgrammingChannelConfigurationChanged -= FittingModuleNavigator_ProgrammingChannelConfigurationChanged;
                _fittingModuleNavigator.DetectionStarted -= FittingModuleNavigator_DetectionStarted;
                _fittingModuleNavigator.DetectionProgress -= FittingModuleNavigator_DetectionProgress;
                _fittingModuleNavigator.DetectionCompleted -= FittingModuleNavigator_DetectionCompleted;
                _fittingModuleNavigator.DetectionAborted -= FittingModuleNavigator_DetectionAborted;
                _fittingModuleNavigator.Dispose();
            }

            // The object is marked disposed even when isDisposing is false.
            IsDisposed = true;
        }

        /// <summary>
        /// Occurs when [detection started].
        /// </summary>
        public event EventHandler DetectionStarted
        {
            add { _detectionStarted = (EventHandler)Delegate.Combine(_detectionStarted, value); }
            remove { _detectionStarted = (EventHandler)Delegate.Remove(_detectionStarted, value); }
        }

        /// <summary>
        /// Occurs when [detection progress].
        /// </summary>
        public event EventHandler<DetectionProgressEventArgs> DetectionProgress
        {
            add { _detectionProgress = (EventHandler<DetectionProgressEventArgs>)Delegate.Combine(_detectionProgress, value); }
            remove { _detectionProgress = (EventHandler<DetectionProgressEventArgs>)Delegate.Remove(_detectionProgress, value); }
        }

        /// <summary>
        /// Occurs when [detection completed].
        /// </summary>
        public event EventHandler<DetectionCompleteEventArgs> DetectionCompleted
        {
            add { _detectionCompleted = (EventHandler<DetectionCompleteEventArgs>)Delegate.Combine(_detectionCompleted, value); }
            remove { _detectionCompleted = (EventHandler<DetectionCompleteEventArgs>)Delegate.Remove(_detectionCompleted, value); }
        }

        /// <summary>
        /// Occurs when [detection aborted].
        /// </summary>
        public event EventHandler DetectionAborted
        {
            add { _detectionAborted = (EventHandler)Delegate.Combine(_detectionAborted, value); }
            remove { _detectionAborted = (EventHandler)Delegate.Remove(_detectionAborted, value); }
        }

        /// <summary>
        /// Gets a value indicating whether [detection is in progress].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [detection is in progress]; otherwise, <c>false</c>.
        /// </value>
        public bool DetectionIsInProgress
        {
            get { return _detectionIsInProgress; }
        }

        /// <summary>
        /// Occurs when [resolve conflict].
        /// </summary>
        public event EventHandler<ResolveConflictEventArgs> ResolveConflict
        {
            add { _resolvingConflict = (EventHandler<ResolveConflictEventArgs>)Delegate.Combine(_resolvingConflict, value); }
            remove { _resolvingConflict = (EventHandler<ResolveConflictEventArgs>)Delegate.Remove(_resolvingConflict, value); }
        }

        /// <summary>
        /// Occurs when [programming channel configuration changed].
        /// </summary>
        public event EventHandler ProgrammingChannelConfigurationChanged
        {
            add { _programmingChannelConfigurationChanged = (EventHandler)Delegate.Combine(_programmingChannelConfigurationChanged, value); }
            remove { _programmingChannelConfigurationChanged = (EventHandler)Delegate.Remove(_programmingChannelConfigurationChanged, value); }
        }

        /// <summary>
        /// Sets the selected group.
        /// </summary>
        /// <param name="group">The group.</param>
        public void SetSelectedGroup(HiGroup group)
        {
            FittingModuleNavigator.SetSelectedGroup(group);
        }

        /// <summary>
        /// Gets the life style author model parameters grouped by category.
        /// </summary>
        /// <value>The life style author model parameter groups.</value>
        public Dictionary<int, List<HiGroup>> LifeStyleGroups
        {
            get { return EnsureLifeStyleGroupsAreCreated(); }
        }

        /// <summary>
        /// Gets the normal author model parameters grouped by category.
        /// </summary>
        /// <value>The normal author model parameter groups.</value>
        public Dictionary<int, List<HiGroup>> NormalGroups
        {
            get { return EnsureNormalGroupsAreCreated(); }
        }

        /// <summary>
        /// Gets the other author model parameter group.
        /// </summary>
        /// <value>The other author model parameter group.</value>
        public List<HiGroup> OtherGroups
        {
            get { return EnsureOtherGroupsAreCreated(); }
        }

        /// <summary>
        /// Gets the maximum group count of the Life Style author model parameter.
        /// </summary>
        /// <value>The max group count of Life Style author model parameter.</value>
        public int LifeStyleMaxGroupCount
        {
            get { return GetMaxGroupCount(LifeStyleGroups); }
        }

        /// <summary>
        /// Gets the maximum group count of the Normal author model parameter.
        /// </summary>
        /// <value>The max group count of Normal author model parameter.</value>
        public int NormalMaxGroupCount
        {
            get { return GetMaxGroupCount(NormalGroups); }
        }

        /// <summary>
        /// Gets the detected groups.
        /// </summary>
        /// <value>The groups.</value>
        public List<HiGroup> Groups
        {
            get { return EnsureGroupsAreCreated(); }
        }

        /// <summary>
        /// Gets the fitting module.
        /// </summary>
        public FittingModule FittingModule
        {
            get { return _fittingModule; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show tooltips].
        /// </summary>
        /// <value><c>true</c> if [show tooltips]; otherwise, <c>false</c>.</value>
        public bool ShowTooltips
        {
            get
            {
                using (NoahUserPreferences noahUserPreferences = FacadeV01.GetDisposableNoahUserPreferencesStore())
                {
                    return noahUserPreferences.GuiSpecificPreferences.ShowTooltipsInFamilySelector;
                }
            }

            set
            {
                // The tooltip setting is written through the editor store so that it is persisted.
                using (NoahUserPreferences noahUserPreferences = FacadeV01.GetDisposableNoahUserPreferencesEditor())
                {
                    noahUserPreferences.GuiSpecificPreferences.ShowTooltipsInFamilySelector = value;
                }
            }
        }

        /// <summary>
        /// Flag to signal if UI for HiGroup detection should use Easy Fit or not. 
        /// </summary>
        public bool UseEasyFit
        {
            get
            {
                using (NoahUserPreferences noahUserPreferences = FacadeV01.GetDisposableNoahUserPreferencesStore())
                {
                    return noahUserPreferences.UIMode == UIMode.EasyFit;
                }
            }

            set
            {
                // The setter uses the editor store while the getters use the plain store, and the
                // chosen mode is also copied into the runtime preferences so the running session
                // follows it at once.
                using (NoahUserPreferences noahUserPreferences = FacadeV01.GetDisposableNoahUserPreferencesEditor())
                {
                    noahUserPreferences.UIMode = value ? UIMode.EasyFit : UIMode.Expert;
                    Data.RuntimePreferences.UIMode = noahUserPreferences.UIMode;
                }
            }
        }

        /// <summary>
        /// Gets the available programming channels.
        /// </summary>
        /// <value>The available programming channels.</value>
        public IList<ProgrammingChannel> AvailableProgrammingChannels
        {
            get { return FittingModuleNavigator.AvailableProgrammingChannels; }
        }

        /// <summary>
        /// Gets or sets the selected programming channel.
        /// </summary>
        /// <value>The selected programming channel.</value>
        public ProgrammingChannel SelectedProgrammingChannel
        {
            get { return FittingModuleNavigator.SelectedProgrammingChannel; }
            set { FittingModuleNavigator.SelectedProgrammingChannel = value; }
        }

        /// <summary>
        /// Gets the selected programming channel name.
        /// </summary>
        /// <value>The selected programming channel name.</value>
        public Token SelectedProgrammingChannelName
        {
            get { return FittingModuleNavigator.SelectedProgrammingChannelName; }
        }

        /// <summary>
        /// Finds the author model parameters and it's setting.
        /// </summary>
        /// <returns><c>true</c> if successful; otherwise false</returns>
        public bool StartDetection()
        {
            Log.DetailedFlow("Start detection...");

            if (!FittingModuleNavigator.CanStartDetection())
            {
                Log.DebugFlow("It's not possible to start the detection.");
                return false;
            }

            Log.DebugFlow("Can start detection. Continue detection...");
            
            // The flags are set before the navigator is started so that a cancel or a completion
            // event raised during StartDetection sees the new run rather than the old state.
            _detectionIsInProgress = true;
            _detectionHasBeenCanceled = false;
             
            if (!FittingModuleNavigator.StartDetection())
            {
                // Only the in-progress flag is rolled back on failure; the canceled flag stays
                // cleared for the next attempt.
                _detectionIsInProgress = false;
                Log.DebugFlow("Failed to detect available HIs.");
                return false;
            }

            Log.DebugFlow("Detection successfully started...");
            return true;
        }

        /// <summary>
        /// Cancels the detection.
        /// </summary>
        public void CancelDetection()
        {
            // A cancel outside a running detection does nothing, so the canceled flag is never set
            // without a run for it to apply to.
            if (DetectionIsInProgress)
            {
                // Set before the navigator is cancelled so that a completion raised during
                // CancelDetection is already treated as an abort.
                _detectionHasBeenCanceled = true;
                Log.DetailedFlow("Detection canceled by user...");
                FittingModuleNavigator.CancelDetection();
                _detectionIsInProgress = false;
            }
        }

        /// <summary>
        /// Starts the fitting module.
        /// </summary>
        /// <returns><c>true</c> if successful; otherwise <c>false</c> if the start up dialog should be shown again.</returns>
        public bool StartFittingModule()
        {
            FittingModule fittingModuleToStart = FittingModule.None;
            // The navigator is initialised first because the conflict check and the module
            // evaluation below depend on it.
            FittingModuleNavigator.Initialize();
                
            if (FittingModuleNavigator.HasStartConflict())
            {
                // The handler fills in ModuleSelectionChoice; with no handler or an unknown choice
                // the module stays None and the method returns false.
                var moduleSelectionConflictEventArgs = new ModuleSelectionConflictEventArgs();
                OnModuleSelectionConflict(moduleSelectionConflictEventArgs);

                switch (moduleSelectionConflictEventArgs.ModuleSelectionChoice)
                {
                    case ModuleSelectionChoice.StartWithNewFitting:
                        Log.DetailedFlow("OnModuleSelectionConflict - StartWithNewFitting");
                        // Starting a new fitting leaves the module at None, so the method returns
                        // false and the start-up dialog is shown again.
                        FittingModuleNavigator.SetStartNewFitting();
                        break;                        

                    case ModuleSelectionChoice.ContinueWithNoahData:
                        fittingModuleToStart = FittingModuleNavigator.GetEvaluatedModuleToStart();
                        Log.DetailedFlow("OnModuleSelectionConflict - ContinueWithNoahData" + fittingModuleToStart);
                        break;
                }
            }
            else
            {
                fittingModuleToStart = FittingModuleNavigator.GetEvaluatedModuleToStart();
            }

            SetCurrentFittingModule(fittingModuleToStart);
            // Any choice that ends with FittingModule.None reports false, meaning the start-up
            // dialog should be shown again.
            return FittingModule != FittingModule.None;
        }

        /// <summary>
        /// Occurs when module selection conflict.
        /// </summary>
        public event EventHandler<ModuleSelectionConflictEventArgs> ModuleSelectionConflict
        {
            add { _moduleSelectionConflictHandler = (EventHandler<ModuleSelectionConflictEventArgs>)Delegate.Combine(_moduleSelectionConflictHandler, value); }
            remove { _moduleSelectionConflictHandler = (EventHandler<ModuleSelectionConflictEventArgs>)Delegate.Remove(_moduleSelectionConflictHandler, value); }
        }

        /// <summary>
        /// After detection.
        /// </summary>
        /// <returns></returns>
        public FittingModule AfterDetection()
        {
            try
            {
                Log.DebugFlow("After detection...");
                // Both detected groups are disposed when this method leaves; nothing returned from
                // here may keep a reference to them.
                using (var leftDetectedGroup = FittingModuleNavigator.GetDisposableDetectedGroup(Side.Left))
                {
                    using (var rightDetectedGroup = FittingModuleNavigator.GetDisposableDetectedGroup(Side.Right))
                    {
                        if (leftDetectedGroup == null && rightDetectedGroup == null)
                        {
                            // no HIPs detected at all  
                            Log.DebugFlow("No HI detected at all.");
                            return SetCurrentFittingModule(FittingModule.None);
                        }

                        if (rightDetectedGroup == null)
                        {
                            // no right HiGroup detected, use given left HiGroup
                            Log.DebugFlow("Only the left HI can be detected. LeftDetectedGroup='{0}'.", leftDetectedGroup);
                            // Only the left side was found, so the right side's registration entry
                            // is removed before the left module is used.
                            FmiHelpers.RegistrationManager.Remove("Detection_HIName_Right");
                            return SetCurrentFittingModule(leftDetectedGroup.FittingModule);
                        }

                        if (leftDetectedGroup == null)
                        {
                            // no left HiGroup detected, use given right HiGroup
                            Log.DebugFlow("Only the right HI can be detected. RightDetectedGroup='{0}'.", rightDetectedGroup);
                            // Only the right side was found, so the left side's registration entry
                            // is removed before the right module is used.
                            FmiHelpers.RegistrationManager.Remove("Detection_HIName_Left");
                            return SetCurrentFittingModule(rightDetectedGroup.FittingModule);
                        }

                        Log.DebugFlow("Both sides detected (left and right HI).");
                        if (leftDetectedGroup.FittingModule == rightDetectedGroup.FittingModule)
                        {
                            // the left and right FittingModule are equal
                            Log.DebugFlow("Both HIs use the same fitting module. LeftDetectedGroup='{0}', RightDetectedGroup='{1}'.", leftDetectedGroup, rightDetectedGroup);
                            // Both sides agree on the module, so no user choice is needed and the
                            // left group's value stands for both.
                            return SetCurrentFittingModule(leftDetectedGroup.FittingModule);
                        }
                         
                        // Each side got its own fitting module, so there is a conflict that needs to be resolved by the user.
                        Log.DebugFlow("Conflict situation: The left HI and the right HI do not have the same fitting module to start.");
                        var conflictEventArgs = new ResolveConflictEventArgs(leftDetectedGroup, rightDetectedGroup);
                        OnResolveConflict(conflictEventArgs);

                        // A handler that leaves GroupToUse at zero, or no handler at all, blocks
                        // the fitting with invalid data rather than picking a side.
                        if (conflictEventArgs.GroupToUse == 0)
                        {
                            return SetCurrentFittingModule(FittingModule.BlockModuleWithInvalidData);
                        }

                        // Left is tested first, so a choice that sets both the Left and Right
                        // flags starts the left fitting module.
                        if ((conflictEventArgs.GroupToUse & Side.Left) == Side.Left)
                        {
                            // use the left fitting module
                            Log.DebugFlow("Use the left detected HI. LeftDetectedGroup='{0}'.", leftDetectedGroup);
                            // The unused side's registration entry is dropped so that only the
                            // chosen instrument's name stays registered.
                            FmiHelpers.RegistrationManager.Remove("Detection_HIName_Right");
                            return SetCurrentFittingModule(leftDetectedGroup.FittingModule);
                        }
                       
                        if ((conflictEventArgs.GroupToUse & Side.Right) == Side.Right)
                        {
                            // use the right fitting module
                            Log.DebugFlow("Use the right detected HI. RightDetectedGroup='{0}'.", rightDetectedGroup);
                            FmiHelpers.RegistrationManager.Remove("Detection_HIName_Left");
                            return SetCurrentFittingModule(rightDetectedGroup.FittingModule);
                        }

                        // Reached only when GroupToUse is non-zero but holds neither the Left nor
                        // the Right flag.
                        return SetCurrentFittingModule(FittingModule.None);
                    }
                }
            }
            finally
            {
                // Runs on every return path and on exceptions, so the in-progress flag cannot stay
                // set after the detected groups have been evaluated.
                _detectionIsInProgress = false;
                Log.DetailedFlow("Leave detection. (Return Value: FittingModule='{0}')", FittingModule);
            }
        }

        /// <summary>
        /// Sets the current fitting module.
        /// </summary>
        /// <param name="fittingModule">The fitting module which should be started.</param>
        /// <returns>The fitting module which should be started.</returns>
        private FittingModule SetCurrentFittingModule(FittingModule fittingModule)
        {
            _fittingModule = fittingModule;
            return fittingModule;
        }

        /// <summary>
        /// Gets the fitting module navigator.
        /// </summary>
        /// <value>The fitting module navigator.</value>
        internal IFittingModuleNavigator FittingModuleNavigator
        {
            get { return _fittingModuleNavigator; }
        }

        /// <summary>
        /// Called when [detection progress].
        /// </summary>
        /// <param name="eventArgs">The <see cref="DetectionProgressEventArgs" /> instance containing the event data.</param>
        private void OnDetectionProgress(DetectionProgressEventArgs eventArgs)
        {
            Log.DebugDump(eventArgs.ToString());
            if (_detectionProgress != null)
            {
                _detectionProgress.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Called when [detection started].
        /// </summary>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnDetectionStarted(EventArgs eventArgs)
        {
           Log.DebugDetails("Detection started...");
            if (_detectionStarted != null)
            {                
                _detectionStarted.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Called when [detection aborted].
        /// </summary>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnDetectionAborted(EventArgs eventArgs)
        {
            Log.DebugDetails("Detection aborted...");
            if (_detectionAborted != null)
            {
                _detectionAborted.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Called when [programming channel configuration changed].
        /// </summary>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnProgrammingChannelConfigurationChanged(EventArgs eventArgs)
        {
            Log.DebugDetails("Programming Channel Configuration Changed...");
            if (_programmingChannelConfigurationChanged != null)
            {
                _programmingChannelConfigurationChanged.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Called when [detection completed].
        /// </summary>
        /// <param name="eventArgs">The <see cref="DetectionCompleteEventArgs" /> instance containing the event data.</param>
        private void OnDetectionCompleted(DetectionCompleteEventArgs eventArgs)
        {
            Log.DebugDetails(eventArgs.ToString());
            if (_detectionCompleted != null)
            {
                _detectionCompleted.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Called when [resolve conflict].
        /// </summary>
        /// <param name="eventArgs">The <see cref="ResolveConflictEventArgs" /> instance containing the event data.</param>
        private void OnResolveConflict(ResolveConflictEventArgs eventArgs)
        {
            // Handlers run synchronously and set the choice on the arguments, so the log below
            // records the side that was picked.
            if (_resolvingConflict != null)
            {
                _resolvingConflict.Invoke(this, eventArgs);
            }

            Log.DebugDump(eventArgs.ToString());
        }

        /// <summary>
        /// Handles the ProgrammingChannelConfigurationChanged event of the FittingModuleNavigator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void FittingModuleNavigator_ProgrammingChannelConfigurationChanged(object sender, EventArgs e)
        {
            Log.DetailedFlow("IFittingModuleNavigator.ProgrammingChannelConfigurationChanged");
            OnProgrammingChannelConfigurationChanged(e);
        }

        /// <summary>
        /// Handles the DetectionProgress event of the FittingModuleNavigator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DetectionProgressEventArgs" /> instance containing the event data.</param>
        private void FittingModuleNavigator_DetectionProgress(object sender, DetectionProgressEventArgs e)
        {
            Log.DebugDump("IFittingModuleNavigator.DetectionProgress");
            OnDetectionProgress(e);
        }

        /// <summary>
        /// Handles the DetectionCompleted event of the FittingModuleNavigator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void FittingModuleNavigator_DetectionCompleted(object sender, EventArgs e)
        {
            Log.DebugDetails("IFittingModuleNavigator.DetectionCompleted");
            // A cancel sets this flag before the navigator reports completion, so a completion
            // that follows a cancel is reported as an abort and AfterDetection never runs for it.
            if (!_detectionHasBeenCanceled)
            {
                // AfterDetection resets the in-progress flag in its finally block, so listeners of
                // DetectionCompleted already see detection as finished, and the module they
                // receive is also stored in FittingModule.
                OnDetectionCompleted(new DetectionCompleteEventArgs(AfterDetection()));
            }
            else
            {
                OnDetectionAborted(e);
            }
        }

        /// <summary>
        /// Handles the DetectionStarted event of the FittingModuleNavigator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void FittingModuleNavigator_DetectionStarted(object sender, EventArgs e)
        {
            Log.DetailedFlow("IFittingModuleNavigator.DetectionStarted");
            OnDetectionStarted(e);
        }

        /// <summary>
        /// Handles the DetectionAborted event of the FittingModuleNavigator control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void FittingModuleNavigator_DetectionAborted(object sender, EventArgs e)
        {
            Log.DetailedFlow("IFittingModuleNavigator.DetectionAborted");
            OnDetectionAborted(e);
        }

        /// <summary>
        /// Ensures the life style groups are created.
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, List<HiGroup>> EnsureLifeStyleGroupsAreCreated()
        {
            // Groups must be loaded first because that is where _maxCategoryNumber is computed;
            // without this the loop would use a stale maximum.
            EnsureGroupsAreCreated();

            if (_lifeStyleGroups == null)
            {
                _lifeStyleGroups = new Dictionary<int, List<HiGroup>>();

                // Category numbers above _minCategoryNumber become dictionary keys shifted down by
                // one, so with a highest category of 3 the keys are 0, 1 and 2 for categories 1, 2
                // and 3. Groups with category 0 or below never appear here.
                for (int i = _minCategoryNumber + 1; i <= _maxCategoryNumber; i++)
                {
                    // The loop variable is copied so that each lambda keeps its own category
                    // number.
                    int categoryNumber = i;
                    // Every category in the range gets a key, even when no life-style group has
                    // that category, in which case its list is empty.
                    _lifeStyleGroups.Add(i - 1, Groups.FindAll(group => group.Type == HiGroupType.LifeStyleYearly && group.Category == categoryNumber));
                }
            }

            return _lifeStyleGroups;
        }

        /// <summary>
        /// Ensures the normal groups are created.
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, List<HiGroup>> EnsureNormalGroupsAreCreated()
        {
            EnsureGroupsAreCreated();

            if (_normalGroups == null)
            {
                _normalGroups = new Dictionary<int, List<HiGroup>>();

                for (int i = _minCategoryNumber + 1; i <= _maxCategoryNumber; i++)
                {
                    int categoryNumber = i;
                    // Every category in the range gets a key, even when no author-model-parameter
                    // group has that category, in which case its list is empty.
                    _normalGroups.Add(i - 1, Groups.FindAll(group => group.Type == HiGroupType.AuthorModelParameter && group.Category == categoryNumber));
                }
            }

            return _normalGroups;
        }

        /// <summary>
        /// Ensures the other groups are created.
        /// </summary>
        /// <returns></returns>
        private List<HiGroup> EnsureOtherGroupsAreCreated()
        {
            EnsureGroupsAreCreated();

            if (_otherGroups == null)
            {
                _otherGroups = Groups.FindAll(group => group.Type == HiGroupType.Other);
            }

            return _otherGroups;
        }

        /// <summary>
        /// Ensures the author model parameters are created.
        /// </summary>
        /// <returns></returns>
        private List<HiGroup> EnsureGroupsAreCreated()
        {
            if (_groups == null)
            {
                // The group list is loaded once and cached; later changes from the navigator are
                // not picked up by this instance.
                _groups = FittingModuleNavigator.AllGroups();

                foreach (var hiGroup in _groups)
                {
                    // The maximum starts at zero, so if every category is zero or negative, or the
                    // list is empty, the life-style and normal dictionaries stay empty.
                    if (_maxCategoryNumber < hiGroup.Category)
                    {
                        _maxCategoryNumber = hiGroup.Category;
                    }
                }
            }

            return _groups;
        }

        /// <summary>
        /// Gets the maximum number of author model parameters within a group.
        /// </summary>
        /// <param name="groups">The groups.</param>
        /// <returns>The maximum group count.</returns>
        private static int GetMaxGroupCount(Dictionary<int, List<HiGroup>> groups)
        {
            // An empty dictionary, or one whose lists are all empty, gives 0. With list sizes 2, 5
            // and 0 the result is 5.
            int maxCount = 0;

            foreach (List<HiGroup> hiGroups in groups.Values)
            {
                if (maxCount < hiGroups.Count)
                {
                    maxCount = hiGroups.Count;
                }
            }

            return maxCount;
        }
    }
}

/*
 * Maps the slots that the BL slot concept model reports for each hearing-instrument side onto GUI
 * slot ids, tracks the active and audible slot, and wraps the BL's slot content assignment
 * objects. SetUp gets a slot manager for each available side, numbers standard slots from S1 and
 * all other slots from C1 in the model's order, and records on which sides each slot exists.
 * TearDown releases those BL objects, and the two run as a pair whenever the instruments change or
 * a slot manager has become invalid. The active slot name is a requested value that only the BL's
 * audible slot confirms, and an assignment manager is created on demand and cached until it is
 * applied or reported stale.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <summary>
    /// The BL objects held here are never patched one by one; a change of instruments or an invalid
    /// slot manager replaces all of them through TearDown followed by SetUp.
    /// </summary>
    internal class SlotsData : BaseData, ISlotsData
    {
        /// <summary>
        /// The instruments-changed subscription outlives every TearDown/SetUp cycle; only
        /// DoDisposeManagedResources removes it, after the last TearDown.
        /// </summary>
        internal SlotsData( SessionNode session )
            : base( session )
        {
            SessionData.HearingInstrumentsChanged += SessionData_HearingInstrumentsChanged;
            SetUp();
        }

        #region Initialization

        /// <summary>
        /// Builds all slot state from the BL. Each subscription made here is matched by an
        /// unsubscription in TearDown, so the two must stay paired to avoid double event delivery
        /// after a rebuild.
        /// </summary>
        protected void SetUp()
        {
            ThrowIfDisposed();

            // Slot names per side, used both to pick which side's manager is asked for a slot and
            // to work out the sides of each slot.
            var availableSlotIdLists = new Dictionary<Side, StringCollection>();

            Sides availableSides = SessionData.AvailableSides;
            _blSlotManagers = new Dictionary<Side, ISlotManager>();
            // Each side's manager gets its own subscription, which TearDown removes before
            // disposing the manager.
            foreach ( Side side in availableSides ) {
                Evvonex.Bl.Fitting.Slotconceptmodel.IHearingInstrument hi = SessionData.GetBlHearingInstrument( side );
                _blSlotManagers[ side ] = hi.GetSlotManager();
                _blSlotManagers[ side ].ActiveSlotChanged += SlotManager_ActiveSlotChanged;
                availableSlotIdLists[ side ] = _blSlotManagers[ side ].GetSlotIdList();
            }
            SessionData.BlSlotConceptModel.AudibleSlotChanged += SlotConceptModel_AudibleSlotChanged;

            // Sides start coupled when both instruments are available, unless the BL's fitting has them uncoupled (kept
            // through a transfer or a detection).
            using ( IControlTarget blBinauralTarget = BlControlFactory.CreateBinauralTarget( new StringCollection() ) )
            using ( var blFeaturesControl = (Evvonex.Bl.Fitting.Slotconceptcontrol.Featurescontrol.IFeaturesControl) BlControlFactory.CreateControl( "AmplificationFeatureControl", blBinauralTarget ) )
                _sidesAreCoupled = SessionData.AvailableSides.HasBoth && blFeaturesControl.GetSideCoupling();

            // The model-wide list fixes the numbering order: ids are handed out in the order of
            // this list, not per side.
            StringCollection slotIdList = SessionData.BlSlotConceptModel.GetSlotIdList();
            Side side1 = SessionData.PreferredSide;
            Side side2 = Sides.Other( side1 );

            var standardSlotId = SlotId.S1;
            var customSlotId = SlotId.C1;
            foreach ( string slotName in slotIdList ) {
                // A slot is looked up on the preferred side when that side lists it, otherwise on
                // the other side; its metadata is read and disposed straight away.
                using ( Evvonex.Bl.Fitting.Slotconceptmodel.ISlot blSlot = GetSlotManager( availableSlotIdLists[ side1 ].Contains( slotName ) ? side1 : side2 ).GetSlot( slotName ) )
                using ( ISlotMetaInformation blSlotMetaInformation = blSlot.GetMetaInformation() ) {
                    string slotType = blSlotMetaInformation.GetType();
                    SlotId slotId;
                    // Standard and non-standard slots have separate counters. For the list a
                    // (Standard), b (other), c (Standard), a becomes S1, b becomes C1 and c
                    // becomes S2.
                    if ( slotType == "Standard" ) {
                        slotId = standardSlotId;
                        standardSlotId = standardSlotId + 1;
                    }
                    else
                    {
                        slotId = customSlotId;
                        customSlotId = customSlotId + 1;
                    }
                    _slotIdByNameMap[ slotName ] = slotId;
                    _slotNameByIdMap[ slotId ] = slotName;

                    // The sides are the union of every available side whose list holds the name: a
                    // slot on both sides gets both flags, one on a single side gets only that one.
                    _sidesBySlotId[slotId] = Sides.None;
                    foreach ( Side side in SessionData.AvailableSides ) {
                        if ( availableSlotIdLists[ side ].Contains( slotName ) )
                            _sidesBySlotId[ slotId ] |= side;
                    }
                }
            }
            // After five standard slots the counter stands at S5 + 1 and passes; a sixth leaves it
            // at S5 + 2 and throws, by which point the maps already hold the extra entries.
            if ( standardSlotId > SlotId.S5 + 1 ) {
                // way too many standard slots!!!
                throw new BLReturnsUnexpectedData( string.Format( "More than {0} Standard slots!", 5 ) );
            }

            SlotManager_ActiveSlotChanged( null, EventArgs.Empty );
            // Reads the BL's audible slot and stores it as both the active and the confirmed name
            // when it differs from the confirmed one. On the first SetUp no name is confirmed yet,
            // so a non-null audible slot counts as a change and raises ActiveSlotChanged.
            SlotConceptModel_AudibleSlotChanged( null, EventArgs.Empty );

            using ( IControlTarget blBinauralTarget = BlControlFactory.CreateBinauralTarget( new StringCollection() ) ) {
                // One control is created per SetUp. Its obsolete notice runs the same handler as
                // the manager's list change, which drops the cached assignment manager so the next
                // access creates a new one.
                _blSlotContentAssignmentControl = (ISlotContentAssignmentControl) BlControlFactory.CreateControl( "SlotContentAssignmentControl", blBinauralTarget );
                BaseData.ThrowIfBLReturnsNull( _blSlotContentAssignmentControl, "SlotContentAssignmentControl" );
                _blSlotContentAssignmentControl.SlotContentAssignmentManagersBecameObsolete += SlotContentAssignmentManager_SlotContentAssignmentListChanged;
            }

            // Both providers are created anew on every SetUp and get this instance.
            _slotsEffectProvider = new SlotsEffectProvider( SessionData, this );
            _slotsContentEffectProvider = new SlotsContentEffectProvider( SessionData, this );

            // Set through the property, so ProgramsAreLinkedChanged and RaiseChanged fire only
            // when the result differs from the current field. TearDown does not reset the field,
            // so a rebuild raises nothing when the mode is unchanged.
            ProgramsAreLinked = ( SessionData.IsFlexFamily && RuntimePreferences.UIMode == Evvonex.Gui.Common.UIMode.Expert );
        }

        /// <summary>
        /// Releases what SetUp built. The per-slot sides map, the active and confirmed names and
        /// the two flags are left as they are and get overwritten by the next SetUp.
        /// </summary>
        protected void TearDown()
        {
            ThrowIfDisposed();

            // The cached content assignment manager is released before the control that made it.
            TearDownSlotContentAssignmentManager();
            if ( _blSlotContentAssignmentControl != null ) {
                _blSlotContentAssignmentControl.SlotContentAssignmentManagersBecameObsolete -= SlotContentAssignmentManager_SlotContentAssignmentListChanged;
                DisposeSafely( ref _blSlotContentAssignmentControl );
            }

            // Clearing the maps lets the next SetUp number slots from S1 and C1 again without
            // stale names surviving.
            _slotIdByNameMap.Clear();
            _slotNameByIdMap.Clear();

            SessionData.BlSlotConceptModel.AudibleSlotChanged -= SlotConceptModel_AudibleSlotChanged;

            // After a TearDown the dictionary is null until the next SetUp, so a second TearDown
            // skips this block.
            if ( _blSlotManagers != null ) {
                foreach ( KeyValuePair<Side, ISlotManager> pair in _blSlotManagers ) {
                    pair.Value.ActiveSlotChanged -= SlotManager_ActiveSlotChanged;
                    pair.Value.Dispose();
                }
                _blSlotManagers = null;
            }
        }

        /// <summary>
        /// Unsubscribes before disposing so that a late list-changed notice cannot reach a disposed
        /// manager. Afterwards the field is null, which makes the next
        /// BlSlotContentAssignmentManager access create a new manager.
        /// </summary>
        protected void TearDownSlotContentAssignmentManager()
        {
            if ( _blSlotContentAssignmentManager != null ) {
                _blSlotContentAssignmentManager.SlotContentAssignmentListChanged -= SlotContentAssignmentManager_SlotContentAssignmentListChanged;
                DisposeSafely( ref _blSlotContentAssignmentManager );
            }
        }

        /// <summary>
        /// Slot state, with the assignment manager, is torn down first. The instruments-changed
        /// subscription is removed last, so no rebuild can start during disposal.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            TearDown();

            SessionData.HearingInstrumentsChanged -= SessionData_HearingInstrumentsChanged;
            base.DoDisposeManagedResources();
        }

        #endregion Initialization

        /// <inheritdoc />
        public SlotId ActiveSlot
        {
            get
            {
                ThrowIfDisposed();
                // Maps the current, possibly not yet confirmed, name back to its id; a name
                // missing from the map throws KeyNotFoundException.
                return _slotIdByNameMap[ _activeSlotName ];
            }
            set
            {
                ThrowIfDisposed();

                // Compared with the requested id, so repeating a request that has not been
                // confirmed yet does nothing.
                if ( value == ActiveSlot ) {
                    Log.DebugFlow( "ActiveSlot is already {0}", value );
                    return;
                }

                using ( var iActiveSlot = Log.GetIndenter( "ActiveSlot set to {0}  ", value ) ) {
                    // Sets the slot and verifies the slot change
                    using ( IDisposable iUpdater = GetUpdater() ) {
                        // The requested name is stored first. An id without a mapped name, such as
                        // ACTIVE or AUDIBLE, throws KeyNotFoundException here before the BL is
                        // called.
                        _activeSlotName = _slotNameByIdMap[ value ];
                        bool hasChanged = SessionData.BlSlotConceptModel.MakeSlotAudible( _activeSlotName );
                        iActiveSlot.Context += string.Format( " => {0}  ", hasChanged );
                        // A slot the BL does not make audible (an empty one) leaves the audible
                        // slot as it was; the change notice lets the GUI show that one again.
                        if ( !hasChanged ) {
                            // Falling back to the confirmed name undoes the request. For example,
                            // a request for S3 on an empty slot turns the active slot back to the
                            // confirmed S1.
                            _activeSlotName = _activeSlotNameConfirmed;
                            RaiseChanged();
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        public event EventHandler ActiveSlotChanged;

        /// <inheritdoc />
        public int PageCount
        {
            // No C1 gives one page, C1 without C5 gives two, and C5 gives three; this relies on
            // custom ids being handed out without gaps, as SetUp does.
            get
            {
                if ( !_slotNameByIdMap.ContainsKey(SlotId.C5) ) {
                    if ( !_slotNameByIdMap.ContainsKey(SlotId.C1) )
                        // no custom slots at all
                        return 1;

                    return 2;
                }

                return 3;
            }
        }

        /// <summary>The slots of a group: the user programs are page 0, the technical ones pages 1 and 2.</summary>
        public IList<SlotId> GetSlotList( SlotGroup group )
        {
            // The technical group always asks pages 1 and 2, even when PageCount is 1; they come
            // back empty because only indices outside 0 to 2 throw.
            return group == SlotGroup.User ? GetSlotList( 0 ) : GetSlotList( 1 ).Concat( GetSlotList( 2 ) ).ToList();
        }

        /// <summary>The slots of all pages.</summary>
        public IList<SlotId> GetSlotList()
        {
            return GetSlotList( SlotGroup.User ).Concat( GetSlotList( SlotGroup.Technical ) ).ToList();
        }

        /// <inheritdoc />
        public IList<SlotId> GetSlotList( int pageIndex )
        {
            // Each page is a fixed range of ids; ids with no mapped name are skipped, so a page
            // can be shorter than its range.
            ThrowIfDisposed();

            var slotIdList = new List<SlotId>();
            switch ( pageIndex ) {
                case 0:
                    for ( SlotId slotId = SlotId.S1; slotId <= SlotId.S5; slotId = slotId + 1 ) {
                        if ( _slotNameByIdMap.ContainsKey( slotId ) ) slotIdList.Add( slotId );
                    }
                    break;

                case 1:
                    // Page 1 stops before C5, so it holds at most C1 to C4; C5 and later ids fall
                    // on page 2.
                    for ( SlotId slotId = SlotId.C1; slotId < SlotId.C5; slotId = slotId + 1 ) {
                        if ( _slotNameByIdMap.ContainsKey( slotId ) ) slotIdList.Add( slotId );
                    }
                    break;

                case 2:
                    for ( SlotId slotId = SlotId.C5; slotId < SlotId.ACTIVE; slotId = slotId + 1 ) {
                        if ( _slotNameByIdMap.ContainsKey( slotId ) ) slotIdList.Add( slotId );
                    }
                    break;

                default:
                    // PageCount only shapes the message; pages 1 and 2 are accepted even when
                    // PageCount is smaller.
                    throw new IndexOutOfRangeException( string.Format( "pageIndex {0} out of (0..{1}) range!", pageIndex, ( PageCount - 1 ) ) );
            }

            return slotIdList;
        }

        /// <inheritdoc />
        public bool ProgramsAreLinked
        {
            get
            {
                ThrowIfDisposed();
                return _programsAreLinked;
            }
            set
            {
                ThrowIfDisposed();

                // An unchanged value only logs and raises no event.
                if ( value == _programsAreLinked ) {
                    Log.DebugFlow( "ProgramsAreLinked already is {0}", value );
                }
                else {
                    using ( Log.GetIndenter( "ProgramsAreLinked set to {0}", value ) ) {
                        // The field is set before the events fire, so handlers read the new value.
                        _programsAreLinked = value;
                        using ( GetUpdater() ) {
                            if ( ProgramsAreLinkedChanged != null )
                                ProgramsAreLinkedChanged( this, EventArgs.Empty );

                            RaiseChanged();
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        public event EventHandler ProgramsAreLinkedChanged;

        /// <inheritdoc />
        public IList<SlotId> AffectedSlotIds
        {
            get {
                // Built from AffectedSlotNames on each call, which queries the BL per slot; every
                // name is mapped back to its id.
                var slotIds = new List<SlotId>();
                foreach ( string slotName in AffectedSlotNames ) {
                    slotIds.Add( GetSlotId( slotName ) );
                }
                return slotIds;
            }
        }

        /// <inheritdoc />
        public bool SidesAreCoupled
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                ThrowIfDisposed();
                return _sidesAreCoupled;
            }
            set
            {
                ThrowIfDisposed();

                if ( value == _sidesAreCoupled ) {
                    Log.DebugFlow( "SidesAreCoupled already is {0}", value );
                    return;
                }

                // Only coupling needs both sides; uncoupling is always allowed.
                if ( value && !SessionData.AvailableSides.HasBoth )
                    // don't try to couple with only one side available...
                    throw new ArgumentOutOfRangeException( string.Format( "Cannot couple sides if only {0} side is available!", SessionData.AvailableSides ) );

                using ( Log.GetIndenter( "SidesAreCoupled set to {0}", value ) ) {
                    // As with ProgramsAreLinked, the field changes before the change events fire.
                    _sidesAreCoupled = value;
                    using ( GetUpdater() ) {
                        if ( SidesAreCoupledChanged != null )
                            SidesAreCoupledChanged( this, EventArgs.Empty );

                        RaiseChanged();
                    }
                }
            }
        }

        /// <inheritdoc />
        public bool GetSidesAreReallyCoupled( SlotId slotId )
        {
            // Coupling only counts for slots present on both sides. For example, with coupling on
            // but the slot only on one side, the result is false. ACTIVE resolves to the active
            // slot inside GetSides.
            return ( SidesAreCoupled && GetSides( slotId ).HasBoth );
        }

        /// <inheritdoc />
        /// Raised when the <see cref="SidesAreCoupled"/> property has changed.
        public event EventHandler SidesAreCoupledChanged;

        /// <inheritdoc />
        public bool ApplySlotContentAssignment()
        {
            ThrowIfDisposed();

            // No cached manager means nothing was requested through BlSlotContentAssignmentManager
            // since the last apply or invalidation, so false is returned without calling the BL.
            if ( _blSlotContentAssignmentManager != null ) {
                using ( IDisposable iUpdater = GetUpdater() ) {
                    try {
                        bool changedSomething = BlSlotContentAssignmentControl.ApplySlotContentAssignment( _blSlotContentAssignmentManager );
                        Log.DebugFlow( "ApplySlotContentAssignment()  => {0}", changedSomething );

                        // The applied manager is released so the next access creates a new one
                        // that reflects the applied state.
                        TearDownSlotContentAssignmentManager();

                        // Listeners of linked programs are told again even though the flag itself
                        // did not change.
                        if ( ( ProgramsAreLinked ) && ( ProgramsAreLinkedChanged != null ) )
                            ProgramsAreLinkedChanged( this, EventArgs.Empty );

                        return changedSomething;
                    }
                    catch ( Exception exception ) {
                        // pass a modified exception up to the parent
                        string errorText = string.Format( "ApplySlotContentAssignment() throws '{0}'!", exception.Message );
                        Log.Error( exception, errorText );
                        throw new ApplicationException( errorText, exception );
                    }
                }
            }
            else {
                return false;
            }
        }

        /// <inheritdoc />
        public bool CanCopySlots
        {
            // Reading this, or the swap and delete checks, creates and caches a manager when none
            // exists; a later ApplySlotContentAssignment then calls the BL instead of returning
            // false.
            get { return BlSlotContentAssignmentManager.CanCopy(); }
        }

        /// <inheritdoc />
        public bool CanSwapSlots
        {
            get { return BlSlotContentAssignmentManager.CanSwap(); }
        }

        /// <inheritdoc />
        public bool CanDeleteSlots
        {
            get { return BlSlotContentAssignmentManager.CanDelete(); }
        }

        /// <inheritdoc />
        public bool CanChangeProgramAssignment
        {
            get {
                // True as soon as any assignment offers more than one template. For example, lists
                // of 1 and 3 templates give true at the second; null lists and single-entry lists
                // do not count.
                ISlotContentAssignmentManager blManager = BlSlotContentAssignmentManager;
                int slotContentAssignmentCount = blManager.GetSlotContentAssignmentCount();
                for ( int index = 0; index < slotContentAssignmentCount; index++ ) {
                    StringCollection blAssignableSlotContentTemplateIdList = blManager.GetAssignableSlotContentTemplateIdList( index );
                    if ( ( blAssignableSlotContentTemplateIdList != null ) && ( blAssignableSlotContentTemplateIdList.Count > 1 ) )
                        return true;
                }
                return false;
            }
        }

        /// <inheritdoc />
        public string GetAudibleSlotName( Side side )
        {
            // Goes through GetSlotManager, which may rebuild all slot state first when the BL has
            // invalidated the manager.
            return GetSlotManager( side ).GetAudibleSlotId();
        }

        /// <inheritdoc />
        public SlotId GetAudibleSlotId( Side side )
        {
            // The side's audible name is mapped to its id; a name missing from the map throws
            // KeyNotFoundException.
            return GetSlotId( GetSlotManager( side ).GetAudibleSlotId() );
        }

        #region internal properties

        internal string ActiveSlotName
        {
            get
            {
                ThrowIfDisposed();

                return _activeSlotName;
            }
        }

        /// <summary>
        /// When programs are linked and the active slot is an assigned user slot, every assigned
        /// user slot is affected; otherwise only the active one is.
        /// </summary>
        internal StringCollection AffectedSlotNames
        {
            get
            {
                ThrowIfDisposed();

                var affectedSlotNameList = new StringCollection();

                IList<SlotId> assignedSlots = GetAssignedSlotList();

                // For example, with linking on, S1 to S3 assigned and S2 active, the names of S1,
                // S2 and S3 come back; with C1 active, only C1's name does.
                if ( ProgramsAreLinked && assignedSlots.Contains( ActiveSlot ) ) {
                    foreach ( SlotId assignedSlotId in assignedSlots ) {
                        string slotContentName = GetSlotContentName( assignedSlotId );
                        if ( slotContentName != null )
                            affectedSlotNameList.Add( _slotNameByIdMap[ assignedSlotId ] );
                    }
                }
                else {
                    affectedSlotNameList.Add( ActiveSlotName );
                }

                return affectedSlotNameList;
            }
        }

        /// <summary>
        /// Names of the user slots that hold a content template, in S1-to-S5 order.
        /// </summary>
        internal StringCollection AssignedSlotNames
        {
            get
            {
                ThrowIfDisposed();

                var assignedSlotNameList = new StringCollection();
                foreach ( SlotId assignedSlotId in GetAssignedSlotList() ) {
                    string slotContentName = GetSlotContentName( assignedSlotId );
                    if ( slotContentName != null )
                        assignedSlotNameList.Add( _slotNameByIdMap[ assignedSlotId ] );
                }
                return assignedSlotNameList;
            }
        }

        /// <summary>
        /// One BL content query per mapped standard slot; slots without a content template are left
        /// out.
        /// </summary>
        internal IList<SlotId> GetAssignedSlotList()
        {
            ThrowIfDisposed();

            var assignedSlotList = new List<SlotId>();
            foreach ( SlotId slotId in GetSlotList( 0 ) ) {
                if ( GetSlotContentName( slotId ) != null )
                    assignedSlotList.Add( slotId );
            }
            return assignedSlotList;
        }

        internal StringCollection AllSlotNames
        {
            get
            {
                ThrowIfDisposed();

                var allSlotNameList = new StringCollection();
                foreach ( SlotId slotId in GetFullSlotList() ) {
                    allSlotNameList.Add( _slotNameByIdMap[ slotId ] );
                }
                return allSlotNameList;
            }
        }

        /// <summary>
        /// Assigned user slots first, then every custom slot on pages 1 up to PageCount whether or
        /// not it has content. For example, S1 and S3 assigned with C1 and C2 present give S1, S3,
        /// C1, C2.
        /// </summary>
        internal IList<SlotId> GetFullSlotList()
        {
            ThrowIfDisposed();

            List<SlotId> allSlotIdList = GetSlotList(0).Where(slotId => GetSlotContentName(slotId) != null).ToList();

            for ( int pageIndex = 1; pageIndex < PageCount; pageIndex++ ) {
                allSlotIdList.AddRange( GetSlotList( pageIndex ) );
            }

            return allSlotIdList;
        }

        #endregion internal properties

        /// <inheritdoc />
        internal Sides GetSides( SlotId slotId )
        {
            // ACTIVE resolves to the active slot; any other id without an entry, AUDIBLE included,
            // throws KeyNotFoundException.
            return _sidesBySlotId[(slotId == SlotId.ACTIVE) ? ActiveSlot : slotId];
        }

        /// <summary>
        /// Gets the BL slotManager for a certain side.
        /// </summary>
        /// <remarks>
        /// BL may spontaneously dispose the SlotManager when the content changes.
        /// In this case we need to obtain a fresh set of interfaces and new objects.
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate" )]
        [System.Diagnostics.DebuggerStepThrough]
        internal ISlotManager GetSlotManager( Side side )
        {
            ThrowIfDisposed();

            // A manager invalidated by the BL triggers a full rebuild. This renumbers slots,
            // replaces every side's manager and the assignment control, and drops any cached
            // assignment manager together with its unapplied changes.
            if ( !_blSlotManagers[ side ].IsObjectValid() ) {
                using ( GetUpdater() ) {
                    Log.Warning( "SlotsData.GetSlotManager( {0} ): BLSlotManager was disposed by BL, refreshing...", side );
                    TearDown();
                    SetUp();
                }
            }

            return _blSlotManagers[ side ];
        }


        internal SlotId GetSlotId( string slotName )
        {
            ThrowIfDisposed();

            return _slotIdByNameMap[ slotName ];
        }

        /// <summary>
        /// Only ACTIVE is resolved here; any other id, AUDIBLE included, comes back unchanged. The
        /// side overload resolves AUDIBLE.
        /// </summary>
        internal SlotId GetSlotId( SlotId slotId )
        {
            ThrowIfDisposed();

            switch ( slotId ) {
                case SlotId.ACTIVE:
                    return ActiveSlot;
                default:
                    return slotId;
            }
        }

        /// <summary>
        /// AUDIBLE needs a side because each side's slot manager reports its own audible slot.
        /// </summary>
        internal SlotId GetSlotId( SlotId slotId, Side side )
        {
            ThrowIfDisposed();

            switch ( slotId ) {
                case SlotId.AUDIBLE:
                    return GetAudibleSlotId( side );
                default:
                    return GetSlotId( slotId );
            }
        }

        ///<exception cref="InvalidOperationException">If <paramref name="slotId"/> is 'AUDIBLE'.</exception>
        internal string GetSlotName( SlotId slotId )
        {
            ThrowIfDisposed();

            switch ( slotId ) {
                case SlotId.ACTIVE:
                    // ActiveSlot yields a mapped id, so this recursion ends after one step.
                    return GetSlotName( ActiveSlot );
                case SlotId.AUDIBLE:
                    throw new InvalidOperationException( "SlotsData.GetSlotName( 'AUDIBLE' ): must call side-specific version!" );
                default:
                    return _slotNameByIdMap[ slotId ];
            }
        }

        internal string GetSlotName( SlotId slotId, Side side )
        {
            ThrowIfDisposed();

            switch ( slotId ) {
                case SlotId.AUDIBLE:
                    return GetAudibleSlotName( side );
                default:
                    return GetSlotName( slotId );
            }
        }

        internal ISlotContentAssignmentManager BlSlotContentAssignmentManager
        {
            get
            {
                ThrowIfDisposed();

                // Created on first use and subscribed so that a list change drops it. It stays
                // cached until applied, reported obsolete or torn down.
                if ( _blSlotContentAssignmentManager == null ) {
                    _blSlotContentAssignmentManager = BlSlotContentAssignmentControl.CreateSlotContentAssignmentManager();
                    BaseData.ThrowIfBLReturnsNull( _blSlotContentAssignmentManager, "SlotContentAssignmentManager" );
                    _blSlotContentAssignmentManager.SlotContentAssignmentListChanged += SlotContentAssignmentManager_SlotContentAssignmentListChanged;
                }

                return _blSlotContentAssignmentManager;
            }
        }


        internal ISlotContentAssignment GetDisposableBlSlotContentAssignment( SlotId slotId, string amplificationTargetChoice, bool allowEmpty )
        {
            ThrowIfDisposed();

            // The assignment index is the numeric slot id minus one, so it only lines up for ids
            // that the BL's assignment list numbers the same way.
            ISlotContentAssignment blSlotContentAssignment = BlSlotContentAssignmentManager.GetSlotContentAssignment( (int) slotId - 1 );

            // Only return an instance if it's not null and not empty (or barring this if an empty one was requested)...
            if ( blSlotContentAssignment != null && ( allowEmpty || !blSlotContentAssignment.IsEmpty() ) ) {
                blSlotContentAssignment.SetAmplificationTargetChoice( amplificationTargetChoice );
                return blSlotContentAssignment;
            }

            DisposeSafely( ref blSlotContentAssignment );
            return null;
        }

        internal IAssignedSlotContent GetDisposableBlAssignedSlotContent( SlotId slotId )
        {
            ThrowIfDisposed();

            // Empty assignments are not requested, so an empty slot yields null. The assignment is
            // disposed when the using block ends, while the assigned content it produced goes to
            // the caller.
            using ( ISlotContentAssignment blSlotContentAssignment = GetDisposableBlSlotContentAssignment( slotId, "", false ) ) {
                if ( blSlotContentAssignment == null )
                    return null;

                IAssignedSlotContent blAssignedSlotContent = blSlotContentAssignment.GetAssignedSlotContent();
                BaseData.ThrowIfBLReturnsNull( blAssignedSlotContent, "AssignedSlotContent" );

                return blAssignedSlotContent;
            }
        }

        internal IList<Token> GetLanguageList( SlotId slotId )
        {
            using ( ISlotContent blSlotContent = GetDisposableBlSlotContent( slotId ) ) {
                StringCollection languageTokenList = blSlotContent.GetLanguages();
                var tokenList = new List<Token>();

                // A language with a variation becomes a two-line token, the language on the first
                // line and the variation in brackets on the second.
                foreach ( string languageToken in languageTokenList ) {
                    string variationToken = blSlotContent.GetLanguageProperty( languageToken, Evvonex.Bl.Base.ELanguagePropertyType.Variation );
                    Token token = TranslationHelper.GetToken( languageToken );
                    if ( !string.IsNullOrEmpty( variationToken ) ) {
                        token = new Token( "{0}\n[{1}]", token, TranslationHelper.GetToken( variationToken ) );
                    }
                    tokenList.Add( token );
                }

                return tokenList;
            }
        }


        internal string GetSlotContentName( SlotId slotId )
        {
            ThrowIfDisposed();

            // Ids after S5 never carry a content name, so no BL call is made for them.
            if ( slotId > SlotId.S5 ) {
                return null;
            }

            using ( ISlotContent blSlotContent = GetDisposableBlSlotContent( slotId ) ) {
                BaseData.ThrowIfBLReturnsNull( blSlotContent, "SlotContent" );

                // A slot without a template counts as empty and yields null.
                using ( ISlotContentTemplate blSlotContentTemplate = blSlotContent.GetSlotContentTemplate() ) {
                    if ( blSlotContentTemplate != null ) {
                        return blSlotContentTemplate.GetSlotContentTemplateId();
                    }
                }
            }
            return null;
        }


        internal int GetSlotContentDescriptionMaxLength()
        {
            // The limit is read from slot S1's assigned content and applied to all slots.
            using ( IAssignedSlotContent blAssignedSlotContent = GetDisposableBlAssignedSlotContent( SlotId.S1 ) ) {
                return blAssignedSlotContent.GetUserDescriptionMaxLength();
            }
        }

        internal string GetSlotContentDescription( SlotId slotId )
        {
            ThrowIfDisposed();

            using ( IAssignedSlotContent blAssignedSlotContent = GetDisposableBlAssignedSlotContent( slotId ) ) {
                // An empty slot has no assigned content and yields null.
                return ( null == blAssignedSlotContent ) ? null : blAssignedSlotContent.GetUserDescription();
            }
        }

        internal bool SetSlotContentDescription( SlotId slotId, string description )
        {
            ThrowIfDisposed();

            // Returns false for an empty slot. Otherwise the description goes unchanged to the BL.
            using ( IAssignedSlotContent blAssignedSlotContent = GetDisposableBlAssignedSlotContent( slotId ) ) {
                if ( null != blAssignedSlotContent ) {
                    blAssignedSlotContent.SetUserDescription( description );
                    return true;
                }
                return false;
            }
        }

        internal SlotsEffectProvider SlotsEffectProvider
        {
            get
            {
                ThrowIfDisposed();

                return _slotsEffectProvider;
            }
        }

        internal SlotsContentEffectProvider SlotsContentEffectProvider
        {
            get
            {
                ThrowIfDisposed();

                return _slotsContentEffectProvider;
            }
        }

        private ISlotContentAssignmentControl BlSlotContentAssignmentControl
        {
            get { return _blSlotContentAssignmentControl; }
        }

        /// <summary>
        /// Gets a Disposable BL SlotContent object.
        /// </summary>
        private ISlotContent GetDisposableBlSlotContent( SlotId slotId )
        {
            // A slot on both sides is read from either one, since the content is taken to be the
            // same.
            Side side = _sidesBySlotId[ slotId ].GetEither();
            using ( Evvonex.Bl.Fitting.Slotconceptmodel.ISlot blSlot = GetSlotManager( side ).GetSlot( _slotNameByIdMap[ slotId ] ) ) {
                BaseData.ThrowIfBLReturnsNull( blSlot, "Slot", "({0}, {1})", side, slotId );

                // The slot is disposed at the end of the using block; the content returned from it
                // belongs to the caller.
                ISlotContent blSlotContent = blSlot.GetContent();
                BaseData.ThrowIfBLReturnsNull( blSlotContent, "SlotContent" );

                return blSlotContent;
            }
        }

        internal void RaiseActiveSlotChanged()
        {
            ThrowIfDisposed();

            // Reads the BL's audible slot again; an event fires only when it differs from the last
            // confirmed name.
            SlotManager_ActiveSlotChanged( null, EventArgs.Empty );
            SlotConceptModel_AudibleSlotChanged( null, EventArgs.Empty );
        }


        private void SessionData_HearingInstrumentsChanged( object sender, EventArgs e )
        {
            ThrowIfDisposed();

            // Instruments may have been added or removed, so sides, managers and slot ids are
            // rebuilt from scratch before listeners are told the active slot may have changed,
            // and that the slots' sides may have.
            using ( GetUpdater() ) {
                TearDown();
                SetUp();

                // SetUp has already re-read the audible slot, so this call raises nothing more
                // unless the BL changed it in between. RaiseChanged then covers changes to sides
                // and slot ids.
                RaiseActiveSlotChanged();
                RaiseChanged();
            }
        }


        /// <summary>
        /// Raised when the ActiveSlot of a HI has changed. It's the event subscribers' responsibility to figure out how...
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">Event arguments.</param>
        private void SlotManager_ActiveSlotChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Raised when the audible (active and programmed) slot has changed...
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">Event arguments.</param>
        private void SlotConceptModel_AudibleSlotChanged( object sender, EventArgs e )
        {
            ThrowIfDisposed();

            using ( var iActiveSlot = Log.GetIndenter( "Active Slot changing" ) ) {
                // The context is marked failed before the BL call, so the log entry shows FAILED
                // if GetAudibleSlotId throws, and the result otherwise.
                string tmpStamp = iActiveSlot.Context;
                iActiveSlot.Context = tmpStamp + " ========> FAILED";
                string blActiveSlot = SessionData.BlSlotConceptModel.GetAudibleSlotId();
                iActiveSlot.Context = tmpStamp + " ==> " + blActiveSlot;
                // Compared with the confirmed name, not the requested one. For example, after a
                // request for S2 while S1 is confirmed, the BL's report of S2 still counts as a
                // change and confirms it.
                if ( blActiveSlot != _activeSlotNameConfirmed ) {
                    // Raise the event
                    using ( GetUpdater() ) {
                        _activeSlotName = _activeSlotNameConfirmed = blActiveSlot;
                        if ( ActiveSlotChanged != null ) {
                            ActiveSlotChanged( this, EventArgs.Empty );
                        }

                        RaiseChanged();
                    }
                }
            }
        }


        private void SlotContentAssignmentManager_SlotContentAssignmentListChanged(
            object sender,
            EventArgs e )
        {
            // The cached manager no longer matches the BL, so it is dropped and the next access
            // creates a new one.
            TearDownSlotContentAssignmentManager();

            using ( GetUpdater() ) {
                RaiseChanged();
            }
        }

        /// <summary>
        /// Inverse maps filled together in SetUp; each name has exactly one id and each id one
        /// name.
        /// </summary>
        private readonly Dictionary<SlotId, string> _slotNameByIdMap = new Dictionary<SlotId, string>();
        private readonly Dictionary<string, SlotId> _slotIdByNameMap = new Dictionary<string, SlotId>();

        /// <summary>
        /// The sides on which each slot exists, with SlotId keys as numbered in SetUp.
        /// </summary>
        private readonly Dictionary<SlotId, Sides> _sidesBySlotId = new Dictionary<SlotId, Sides>();

        private Dictionary<Side, ISlotManager> _blSlotManagers;
        private ISlotContentAssignmentControl _blSlotContentAssignmentControl;
        /// <summary>
        /// Created on demand by BlSlotContentAssignmentManager; null means no pending assignment
        /// work.
        /// </summary>
        private ISlotContentAssignmentManager _blSlotContentAssignmentManager;

        /// <summary>
        /// The requested slot name, which can run ahead of the BL until it is confirmed or
        /// reverted.
        /// </summary>
        private string _activeSlotName;
        /// <summary>
        /// The last audible slot read from the BL; only SlotConceptModel_AudibleSlotChanged writes
        /// it.
        /// </summary>
        private string _activeSlotNameConfirmed;
        /// <summary>
        /// Kept across TearDown/SetUp; SetUp overwrites it through the property.
        /// </summary>
        private bool _programsAreLinked;
        private bool _sidesAreCoupled;

        private SlotsEffectProvider _slotsEffectProvider;
        private SlotsContentEffectProvider _slotsContentEffectProvider;
    }
}

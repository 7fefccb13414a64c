/*
 * Wraps one business-logic (BL) session for the GUI facade. The BL session is created lazily
 * through a session manager, and each per-session BL interface is loaded into a BlInterfaces
 * holder the first time its property is read. Side-specific data (product infos, hearing
 * instruments, available and connected sides) is built by SetUp on demand and thrown away by
 * TearDown whenever the BL reports a session-state, connection-state or hearing-instrument change,
 * so the next side access rebuilds it. The component manager, session manager and several
 * component objects are static and shared by all instances; an instance count decides that the
 * first constructor fetches the managers and the last disposal releases them. End-session
 * properties need StartSaveFlow or StartRestoreFlow to have been called first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Bl.Connectioncontroller;
using Evvonex.Bl.Datalearning;
using Evvonex.Bl.Datalogging;
using Evvonex.Bl.Finetuning;
using Evvonex.Bl.Fittinghelper;
using Evvonex.Bl.Fittinghelper.Clientinteractive;
using Evvonex.Bl.Fittinghelper.Hisystemtransfer;
using Evvonex.Bl.Fittinghelper.Remfit;
using Evvonex.Bl.Fittingmodulenavigator;
using Evvonex.Bl.Fitting.Datalearning;
using Evvonex.Bl.Fitting.Datalogging;
using Evvonex.Bl.Fitting.Finetuning;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Bl.Hidetection;
using Evvonex.Bl.Hiselection;
using Evvonex.Bl.Officesessionmanager;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Bl.Reportmanager;
using Evvonex.Basetype;
using Evvonex.Common;
using Bsc = Evvonex.Gui.BLFacade;
using Evvonex.Localization;
using Evvonex.Gui.BLFacade;
using Bf = Evvonex;
using Evvonex.Service.Componentmanager;
using IFlowService = Evvonex.Flowcontroller.IFlowService;

namespace Evvonex.Gui.BLFacade.V01.Data
{
	/// <summary>
	/// Summary description for BlSessionData.
	/// </summary>
	internal class SessionData : BaseData,
	                             ISessionDataInternal,
	                             IAcousticOptionsEditorProviderDataInternal,
	                             IGraphViewProviderDataInternal
	{
		//====================================================================================================
		//----------------------------------------------------------------------------------------------------
		//     Constructor
		//----------------------------------------------------------------------------------------------------

		internal SessionData(ISession session) : base(session == null ? null : ((SessionNode)session).GetUpdaterDelegate)
		{
			// The base class gets the updater delegate of the given session node, or null when no
			// session is passed; a non-null session that is not a SessionNode makes the cast throw
			// InvalidCastException before any of this runs.
			Bf.Common.Log.DebugFlow("Creating {0}...", this);

			// We only create (HI-related) interfaces and ultimately end-session flows lazily, for reasons of performance 
			// (both labview and managed BL constructors can take (too) long to execute), therefore our 
			// constructors are trivial, along with the destructors, to minimize overhead.

			// But since there are a few objects that need to be accessed outside the gui process, 
			// we create them here on demand:

			if(_instanceCount++ == 0)
			{
				// ComponentManager:

				if(_blComponentManager == null)
				{
					// Only the instance that raises the shared count from 0 to 1 gets here. The
					// component manager is fetched only while the static is still null, and later
					// instances reuse the statics.
					_blComponentManager = FacadeV01.GetDisposableComponentManager();
					ThrowIfBLReturnsNull(_blComponentManager, "ComponentManager");
				}

				// SessionManager:

				Bf.Common.Log.DebugFlow("Retrieving SessionManager...");

				// LoadComponent goes through _blComponentManager, so the component manager must be
				// in place before this line.
				_blSessionManager = LoadComponent<IPublicSessionManager>("SessionManager");
				ThrowIfBLReturnsNull(_blSessionManager, "SessionManager");
				
				Bf.Common.Log.DebugFlow("SessionManager retrieved, TranslationHelper.TranslateBLStrings() called.");
			}

			// Session:

			Bf.Common.Log.DebugFlow("Deferring creating BlSession until we need it.");
		}

		/// <summary>
		/// Attached to the BL session's StateChanged in the BlSession getter, and detached again in
		/// DoDisposeManagedResources.
		/// </summary>
		private void BlSessionStateChanged(object sender, EventArgs e)
		{
			// The check comes first because reading BlSession on a disposed object would otherwise
			// create a new BL session lazily.
			ThrowIfDisposed();

			// The state read here only labels the log scope; UpdateSessionState reads it again
			// itself.
			var blSessionState = BlSession.GetState();

			using(Bf.Common.Log.GetIndenter("BlSessionStateChanged( {0} )", blSessionState))
			using(GetUpdater())
			{
				// SessionState is updated before the side data is discarded, so
				// HearingInstrumentsChanged listeners already see the new state. Both steps run
				// inside one GetUpdater() scope.
				UpdateSessionState();
				RaiseHearingInstrumentsChanged();
			}
		}

		/// <summary>
		/// Maps the BL state onto two values: only SessionLoaded gives Data, and every other BL
		/// state, including any unknown one, gives NoData. The setter raises SessionStateChanged
		/// only when the value actually changes.
		/// </summary>
		private void UpdateSessionState()
		{
			var blSessionState = BlSession.GetState();

			if(blSessionState == ESessionState.ESessionState_SessionLoaded)
			{
				SessionState = SessionState.Data; // no setup BEFORE BlSession has been initialized
			}
			else
			{
				SessionState = SessionState.NoData; // setup will be done by SlotConceptModel.GetHearingInstrument()
			}
		}

		/// <summary>
		/// Attached to the BL session's CanStartFittingChanged. It forwards the event to facade
		/// subscribers with a null sender, then raises the general Changed notification.
		/// </summary>
		private void SessionCanStartFittingChanged(object sender, EventArgs e)
		{
			using(GetUpdater())
			{
				if(_canStartFittingChanged != null)
				{
					_canStartFittingChanged(null, EventArgs.Empty);
				}

				RaiseChanged();
			}
		}

		/// <summary>
		/// SetUp is idempotent through _isSetUp. The flag is set before any BL call, so a nested
		/// SetUp call made while this one is still running returns at once. If a BL call throws
		/// part-way, the flag stays set and the partly built state stays until TearDown clears the
		/// flag.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]

		protected virtual void SetUp()
		{
			if(!_isSetUp)
			{
				_isSetUp = true;

				// Retrieve the HI-specific BL interfaces (at least once), as a sort of plugin-mechanism:

				foreach(Side side in Bf.Common.Sides.Both)
				{
					// Every side of Sides.Both gets an entry in both dictionaries, null when no
					// instrument is there, so later indexer lookups find the key. A hearing
					// instrument is asked for only when the side has a product info.
					var productInfo         = BlConnectionController.IsHIAvailable( side ) ? BlConnectionController.GetProductInfo(side) : null;
					_bl.ProductInfos[ side ] = productInfo;
					_bl.HearingInstruments[side] = null;

					if(productInfo != null)
					{
						var hearingInstrument = BlSlotConceptModel.GetHearingInstrument(side);

						_bl.HearingInstruments[side] = hearingInstrument;
					}
				}

				// In the second pass, each side that has a hearing instrument is classified by its
				// connection state. For example, Left connected and Right disconnected gives
				// available = Left|Right and connected = Left.
				_availableSides = Bf.Common.Sides.None;
				_connectedSides = Bf.Common.Sides.None;

				foreach(Side side in Bf.Common.Sides.Both)
				{
					if(_bl.HearingInstruments[side] != null)
					{
						var blConnectionState = BlConnectionController.GetHIConnectionState(side);

						switch(blConnectionState)
						{
						// Unknown leaves the switch and reaches the error log below without
						// counting the side; the other three cases use continue to skip the log.
						// Any enum value not listed here also ends up in the log.
						case ConnectionState.ConnectionState_Unknown:
							break;

						case ConnectionState.ConnectionState_NoHiAvailable:
							_availableSides |= side;
							continue;

						case ConnectionState.ConnectionState_Connected:
							_availableSides |= side;
							_connectedSides |= side;
							continue;

						case ConnectionState.ConnectionState_Disconnected:
							_availableSides |= side;
							continue;
						}

						Bf.Common.Log.Error("SessionData.SetUp(): Unexpected return value {0} from GetHIConnectionState()!", blConnectionState);
					}
				}

				// The connection-state handler is attached only when at least one side is
				// available; TearDown detaches it again.
				if(!_availableSides.IsEmpty)
				{
					BlConnectionController.HiConnectionStateChanged += ConnectionController_HiConnectionStateChanged;
				}
				
				using(GetUpdater())
				{
					// Consistency check: if the BL says the session is loaded but no side has an
					// instrument, the state is set back to NoData, which raises
					// SessionStateChanged.
					if(_availableSides.IsEmpty && (SessionState == SessionState.Data))
					{
						Bf.Common.Log.Fatal("SessionData.SetUp(): we're in SessionState.{0}, but BLPublicSession.HasHearingInstrument() returns none!", SessionState);
						SessionState = SessionState.NoData;
					}

					RaiseChanged();
				}
			}
		}

		/// <summary>
		/// TearDown undoes SetUp. It detaches the connection handler, disposes every cached hearing
		/// instrument and product info, empties both dictionaries and clears _isSetUp, so the next
		/// side accessor rebuilds everything. _availableSides and _connectedSides keep their old
		/// values until that rebuild.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]

		protected virtual void TearDown()
		{
			Bf.Common.Log.DebugFlow("Discarding HI-specific BL interfaces");

			if(_bl.ConnectionController != null)
			{
				// The field is tested instead of the property, so TearDown never loads a
				// connection controller or creates a BL session just to detach a handler.
				BlConnectionController.HiConnectionStateChanged -= ConnectionController_HiConnectionStateChanged;
			}

			foreach(var hearingInstrument in _bl.HearingInstruments.Values)
			{
				if(hearingInstrument != null)
				{
					hearingInstrument.Dispose();
				}
			}
			
			_bl.HearingInstruments.Clear();

			foreach(var productInfo in _bl.ProductInfos.Values)
			{
				if(productInfo != null)
				{
					productInfo.Dispose();
				}
			}

			_bl.ProductInfos.Clear();

			_isSetUp = false;
		}

		/// <summary>
		/// The order matters. TearDown runs first while the connection controller is still alive,
		/// then the end-session handler and flow controller are released, then the BL session is
		/// unhooked and destroyed, and after that every cached interface is disposed. Shared
		/// statics go only when the last instance is disposed.
		/// </summary>
		protected override void DoDisposeManagedResources()
		{
			TearDown();

			if(_bl.EndSessionControl != null)
			{
				_bl.EndSessionControl.Changed -= EndSessionControl_Changed;
			}

			DisposeSafely(ref _endSessionFlowController);

			if(_bl.Session != null)
			{
				var session         = _bl.Session;
				session.CanStartFittingChanged -= SessionCanStartFittingChanged;
				session.StateChanged           -= BlSessionStateChanged;
				
				// While frozen, the session manager has been told to keep a copy, so the session
				// is not destroyed here; the local reference is still disposed below.
				if(!_sessionFrozen)
				{
					// _bl.Session is known to be non-null here, so BlSession only returns it and
					// creates nothing.
					Bf.Common.Log.DebugFlow("Destroying BLSession BL_{0}", BlSession.GetHashCode());
					_blSessionManager.DestroySession(_bl.Session);
				}
				
				DisposeSafely(ref _bl.Session);
			}
			

			DisposeSafely(ref _bl.ClientDataEditor);
			DisposeSafely(ref _bl.ClientInteractive);
			DisposeSafely(ref _bl.ConnectionController);
			DisposeSafely(ref _bl.ControlFactory);
			DisposeSafely(ref _bl.DataLearning);
			DisposeSafely(ref _bl.DataLogging);
			DisposeSafely(ref _bl.DataLoggingControl);
			DisposeSafely(ref _bl.EndSessionControl);
			DisposeSafely(ref _bl.EndSessionFlow);
			DisposeSafely(ref _bl.FineTuning);
			DisposeSafely(ref _bl.FittingModuleNavigator);
			DisposeSafely(ref _bl.GraphViewProvider);
			DisposeSafely(ref _bl.HIDetection);
			DisposeSafely(ref _bl.OfficeSessionManager);
			DisposeSafely(ref _bl.RemFit);
			DisposeSafely(ref _bl.ReportManager);
			DisposeSafely(ref _bl.SlotConceptControlComponent);
			DisposeSafely(ref _bl.SlotConceptModel);
			DisposeSafely(ref _bl.TransactionManager);
			DisposeSafely(ref _bl.ViewFactory);
			DisposeSafely(ref _bl.HITransferMachine);

			_dataRepository.Clear();

			// The count is logged as count-1 before the decrement, so the message shows how many
			// instances remain afterwards.
			Bf.Common.Log.DebugFlow("{0} disposed ({1} session(s) left)", this, _instanceCount-1);

			// With two live instances, the first disposal takes the count from 2 to 1 and keeps
			// the statics; the second takes it from 1 to 0 and releases the component manager, the
			// session manager and the slot-concept model component. The data-logging,
			// fitting-helper and HI-selection components are released only at process exit.
			if(--_instanceCount == 0)
			{
				DisposeSafely(ref _blComponentManager);
				DisposeSafely(ref _blSessionManager);
				DisposeSafely(ref _blSlotConceptModelComponent);
			}

			base.DoDisposeManagedResources();
		}

		/// <summary>
		/// Holds the per-session BL interfaces, each null until its lazy property fills it.
		/// Replacing the whole object, as DestroyBlSession does, resets every lazy slot at once;
		/// the two dictionaries are readonly and are only emptied by TearDown.
		/// </summary>
		private class BlInterfaces
		{
			public IPublicSession                                              Session;
			public IClientDataEditor                                           ClientDataEditor;
			public IClientInteractive                                          ClientInteractive;
			public IConnectionController                                       ConnectionController;
			public IControlFactory                                             ControlFactory;
			public IDataLearning                                               DataLearning;
			public IDataLoggingControl                                         DataLoggingControl;
			public IDataLogging                                                DataLogging;
			public IEndSessionControl                                          EndSessionControl;
			public IEndSessionFlow                                             EndSessionFlow;
			public IFineTuning                                                 FineTuning;
			public Evvonex.Bl.Fittingmodulenavigator.IFittingModuleNavigator                                     FittingModuleNavigator;
			public IGraphViewProvider                                          GraphViewProvider;
			/// <summary>
			/// Keyed by side; a null value means the side has no instrument, or that the cached one
			/// was found invalid and released.
			/// </summary>
			public readonly IDictionary<Side, Evvonex.Bl.Fitting.Slotconceptmodel.IHearingInstrument>              HearingInstruments = new Dictionary<Side, Evvonex.Bl.Fitting.Slotconceptmodel.IHearingInstrument>();
			public IHIDetection                                                HIDetection;
			public Evvonex.Bl.Officesessionmanager.IOfficeSessionManager                                       OfficeSessionManager;
			public IRemFit                                                     RemFit;
			public IReportManager                                              ReportManager;
			public IHITransferMachine                                          HITransferMachine;

			/// <remarks>
			/// We don't bother to establish a new connection if the session is cleared.
			/// If the session is destroyed, however, this is indicated by PublicSession.IsDisposed(),
			/// so we need to dispose (and invalidate) the product info:
			/// </remarks>
			public readonly IDictionary<Side, IProductInfo>                    ProductInfos = new Dictionary<Side, IProductInfo>();

			public ISlotConceptModel SlotConceptModel;
			public ISlotConceptControlComponent SlotConceptControlComponent;
			public ITransactionManager TransactionManager;
			public IViewFactory ViewFactory;
		}

		/// <summary>
		/// The zero default of _sessionState is treated as "not yet computed", so the first read
		/// derives it from the BL. That read may create the BL session through BlSession.
		/// </summary>
		public SessionState SessionState
		{
			get
			{
				if(_sessionState == 0)
				{
					UpdateSessionState();
				}

				return _sessionState;
			}

			private set
			{
				// Writing the current value again only logs and returns, so no SessionStateChanged
				// event fires for it.
				if(_sessionState == value)
				{
					Bf.Common.Log.DebugDetails("SessionData.SessionState.set( {0} ):  unchanged", value);
					return;
				}

				using(Bf.Common.Log.GetIndenter(Bf.Common.Log.TraceLevel.Info, "SessionData.SessionState.set():  {0}  =>  {1}", _sessionState, value))
				using(GetUpdater())
				{
					_sessionState = value;

					// The event is raised with a null sender inside the updater scope, after the
					// new value is stored, so handlers read the new state.
					if(_sessionStateChanged != null)
					{
						_sessionStateChanged(null, EventArgs.Empty);
					}
				}
			}
		}



		//====================================================================================================
		//----------------------------------------------------------------------------------------------------
		//     ISessionData

		#region ISessionData

		public Bf.Common.Sides AvailableSides
		{
			// In NoData the result is recomputed from the product infos instead of being taken
			// from the connection-state classification. For example, a product info only for Right
			// gives Right even if SetUp counted nothing. In Data the value cached by SetUp is
			// returned.
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				ThrowIfDisposed();

				// SetUp has to run before the cached side fields are read, because those fields
				// are only filled by it.
				SetUp();

				if(SessionState == SessionState.NoData)
				{
					// all info will be invalid if there is no ProductInfo, so it is better to start over
					// (to avoid caching invalid values in the SlotConceptModel):

					_availableSides = Bf.Common.Sides.None;

					foreach(var side in Bf.Common.Sides.Both)
					{
						if(BlProductInfos[side] != null)
						{
							_availableSides |= side;
						}
					}
				}

				return _availableSides;
			}
		}

		public Bf.Common.Sides ConnectedSides
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// Connected sides come only from SetUp's connection-state pass, so they stay
				// unchanged until a TearDown makes SetUp run again.
				ThrowIfDisposed();

				SetUp();

				return _connectedSides;
			}
		}

		public Bf.Common.Sides WritableSides
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				ThrowIfDisposed();

				// With nothing connected but both sides available, the result is both sides; with
				// only Left connected, it is Left alone, even if Right is available.
				return ConnectedSides.HasNone
					? AvailableSides     // Simulation Mode
					: ConnectedSides;    // Connection Mode: everything connected must be writable (e.g. for EndSession to HI and/or NOAH)
			}
		}

		public Bf.Common.Side PreferredSide
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			  {
			    // A zero _preferredSide means "unset", and the getter then falls back to either
			    // available side. Only code in this assembly can set it.
			    return _preferredSide == 0 ? AvailableSides.GetEither() : _preferredSide;
			  }

			internal set
			{
			  _preferredSide = value;
			}
		}

		public bool CanStartFitting
		{
			get
			{
				// Before the session is loaded, this asks whether a new fitting can start;
				// afterwards it asks whether the existing fitting can be reinitialized.
				// StartFitting picks its BL call by the same rule.
				return (SessionState == SessionState.NoData)
					? BlSession.CanStartFitting()
					: BlSession.CanReInitializeFitting();
			}
		}

		/// <summary>
		/// The result is false when CanStartFitting is false, without any BL call. The whole call
		/// runs in one updater scope and one timing scope, whose label says whether a
		/// reinitialization was done.
		/// </summary>
		public bool StartFitting()
		{
			bool started = false;

			using(var t = Bf.Common.Performance.GetScope("SessionData.StartFitting()" + ((SessionState == SessionState.NoData) ? "" : " (actually ReInitializeFitting())")))
			using(GetUpdater())
			{
				if(CanStartFitting)
				{
					using(Bf.Common.Performance.GetScope("BL.StartFitting()" + ((SessionState == SessionState.NoData) ? "" : " (actually ReInitializeFitting())")))
					{
						if(SessionState == SessionState.NoData)
						{
							started = BlSession.StartFitting();
						}
						else
						{
							started = BlSession.ReInitializeFitting();
						}
					}

					// SessionState is read again after the BL call. If the BL's StateChanged event
					// has already moved it to Data, BlSessionStateChanged has done the discard,
					// and this one is skipped.
					if(SessionState == SessionState.NoData)
					{
						RaiseHearingInstrumentsChanged();
					}
				}

				// The result is added to the timing scope's context for the performance log.
				t.Context += string.Format("  <= {0}", started);
			}

			return started;
		}

		public Token? StartFittingButtonText
		{
			get
			{
				if(SessionState == SessionState.NoData)
				{
					// In NoData, the fit text is chosen when any side is connected and the
					// simulate text otherwise; once data is loaded, it is always the reinitialize
					// text.
					return (ConnectedSides != Bf.Common.Sides.None) ? Evvonex.Gui.Common.Tokens.BTN_FIT : Evvonex.Gui.Common.Tokens.BTN_SIMULATE;
				}

				return Evvonex.Gui.Common.Tokens.BTN_REINITIALIZE;
			}
		}

		/// <summary>
		/// Removing before adding keeps a handler that subscribes twice from being called twice.
		/// Removing a handler that is not attached does nothing.
		/// </summary>
		public event EventHandler CanStartFittingChanged
		{
			add
			{
				_canStartFittingChanged -= value;
				_canStartFittingChanged += value;
			}

			remove
			{
				_canStartFittingChanged -= value;
			}
		}

		public event EventHandler SessionStateChanged
		{
			add
			{
				_sessionStateChanged -= value;
				_sessionStateChanged += value;
			}

			remove
			{
				_sessionStateChanged -= value;
			}
		}


		// IEndSessionControl

		public bool CanSaveToHIs
		{
			get
			{
				return BlEndSessionControl.CanSaveToHI();
			}
		}

		public bool ShallSaveToHIs
		{
			get
			{
				return BlEndSessionControl.GetSaveToHI();
			}

			set
			{
				// The BL setter is called only when the value differs, so writing the current
				// value makes no BL call. The same holds for ShallSaveToNoah and Comment.
				if(value != ShallSaveToHIs)
				{
				  BlEndSessionControl.SetSaveToHI(value);
				}
			}
		}

		public bool ShallSaveToNoah
		{
			get
			{
				return BlEndSessionControl.GetSaveToNoah();
			}

			set
			{
			  if(value != ShallSaveToNoah)
				{
				  BlEndSessionControl.SetSaveToNoah(value);
			  }
			}
		}

		public int CommentMaxSize
		{
			get
			{
				return BlSession.GetMaxCommentSize();
			}
		}

		public string Comment
		{
			get
			{
				return BlEndSessionControl.GetComment();
			}

			set
			{
				if(value != Comment)
				{
				  BlEndSessionControl.SetComment(value);
				}
			}
		}

		// ReSharper disable once InconsistentNaming

		public bool CanStartSaveFlow
		{
			get
			{
				return BlEndSessionControl.CanStartSaveFlow();
			}
		}

		/// <summary>
		/// Precondition: CanStartSaveFlow must be true, or the call logs an error and throws
		/// ApplicationException with the logged message. Any earlier flow and its controller are
		/// released before the new flow is stored.
		/// </summary>
		public IFlowController StartSaveFlow()
		{
			if(CanStartSaveFlow)
			{
				using(var indenter = Bf.Common.Log.GetIndenter(Bf.Common.Log.TraceLevel.ProceduralFlow, "SessionData.StartSaveFlow"))
				{
					// The controller wraps the previous flow, so it is disposed before that flow
					// is.
					DisposeSafely(ref _endSessionFlowController);

					DisposeSafely(ref _bl.EndSessionFlow);

					_bl.EndSessionFlow = BlEndSessionControl.StartSaveFlow();
					ThrowIfBLReturnsNull(_bl.EndSessionFlow, "EndSessionFlow");

					indenter.Context += string.Format(
						"  <== NeedsWizard={0}, HasFlowController={1}",
						BlEndSessionFlow.NeedsWizard(),
						((IFlowService)BlEndSessionFlow).HasFlowController()
					);
				}

				// This may be null when the new flow needs no wizard or offers no flow controller.
				return EndSessionFlowController;
			}

			var message = Bf.Common.Log.Error("SessionData.StartSaveFlow(): CanStartSaveFlow is false!");
			throw new ApplicationException(message);
		}

		/// <summary>
		/// Same sequence as StartSaveFlow, but there is no CanStart check before the BL restore
		/// flow is started.
		/// </summary>
		public IFlowController StartRestoreFlow()
		{
			using(var indenter = Bf.Common.Log.GetIndenter(Bf.Common.Log.TraceLevel.ProceduralFlow, "SessionData.StartRestoreFlow"))
			{
				DisposeSafely(ref _endSessionFlowController);

				DisposeSafely(ref _bl.EndSessionFlow);

				_bl.EndSessionFlow = BlEndSessionControl.StartRestoreFlow();
				ThrowIfBLReturnsNull(_bl.EndSessionFlow, "EndSessionFlow");

				indenter.Context += string.Format(
					"  <== NeedsWizard={0}, HasFlowController={1}",
					BlEndSessionFlow.NeedsWizard(),
					((IFlowService)BlEndSessionFlow).HasFlowController()
					);
			}

			return EndSessionFlowController;
		}

		/// <summary>
		/// Builds the wrapper lazily and only when the flow needs a wizard and has a flow
		/// controller; otherwise it returns null, and the checks run again on each read. Reading it
		/// before a flow is started throws from BlEndSessionFlow.
		/// </summary>
		public IFlowController EndSessionFlowController
		{
			get
			{
				if(_endSessionFlowController == null)
				{
					if(BlEndSessionFlow.NeedsWizard())
					{
						if(((IFlowService)BlEndSessionFlow).HasFlowController())
						{
							var controller = ((IFlowService)BlEndSessionFlow).GetFlowController();
							ThrowIfBLReturnsNull(controller, "EndSessionFlow.GetFlowController()");
							_endSessionFlowController = new EndSessionFlowController(this, controller, BlEndSessionFlow);
						}
					}
				}

				return _endSessionFlowController;
			}
		}

		public string EndSessionStatusInformation
		{
			get
			{
				// This property and the password members below all read BlEndSessionFlow, so they
				// throw until StartSaveFlow or StartRestoreFlow has been called.
				return ((IFlowService)BlEndSessionFlow).GetStatusInformation();
			}
		}

		public int PasswordMaxLength
		{
			get
			{
				return BlEndSessionFlow.GetMaxPasswordLength();
			}
		}

		public bool HasPasswordExpirationDate
		{
			get
			{
				return BlEndSessionFlow.HasPasswordExpirationDate();
			}
		}

		public string PasswordExpirationDate
		{
			get
			{
				// Returns null when the flow reports no expiration date, so the BL date getter is
				// not called in that case.
				return HasPasswordExpirationDate ? Convert.Date(BlEndSessionFlow.GetPasswordExpirationDate()) : null;
			}
		}

		public void SetPassword(string password1, string password2)
		{
			BlEndSessionFlow.SetPassword(password1, password2);
		}

		public string TodaysDate
		{
			get
			{
				return Convert.Date(DateTime.Now.Date);
			}
		}

		public string SessionDate
		{
			get
			{
				return Convert.Date(BlSession.GetOfficeSessionDate());
			}
		}

		public string NoahUser
		{
			get
			{
				return BlSession.GetOfficeUserId();
			}
		}

		public bool MustStartDetection
		{
			get
			{
				return BlSession.MustStartDetection();
			}
		}

		#endregion // ISessionData



		//====================================================================================================
		//----------------------------------------------------------------------------------------------------
		//     ISessionDataInternal

		#region ISessionDataInternal

		/// <remarks>
		/// Called once at the very beginning (after autologon with NoahLink and hi already connected),
		/// after LanguageSelect to load the available localization languages:
		/// </remarks>
		public void TranslateBLStrings()
		{
			// Uses the shared static component manager, so any instance can trigger the
			// translation.
			TranslationHelper.TranslateBLStrings(_blComponentManager);
		}

		/// <remarks>
		/// Called once at the very beginning (after autologon and no hi connected);
		/// determines in advance if MustRecreate() will return true, so the 'new fitting' can be started right away:
		/// </remarks>
		public bool MustRecreate
		{
			get
			{
				// Asks the session manager about the next session it would create, not about this
				// instance's current session.
				return _blSessionManager.NextSessionHasContent();
			}
		}

		/// <remarks>
		/// Called once at the very beginning (after autologon and no hi connected),
		/// determines in advance if the first connected HI is based on FLEX technology,
		/// so that localization tokens are used that are available right away(!) for MiniClient/Office
		/// OHF PDF fitting reports (which currently are still generated BEFORE the BL has read the
		/// HI or has been translated to the language that is specified there):
		/// </remarks>
		public bool IsFlexFamily
		{
			// Queries the connection controller directly instead of SetUp's cache, so it works
			// before SetUp has run; reading the controller may still create the BL session. The
			// product infos fetched here are not stored in ProductInfos.
			get
			{
				// Take the first FLEX found:

				foreach(var side in Bf.Common.Sides.Both)
				{
					var current = (ESide) side;
					if(BlConnectionController.IsHIAvailable(current))
					{
						var prodInfo = BlConnectionController.GetProductInfo(current);
						if(prodInfo.IsFlexInstrument())
						{
							// Sides are checked in the order of Sides.Both, and the first one that
							// reports a FLEX instrument ends the search.
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// The flag is set even when no manager or session exists yet. Only an existing session is
		/// frozen, because the field is tested instead of BlSession, so freezing never creates one.
		/// </summary>
		public void FreezeBlSession()
		{
			_sessionFrozen = true;
			Bf.Common.Log.DetailedFlow("Freezing BlSession");

			if(_blSessionManager != null && _bl.Session != null)
			{
				// Tell the Freezer to create a temporary copy
				_blSessionManager.FreezeSession(BlSession);
			}
		}

		/// <summary>
		/// Only the flag is cleared; the session manager is not called.
		/// </summary>
		public void UnfreezeBlSession()
		{
			_sessionFrozen = false;
			Bf.Common.Log.DetailedFlow("Unfreezing BlSession");
		}

		/// <summary>
		/// Discards BL data based on the current HIs. Call this before replacing an existing HI.
		/// </summary>
		public void DiscardInstruments()
		{
			// Same effect as a BL hearing-instrument change: side data is torn down, the
			// slot-concept model is released, and HearingInstrumentsChanged is raised.
			RaiseHearingInstrumentsChanged();
		}

		/// <summary>
		/// When no session exists, this only clears the frozen flag. Otherwise the BL session is
		/// destroyed unless frozen, and the interface holder is replaced, so every lazy property
		/// loads anew against the next session.
		/// </summary>
		public void DestroyBlSession()
		{
			if(_bl.Session != null)
			{
				if(!_sessionFrozen)
				{
					Bf.Common.Log.DetailedFlow("Destroying BlSession");
					_blSessionManager.DestroySession(_bl.Session);
				}
				else
				{
					Bf.Common.Log.DetailedFlow("Session frozen. NOT Destroying BlSession");
				}

				// Clean up BLInterfaces and re-create; the side-specific ones are discarded first,
				// so the next side access runs SetUp against the new session.
				TearDown();
				_bl = null;
				// The rest of the old interface set is dropped without being disposed here.
				_bl = new BlInterfaces();
			}

			// A freeze lasts only until the next DestroyBlSession, whether or not a session
			// existed.
			_sessionFrozen = false;
		}

		#endregion // ISessionDataInternal



		//====================================================================================================
		//----------------------------------------------------------------------------------------------------
		//     IGraphViewProviderDataInternal

		// ReSharper disable once InconsistentNaming

		IGraphView IGraphViewProviderDataInternal.GetDisposableBlGraphView(string graphType, Side side, string slotName)
		{
			// A null or empty slot name gives a side-level graph view; any other name gives a view
			// for that slot. The view is not cached here, so each call creates a new one.
			ThrowIfDisposed();

			var blGraphView = string.IsNullOrEmpty(slotName)
				? BlGraphViewProvider.CreateGraphView(graphType, side)
				: BlGraphViewProvider.CreateSlotGraphView(graphType, side, slotName);

			ThrowIfBLReturnsNull(blGraphView, "GraphViewProvider.GraphView");
			return blGraphView;
		}



		//====================================================================================================
		//----------------------------------------------------------------------------------------------------
		//     IAcousticOptionsEditorProviderDataInternal

		// ReSharper disable once InconsistentNaming

		[System.Diagnostics.DebuggerStepThrough]

		IAcousticOptionsEditor IAcousticOptionsEditorProviderDataInternal.GetDisposableBlAcousticOptionsEditor(Side side)
		{
			ThrowIfDisposed();

			Bf.Common.Log.DebugFlow("Retrieving AcousticOptionsEditorComponent...");
			// The component is loaded for each call and disposed when the using block ends. The
			// editor is returned without being kept by this object.
			using(var blAcousticOptionsEditorComponent = LoadComponent<IAcousticOptionsEditorComponent>("AcousticOptionsEditor"))
			{
				ThrowIfBLReturnsNull(blAcousticOptionsEditorComponent, "AcousticOptionsEditor");

				Bf.Common.Log.DebugFlow("Retrieving AcousticOptionsEditor({0})...", side);
				IAcousticOptionsEditor blAcousticOptionsEditor = blAcousticOptionsEditorComponent.GetAcousticOptionsEditor(BlSession, side);
				ThrowIfBLReturnsNull(blAcousticOptionsEditor, "AcousticOptionsEditor");

				return blAcousticOptionsEditor;
			}
		}




		//====================================================================================================
		//======================================== PRIVATE / FRIEND ==========================================



		//----------------------------------------------------------------------------------------------------
		//     Session-specific data
		//----------------------------------------------------------------------------------------------------

		private readonly Dictionary<string, IBaseData>              _dataRepository = new Dictionary<string, IBaseData>();

		// Native Interfaces

		private                             SessionState            _sessionState;
		/// <summary>
		/// Replaced as a whole by DestroyBlSession; every lazy Bl* property reads and fills its
		/// fields.
		/// </summary>
		private                             BlInterfaces            _bl             = new BlInterfaces();
		private                             Side                    _preferredSide;
		/// <summary>
		/// Rewritten by SetUp, and by AvailableSides while in NoData.
		/// </summary>
		private                             Sides                   _availableSides = Bf.Common.Sides.None;
		private                             Sides                   _connectedSides = Bf.Common.Sides.None;


		//----------------------------------------------------------------------------------------------------

		private event EventHandler  _canStartFittingChanged;
		private event EventHandler  _sessionStateChanged;
		/// <summary>
		/// Raised with this instance as sender, while the two private events above use a null
		/// sender.
		/// </summary>
		internal event EventHandler HearingInstrumentsChanged;

		/// <summary>
		/// Caches the wrapper built by EndSessionFlowController; released whenever a new save or
		/// restore flow starts and on disposal.
		/// </summary>
		private EndSessionFlowController _endSessionFlowController;
		/// <summary>
		/// While true, DestroyBlSession and disposal leave the BL session to the session manager
		/// instead of destroying it.
		/// </summary>
		private bool _sessionFrozen = false;

		/// <summary>
		/// Same pattern as most properties below: load the component, ask it for the instance,
		/// dispose the component at the end of the using block, and cache the instance in _bl until
		/// the holder is replaced or disposed. This one does not need the BL session.
		/// </summary>
		internal Evvonex.Bl.Officesessionmanager.IOfficeSessionManager BlOfficeSessionManager
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.OfficeSessionManager == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving OfficeSessionManagerComponent...");
					using(var blOfficeSessionManagerComponent = LoadComponent<IOfficeSessionManagerComponent>("OfficeSessionManager"))
					{
						ThrowIfBLReturnsNull(blOfficeSessionManagerComponent, "OfficeSessionManagerComponent");

						Bf.Common.Log.DebugFlow("Retrieving OfficeSessionManager...");
						_bl.OfficeSessionManager = blOfficeSessionManagerComponent.GetOfficeSessionManager();
						ThrowIfBLReturnsNull(_bl.OfficeSessionManager, "OfficeSessionManager", "Is Office[d].dll missing or unregistered?");
					}
				}

				return _bl.OfficeSessionManager;
			}
		}

		internal Evvonex.Bl.Fittingmodulenavigator.IFittingModuleNavigator BlFittingModuleNavigator
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{

				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.FittingModuleNavigator == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving FittingModuleNavigatorComponent...");
					using(var blFittingModuleNavigatorComponent = LoadComponent<IFittingModuleNavigatorComponent>("FittingModuleNavigator"))
					{
						ThrowIfBLReturnsNull(blFittingModuleNavigatorComponent, "FittingModuleNavigatorComponent");

						Bf.Common.Log.DebugFlow("Retrieving FittingModuleNavigator...");
						_bl.FittingModuleNavigator = blFittingModuleNavigatorComponent.GetFittingModuleNavigator();
						ThrowIfBLReturnsNull(_bl.FittingModuleNavigator, "FittingModuleNavigator", "Is Office[d].dll missing or unregistered?");
					}
				}

				return _bl.FittingModuleNavigator;
			}
		}

		/// <summary>
		/// Created against BlSession on the first read, so reading it creates the BL session if
		/// needed.
		/// </summary>
		internal IReportManager BlReportManager
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{

				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.ReportManager == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving ReportManagerComponent...");
					using(var blReportManagerComponent = LoadComponent<IReportManagerComponent>("ReportManager"))
					{
						ThrowIfBLReturnsNull(blReportManagerComponent, "ReportManagerComponent");

						Bf.Common.Log.DebugFlow("Retrieving ReportManager...");
						// this is dependent on states computed by the slot concept
						_bl.ReportManager = blReportManagerComponent.GetReportManager(BlSession);
						ThrowIfBLReturnsNull(_bl.ReportManager, "ReportManager");
					}
				}

				return _bl.ReportManager;
			}
		}

		internal IClientDataEditor BlClientDataEditor
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.ClientDataEditor == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving ClientDataEditorComponent...");
					using(var blClientDataEditorComponent = LoadComponent<IClientDataEditorComponent>("ClientDataEditor"))
					{
						ThrowIfBLReturnsNull(blClientDataEditorComponent, "ClientDataEditorComponent");

						Bf.Common.Log.DebugFlow("Retrieving ClientDataEditor...");
						_bl.ClientDataEditor = blClientDataEditorComponent.GetClientDataEditor(BlSession);
						ThrowIfBLReturnsNull(_bl.ClientDataEditor, "ClientDataEditor", "Is Office[d].dll missing or unregistered?");
					}
				}

				return _bl.ClientDataEditor;
			}
		}

		/// <summary>
		/// Static and shared by all instances. It is not released when the last instance is
		/// disposed, only at process exit, which is why it is not loaded inside a using block.
		/// </summary>
		private static IFittingHelperComponent _blFittingHelperComponent;

		internal IFittingHelperComponent BlFittingHelperComponent
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				// FittingHelperComponent is static:

				if(_blFittingHelperComponent == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving FittingHelperComponent...");
					// A fitting helper component can work without tight connection to BL session
					_blFittingHelperComponent = LoadComponent<IFittingHelperComponent>("FittingHelper");
					ThrowIfBLReturnsNull(_blFittingHelperComponent, "FittingHelperComponent");
				}

				return _blFittingHelperComponent;
			}
		}

		internal IHITransferMachine BlHiTransferMachine
		{
			get
			{
				// The log line is written on every read, also when the cached instance is
				// returned.
				Bf.Common.Log.DebugFlow("Retrieving HITransferMachine...");

				if(_bl.HITransferMachine == null)
				{
					// A null transfer machine throws here, while RemFit and ClientInteractive
					// below accept null.
					_bl.HITransferMachine = BlFittingHelperComponent.GetHITransferMachine(BlSession);
					ThrowIfBLReturnsNull(_bl.HITransferMachine, "HITransferMachine");
				}

				return _bl.HITransferMachine;
			}
		}

		internal IRemFit BlRemFit
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.RemFit == null)
				{
					var blFittingHelperComponent = BlFittingHelperComponent;

					Bf.Common.Log.DebugFlow("Retrieving RemFit...");
					_bl.RemFit = blFittingHelperComponent.GetRemFit(BlSession);

					// A null RemFit is only logged, and the field stays null, so every later read
					// asks the BL again and callers have to handle null.
					if(_bl.RemFit == null)
					{
						Bf.Common.Log.DetailedFlow("BL.FittingHelperComponent.GetRemFit() returned null!");
					}
				}

				return _bl.RemFit;
			}
		}

		internal IClientInteractive BlClientInteractive
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.ClientInteractive == null)
				{
					var blFittingHelperComponent = BlFittingHelperComponent;

					Bf.Common.Log.DebugFlow("Retrieving ClientInteractive...");
					_bl.ClientInteractive = blFittingHelperComponent.GetClientInteractive(BlSession);

					if(_bl.ClientInteractive == null)
					{
						// As with RemFit, null is logged and returned, and a later read retries
						// the BL.
						Bf.Common.Log.DetailedFlow("BL.FittingHelperComponent.GetClientInteractive() returned null!");
					}
				}

				return _bl.ClientInteractive;
			}
		}

		internal IControlFactory BlControlFactory
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.ControlFactory == null)
				{
					// Reading BlSlotConceptControlComponent first makes sure the slot-concept
					// model exists before the factory is requested.
					_bl.ControlFactory = BlSlotConceptControlComponent.GetControlFactory(BlSession);
					ThrowIfBLReturnsNull(_bl.ControlFactory, "ControlFactory");
				}

				return _bl.ControlFactory;
			}
		}

		/// <summary>
		/// One static component serves DataLoggingControl, DataLogging, FineTuning and DataLearning
		/// for every instance, and it is released only at process exit.
		/// </summary>
		private static IDataLoggingComponent _blDataLoggingComponent;

		internal IDataLoggingComponent BlDataLoggingComponent
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				// DataLoggingComponent is static:

				if(_blDataLoggingComponent == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving DataLoggingComponent...");
					_blDataLoggingComponent = LoadComponent<IDataLoggingComponent>("DataLogging");
					ThrowIfBLReturnsNull(_blDataLoggingComponent, "DataLoggingComponent");
				}

				return _blDataLoggingComponent;
			}
		}

		internal IDataLoggingControl BlDataLoggingControl
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.DataLoggingControl == null)
				{
					var blDataLoggingComponent = BlDataLoggingComponent;

					Bf.Common.Log.DebugFlow("Retrieving DataLoggingControl...");
					// Unlike DataLogging, FineTuning and DataLearning, the control is not checked
					// with IsObjectValid on later reads.
					_bl.DataLoggingControl = blDataLoggingComponent.CreateDataLoggingControl(BlSession);
					ThrowIfBLReturnsNull(_bl.DataLoggingControl, "DataLoggingControl");
				}

				return _bl.DataLoggingControl;
			}
		}

		internal IDataLogging BlDataLogging
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				// Check if the object's been invalidated
				if(_bl.DataLogging != null && !_bl.DataLogging.IsObjectValid())
				{
					// we shouldn't have got here because this object gets disposed whenever the session disposes or HIs are recreated.
					Bf.Common.Log.Warning("SessionData.DataLogging: BLDataLogging was disposed by BL, refreshing...");

					// refresh
					DisposeSafely(ref _bl.DataLogging);
				}

				// Created on the first read, and again after an object reported invalid above has
				// been released.
				if(_bl.DataLogging == null)
				{
					var blDataLoggingComponent = BlDataLoggingComponent;

					Bf.Common.Log.DebugFlow("Retrieving DataLogging...");
					_bl.DataLogging = blDataLoggingComponent.CreateDataLogging(BlSession);
					ThrowIfBLReturnsNull(_bl.DataLogging, "DataLogging");
				}

				return _bl.DataLogging;
			}
		}

		internal IFineTuning BlFineTuning
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				// Check if the object's been invalidated
				if(_bl.FineTuning != null && !_bl.FineTuning.IsObjectValid())
				{
					// we shouldn't have got here because this object gets disposed whenever the session disposes or HIs are recreated.
					Bf.Common.Log.Warning("SessionData.FineTuning: FineTuning was disposed by BL, refreshing...");

					// refresh
					DisposeSafely(ref _bl.FineTuning);
				}

				if(_bl.FineTuning == null)
				{
					var blDataLoggingComponent = BlDataLoggingComponent;          // delegate to BlDataLogging (both share the same BLDataLoggingComponent)

					Bf.Common.Log.DebugFlow("Retrieving FineTuning...");
					_bl.FineTuning = blDataLoggingComponent.CreateFineTuning(BlSession);
					ThrowIfBLReturnsNull(_bl.FineTuning, "FineTuning");
				}

				return _bl.FineTuning;
			}
		}

		internal IDataLearning BlDataLearning
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				// Check if the object's been invalidated
				if(_bl.DataLearning != null && !_bl.DataLearning.IsObjectValid())
				{
					// we shouldn't have got here because this object gets disposed whenever the session disposes or HIs are recreated.
					Bf.Common.Log.Warning("SessionData.DataLearning: DataLearning was disposed by BL, refreshing...");

					// refresh
					DisposeSafely(ref _bl.DataLearning);
				}

				if(_bl.DataLearning == null)
				{
					// Create new object
					var blDataLoggingComponent = BlDataLoggingComponent;          // delegate to BlDataLogging (both share the same BLDataLoggingComponent)
					Bf.Common.Log.DebugFlow("Retrieving DataLearning...");
					_bl.DataLearning = blDataLoggingComponent.CreateDataLearning(BlSession);
					ThrowIfBLReturnsNull(_bl.DataLearning, "DataLearning");
				}

				return _bl.DataLearning;
			}
		}

		/// <summary>
		/// Handlers are attached once, when the control is first created; DoDisposeManagedResources
		/// detaches them before disposing the control.
		/// </summary>
		private IEndSessionControl BlEndSessionControl
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.EndSessionControl == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving EndSessionControl...");
					_bl.EndSessionControl = BlSession.GetEndSessionControl();
					ThrowIfBLReturnsNull(_bl.EndSessionControl, "EndSessionControl");

					_bl.EndSessionControl.Changed += EndSessionControl_Changed;
				}

				return _bl.EndSessionControl;
			}
		}

		/// <summary>
		/// Turns any BL end-session change into the facade's general Changed notification inside an
		/// updater scope.
		/// </summary>
		private void EndSessionControl_Changed(object sender, EventArgs e)
		{
			using(GetUpdater())
			{
				RaiseChanged();
			}
		}

		/// <summary>
		/// Never created lazily: it throws ApplicationException until StartSaveFlow or
		/// StartRestoreFlow has stored a flow, and again after DestroyBlSession has replaced the
		/// holder.
		/// </summary>
		private IEndSessionFlow BlEndSessionFlow
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.EndSessionFlow == null)
				{
					var message = Bf.Common.Log.Error("SessionData.EndSessionFlow_get: Must call StartSaveFlow() or StartRestoreFlow() first!");
					throw new ApplicationException(message);
				}

				return _bl.EndSessionFlow;
			}
		}

		internal IGraphViewProvider BlGraphViewProvider
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.GraphViewProvider == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving GraphViewProviderComponent...");
					using(var blGraphViewProviderComponent = LoadComponent<IGraphViewProviderComponent>("GraphViewProvider"))
					{
						ThrowIfBLReturnsNull(blGraphViewProviderComponent, "GraphViewProviderComponent");

						Bf.Common.Log.DebugFlow("Retrieving GraphViewProvider...");
						_bl.GraphViewProvider = blGraphViewProviderComponent.GetGraphViewProvider(BlSession);
						ThrowIfBLReturnsNull(_bl.GraphViewProvider, "GraphViewProvider");
					}
				}

				return _bl.GraphViewProvider;
			}
		}

		/// <summary>
		/// Runs SetUp, releases a cached instrument that the BL reports invalid, and rebuilds all
		/// side data when the side has none. For a side that really has no instrument, each call
		/// repeats the warning, TearDown and SetUp, and returns null.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]

		internal Evvonex.Bl.Fitting.Slotconceptmodel.IHearingInstrument GetBlHearingInstrument(Side side)
		{
			SetUp();

			// write access is protected by a ThrowIfDisposed():
			// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

			if(_bl.HearingInstruments.ContainsKey(side) && _bl.HearingInstruments[side] != null
			   && !_bl.HearingInstruments[side].IsObjectValid())
			{
				_bl.HearingInstruments[side].Dispose();
				_bl.HearingInstruments[side] = null;
			}

			if(!_bl.HearingInstruments.ContainsKey(side) || _bl.HearingInstruments[side] == null)
			{
				Bf.Common.Log.Warning("SessionData.GetHearingInstrument( {0} ): BLHearingInstrument was disposed by BL, refreshing...", side);

				TearDown();         // invalidate side-specific BL interfaces
				SetUp();            // restart --> better would be to update only 'side'
			}

			// SetUp stores an entry for each side of Sides.Both, so this indexer finds the key;
			// the value is null when the side has no instrument.
			return _bl.HearingInstruments[side];
		}

		/// <summary>
		/// Static and shared, and released only at process exit.
		/// </summary>
		private static IHISelectionComponent _blHISelectionComponent;

		internal IHISelectionComponent BlHISelectionComponent
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_blHISelectionComponent == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving HISelectionComponent...");
					// if we are anywhere from NoData state to Data state, we might not get
					// a pointer to an HI selection yet
					_blHISelectionComponent = LoadComponent<IHISelectionComponent>("HISelection");
					ThrowIfBLReturnsNull(_blHISelectionComponent, "HISelectionComponent");
				}

				return _blHISelectionComponent;
			}
		}

		/// <summary>
		/// Creates a new selection on each call against BlSession; nothing here keeps or disposes
		/// it.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]

		internal IHISelection GetDisposableBlHISelection()
		{
			Bf.Common.Log.DebugFlow("Retrieving HISelection...");
			var hiSelection = BlHISelectionComponent.CreateHISelection(BlSession);
			ThrowIfBLReturnsNull(hiSelection, "HISelection");

			return hiSelection;
		}

		/// <summary>
		/// An instance the BL reports invalid is released and replaced on the next read.
		/// </summary>
		internal IHIDetection BlHIDetection
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.HIDetection != null && !_bl.HIDetection.IsObjectValid())
				{
					DisposeSafely(ref _bl.HIDetection);
				}

				if(_bl.HIDetection == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving HIDetectionComponent...");
					using(var blHIDetectionComponent = LoadComponent<IHIDetectionComponent>("HIDetection"))
					{
						ThrowIfBLReturnsNull(blHIDetectionComponent, "HIDetectionComponent");

						Bf.Common.Log.DebugFlow("Retrieving HIDetection...");
						_bl.HIDetection = blHIDetectionComponent.CreateHIDetection(BlSession);
						ThrowIfBLReturnsNull(_bl.HIDetection, "HIDetection");
					}
				}

				return _bl.HIDetection;
			}
		}


		/// <summary>
		/// Releases the cached detection, so the next read of BlHIDetection creates a new one.
		/// </summary>
		internal void ResetBlHIDetection()
		{
			DisposeSafely(ref _bl.HIDetection);
		}

		/// <summary>
		/// Created against BlSession, so the first SetUp also creates the BL session through this
		/// property.
		/// </summary>
		internal IConnectionController BlConnectionController
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.ConnectionController == null)
				{
					Bf.Common.Log.DebugFlow("Retrieving ConnectionControllerComponent...");
					using(var blConnectionControllerComponent = LoadComponent<IConnectionControllerComponent>("ConnectionController"))
					{
						ThrowIfBLReturnsNull(blConnectionControllerComponent, "ConnectionControllerComponent");

						Bf.Common.Log.DebugFlow("Retrieving ConnectionController...");
						_bl.ConnectionController = blConnectionControllerComponent.CreateConnectionController(BlSession);
						ThrowIfBLReturnsNull(_bl.ConnectionController, "ConnectionController");
					}
				}

				return _bl.ConnectionController;
			}
		}

		/// <summary>
		/// Runs SetUp first and returns the live dictionary, which later TearDown calls empty and
		/// SetUp calls refill.
		/// </summary>
		internal IDictionary<Side, IProductInfo> BlProductInfos
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				SetUp();

				return _bl.ProductInfos;
			}
		}

		internal ISlotConceptControlComponent BlSlotConceptControlComponent
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.SlotConceptControlComponent == null)
				{
					// Reading BlSlotConceptModel here only forces the model to exist before the
					// control component is loaded; the local value is not used.
					var kludge = BlSlotConceptModel;

					Bf.Common.Log.DebugFlow("Retrieving SlotConceptControlComponent...");

					_bl.SlotConceptControlComponent = LoadComponent<ISlotConceptControlComponent>("SlotConceptControl");
				}

				return _bl.SlotConceptControlComponent;
			}
		}

		/// <summary>
		/// Static and shared; released when the last instance is disposed.
		/// </summary>
		private static ISlotConceptModelComponent _blSlotConceptModelComponent;

		/// <summary>
		/// The model is per session and comes from the shared static component.
		/// RaiseHearingInstrumentsChanged releases it, so the next read builds it again from the
		/// current session.
		/// </summary>
		internal ISlotConceptModel BlSlotConceptModel
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.SlotConceptModel == null)
				{
					if(_blSlotConceptModelComponent == null)
					{
						Bf.Common.Log.DebugFlow("Retrieving SlotConceptModelComponent...");
						_blSlotConceptModelComponent = LoadComponent<ISlotConceptModelComponent>("SlotConceptModel");
						ThrowIfBLReturnsNull(_blSlotConceptModelComponent, "SlotConceptModel");
					}

					Bf.Common.Log.DetailedFlow("Retrieving SlotConceptModel...");
					using(Bf.Common.Performance.Log("Bl.SlotConceptModelComponent.GetModel()"))
					{
						_bl.SlotConceptModel = _blSlotConceptModelComponent.GetModel(BlSession);
					}

					ThrowIfBLReturnsNull(_bl.SlotConceptModel, "SlotConceptModel");
				}

				return _bl.SlotConceptModel;
			}
		}

		internal ITransactionManager BlTransactionManager
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.TransactionManager == null)
				{
					// Taken directly from the BL session, not through a component.
					_bl.TransactionManager = BlSession.GetTransactionManager();
					ThrowIfBLReturnsNull(_bl.TransactionManager, "TransactionManager");
				}

				return _bl.TransactionManager;
			}
		}

		internal IViewFactory BlViewFactory
		{
			[System.Diagnostics.DebuggerStepThrough]

			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.ViewFactory == null)
				{
					// Comes from the slot-concept control component, which in turn forces the
					// slot-concept model to exist.
					_bl.ViewFactory = BlSlotConceptControlComponent.GetViewFactory(BlSession);
					ThrowIfBLReturnsNull(_bl.ViewFactory, "ViewFactory");
				}

				return _bl.ViewFactory;
			}
		}

		/// <summary>
		/// TearDown runs before the model is released, so the hearing instruments that came from
		/// the model are disposed first. Then HearingInstrumentsChanged goes out with this instance
		/// as sender, all inside one updater scope.
		/// </summary>
		internal void RaiseHearingInstrumentsChanged()
		{
			using(Bf.Common.Log.GetIndenter("SessionData.RaiseHearingInstrumentsChanged()"))
			{
				using(GetUpdater())
				{
					TearDown();

					DisposeSafely(ref _bl.SlotConceptModel); // Recompute in next call to BlSlotConceptModel

					if(HearingInstrumentsChanged != null)
					{
						HearingInstrumentsChanged(this, EventArgs.Empty);
					}
				}
			}
		}


		// Repository that stores additional Data objects (see MeasurementDataFiles)

		[System.Diagnostics.DebuggerStepThrough]

		internal T Retrieve<T>(params object[] parms)
		{
			// The key is the full type name plus one segment per argument from index 1 on. A class
			// instance adds its hash code and a value type adds its ToString text, so an enum side
			// adds for example "|Left". parms[0] is not part of the key, so calls that differ only
			// in the first argument share one entry.
			var type = typeof(T);
			var key = type.FullName;

			for(int argIndex = 1; argIndex < parms.Length; argIndex++)
			{
				// Only arguments from index 1 on are checked here; parms[0] must still be
				// non-null, because GetType is called on every argument below.
				if(parms[argIndex] == null)
				{
					throw new ArgumentNullException(
							String.Format("parms[{0}]", argIndex),
							String.Format("SessionData.Retrieve<{0}>(): cannot accept null arguments!", type.Name)
						);
				}

				key += String.Format(
					"|{0}",
					(parms[argIndex].GetType().IsClass)
						? parms[argIndex].GetHashCode().ToString("")         // for non BL-specific classes, i.e. graph container
						: (parms[argIndex].ToString())
				);
			}

			IBaseData retrieved;
			// A cached object is reused unless it reports IsDisposed; a disposed entry is replaced
			// by a new object under the same key.
			bool      needsUpdate = !_dataRepository.TryGetValue(key, out retrieved);
			if(needsUpdate || retrieved.IsDisposed)
			{
				// create a (new) object:

				var parameterTypes = new List<Type>();
				foreach(var argument in parms)
				{
					parameterTypes.Add(argument.GetType());
				}

				// Looks up a public or non-public instance constructor for the runtime types of
				// all arguments, including parms[0]. If none is found, InvalidOperationException
				// is thrown.
				var ctor = type.GetConstructor(
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
					null,
					CallingConventions.HasThis,
					parameterTypes.ToArray(),
					null
				);
				if(ctor == null)
				{
					throw new InvalidOperationException(String.Format("No matching {0} constructor found", type.Name));
				}

				try
				{
					// Any failure inside the constructor is wrapped in InvalidOperationException,
					// and the repository is left unchanged.
					retrieved = (IBaseData)ctor.Invoke(parms);
				}
				catch(Exception ex)
				{
					throw new InvalidOperationException(String.Format("Cannot create {0} object", type.Name), ex);
				}

				_dataRepository[key] = retrieved;
			}

			return (T)((object)retrieved);
		}


		/// <summary>
		/// Tags a BL loading failure with the component that failed. For example,
		/// "ComponentManager" sets ComponentManagerFailed and gives FailingComponent
		/// "BLComponentManager"; any other name sets neither flag.
		/// </summary>
		private class InvalidBlOperationException : InvalidOperationException,
		                                            IInvalidBLOperationException
		{
			public InvalidBlOperationException(string failingComponent, string message, Exception ex)
			: base(message, ex)
			{
				ComponentManagerFailed = (failingComponent == "ComponentManager");
				SessionManagerFailed   = (failingComponent == "SessionManager");
				FailingComponent       = "BL" + failingComponent;
			}

			public string FailingComponent
			{
				get;
				private set;
			}

			public bool   ComponentManagerFailed
			{
				get;
				private set;
			}

			public bool   SessionManagerFailed
			{
				get;
				private set;
			}
		}


		/// <summary>
		/// There are two kinds of failure. An exception from the component manager itself is tagged
		/// "ComponentManager". A null result, or one that cannot be cast to T, is tagged with the
		/// requested name; for example, a failed "HIDetection" gives FailingComponent
		/// "BLHIDetection".
		/// </summary>
		private T LoadComponent<T>(string name) where T : Bf.Service.Componentmanager.IComponent
		{
			Bf.Service.Componentmanager.IComponent component;

			try
			{
				component = _blComponentManager.GetComponent(name) as Bf.Service.Componentmanager.IComponent;
			}
			catch(Exception blCmException)
			{
				throw new InvalidBlOperationException("ComponentManager", Bf.Common.Log.Error(blCmException, "Exception thrown by the BLComponentManager while trying to retrieve the '" + name + "' component!"), blCmException);
			}

			try
			{
				ThrowIfBLReturnsNull(component, name + " (component)");

				return (T)component;
			}
			catch(Exception specificException)
			{
				throw new InvalidBlOperationException(name, Bf.Common.Log.Error(specificException, "Unable to retrieve the '" + name + "' component!\r\n\r\n"
					+ ">>>>> Check for the presence of a DLL with a name similar to '../Component/Bf.Bl.*."+name+"(_d).dll' <<<<<\r\n"), specificException);
			}
		}

		/// <summary>
		/// Create the session manager backing store for this Bl Session
		/// </summary>
		private IPublicSession BlSession
		{
			// The session is stored in _bl before UpdateSessionState runs, so the nested BlSession
			// read there returns it instead of creating another. Both BL event handlers are
			// attached only after a non-null session has been confirmed.
			get
			{
				// write access is protected by ThrowIfDisposed():
				// ReaderWriterLockSlim.ReadLock() does not synchronize with WriteLock():

				if(_bl.Session == null)
				{
					Bf.Common.Log.DetailedFlow("Creating BlSession...");

					using(Bf.Common.Performance.Scope t = Bf.Common.Performance.GetScope(Bf.Common.Log.TraceLevel.ProceduralFlow, "Business Logic SessionManager Create Session."))
					{
						try
						{
							_bl.Session = _blSessionManager.CreateSession();
							Bf.Common.Log.DebugFlow("BLSession BL_{0} created ({1} session(s) active)", _bl.Session.GetHashCode(), _instanceCount);
						}
						catch(AccessViolationException ex)
						{
							Bf.Common.Log.Fatal(ex, "The BL produced an access violation in IPublicSessionManager.CreateSession() -- THIS NEEDS TO BE INVESTIGATED IN THE BL!");
							throw new ApplicationException("The BL produced an access violation in IPublicSessionManager.CreateSession() -- THIS NEEDS TO BE INVESTIGATED IN THE BL!", ex);
						}
					}

					ThrowIfBLReturnsNull(_bl.Session, "Session");

					// ensure SessionState is initialized when we need it for the first time
					UpdateSessionState();

					var session = _bl.Session;
					session.CanStartFittingChanged += SessionCanStartFittingChanged;
					session.StateChanged           += BlSessionStateChanged;

					Bf.Common.Log.DebugFlow("BlSession BL_{0} created ({1} session(s) active)", _bl.Session.GetHashCode(), _instanceCount);
				}

				return _bl.Session;
			}
		}

		/// <summary>
		/// Only the side data is torn down; the slot-concept model is kept, unlike in
		/// RaiseHearingInstrumentsChanged. The next side access runs SetUp with fresh connection
		/// states.
		/// </summary>
		private void ConnectionController_HiConnectionStateChanged(object sender, EventArgs e)
		{
			using(GetUpdater())
			{
				TearDown();
				RaiseChanged();
			}
		}

		Evvonex.Gui.Common.GetIDisposable ISessionDataInternal.GetUpdaterDelegate
		{
			get
			{
				// Exposes the base class's updater delegate through the internal interface.
				return base.GetUpdaterDelegate;
			}
		}

		void ISessionData.ThrowIfDisposed()
		{
			ThrowIfDisposed();
		}

		/// <summary>
		/// Set at the start of SetUp and cleared at the end of TearDown.
		/// </summary>
		private bool _isSetUp;

		/// <summary>
		/// Incremented in every constructor and decremented in every disposal. It decides which
		/// instance creates and which releases the shared managers.
		/// </summary>
		private static int _instanceCount;
		private static IComponentManager _blComponentManager;
		private static IPublicSessionManager _blSessionManager;

		/// <summary>
		/// Runs once per AppDomain and registers the exit handler that releases the static
		/// components the last instance does not release.
		/// </summary>
		static SessionData()
		{
			AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
		}

		private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
		{
			// These three components survive instance disposal, so process exit is the only point
			// where they are released.
			DisposeSafely(ref _blDataLoggingComponent);
			DisposeSafely(ref _blFittingHelperComponent);
			DisposeSafely(ref _blHISelectionComponent);
		}
	}
}

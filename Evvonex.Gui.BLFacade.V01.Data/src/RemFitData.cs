/*
 * Adapts the session's business-layer remote-fit object for the GUI. RemFitData wraps the IRemFit,
 * exposes its calculation-model options as index-based lists of translated tokens, and raises its
 * own Changed notification when the business layer reports an option, start-ability or status
 * change. GetFlowController starts the remote fit and creates the nested controller on demand;
 * until then, the input-signal getters return null and the modified-date getter returns today's
 * date. The controller owns a dictionary of dates, a dictionary of signal types and a list of
 * levels. It shares these with the information objects it creates, which fill them in as the GUI
 * reads their band lists.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
	using System;
	using System.Collections.Generic;

	using Evvonex.Bl.Fittinghelper.Remfit;
	using Evvonex.Bl.Fitting.Graphviewprovider;
	using Evvonex.Common;
	using Evvonex.Flowcontroller;
	using Evvonex.Gui.Common;
	using Evvonex.Localization;

	internal class RemFitData : BaseData, IRemFitDataInternal, IGraphViewProviderDataInternal
	{
		/// <summary>
		/// These two ids are the keys preset in the controller's signal-type dictionary and the
		/// information ids searched for in each state information.
		/// </summary>
		private const string ReugSignalTypeId = "ID_REMF_I_REUG_SIGNAL";
		private const string ReagSignalTypeId = "ID_REMF_I_REAG_SIGNAL";

		/// <summary>
		/// Filled on first use from the business layer and never refreshed afterwards.
		/// </summary>
		private IList<string> _calculationModelIdList;
		private IRemFit _blRemFit;
		private RemFitFlowController _flowController;



		internal RemFitData( SessionNode session )
			: base( session )
		{
			_blRemFit = SessionData.BlRemFit;
			// All three events go to the same handler, which only raises Changed;
			// DoDisposeManagedResources removes the same three subscriptions.
			_blRemFit.CalculationModelOptionChanged += BlRemFit_CalculationModelOptionChanged;
			_blRemFit.CanStartRemFitChanged += BlRemFit_CalculationModelOptionChanged;
			_blRemFit.StatusChanged += BlRemFit_CalculationModelOptionChanged;
		}

		protected override void DoDisposeManagedResources()
		{
			_blRemFit.CalculationModelOptionChanged -= BlRemFit_CalculationModelOptionChanged;
			_blRemFit.CanStartRemFitChanged -= BlRemFit_CalculationModelOptionChanged;
			_blRemFit.StatusChanged -= BlRemFit_CalculationModelOptionChanged;
			_blRemFit = null;
			BaseData.DisposeSafely( ref _flowController );
			base.DoDisposeManagedResources();
		}

		public IRemFitFlowController GetFlowController()
		{
			// A controller disposed elsewhere is dropped and replaced rather than returned.
			if ( _flowController == null || _flowController.IsDisposed )
			{
				_flowController = null;
				// Because of short-circuiting, HasFlowController is checked only after StartRemFit
				// succeeds; if either returns false, the method returns null and the next call
				// tries again.
				if ( _blRemFit != null && _blRemFit.StartRemFit() && _blRemFit.HasFlowController() )
				{
					_flowController = new RemFitFlowController( SessionData, _blRemFit.GetFlowController(), _blRemFit );
				}
			}
			return _flowController;
		}

		public string GetReugModifiedDate( Side side )
		{
			// The date is stored only when a side information's InformationList is read; before
			// that, or with no controller, the current date is formatted instead.
			if ( _flowController != null && _flowController.ReugModifiedDates.ContainsKey( side ) )
			{
				return _flowController.ReugModifiedDates[side];
			}
			return V01.Convert.Date( DateTime.Now );
		}

		public IList<Token> CalculationModelList
		{
			get
			{
				// A new list is built on each read, so callers may keep or change it freely.
				List<Token> list = new List<Token>();
				foreach ( string id in CalculationModelIdList )
				{
					list.Add( TranslationHelper.GetToken( id ) );
				}
				return list;
			}
		}

		public int GetCalculationModelIndex()
		{
			string calculationModelOption = _blRemFit.GetCalculationModelOption();
			// Returns -1 when the current option is not in the cached list.
			return CalculationModelIdList.IndexOf( calculationModelOption );
		}

		public bool CanSetCalculationModelIndex( int index )
		{
			// The index is not range-checked, so an index outside the list makes the List indexer
			// throw ArgumentOutOfRangeException.
			return _blRemFit.CanSetCalculationModelOption( CalculationModelIdList[index] );
		}

		public bool SetCalculationModelIndex( int index )
		{
			return SetCalculationModelIndex( index, CalculationModelConflictResolution.NoResolution );
		}

		public bool SetCalculationModelIndex( int index, CalculationModelConflictResolution resolution )
		{
			// Only the Resolved result counts as success; every other conflict value returns
			// false.
			return _blRemFit.SetCalculationModelOption( CalculationModelIdList[index], resolution ) == ECalculationModelConflict.Resolved;
		}

		public Token? InputSignalTypeReug
		{
			get
			{
				if ( _flowController == null )
				{
					return null;
				}
				// The key is always present because the dictionary is preset; the value stays null
				// until a state information has carried this id.
				return _flowController.InputSignalTypes[ReugSignalTypeId];
			}
		}

		public Token? InputSignalTypeReag
		{
			get
			{
				if ( _flowController == null )
				{
					return null;
				}
				return _flowController.InputSignalTypes[ReagSignalTypeId];
			}
		}

		public IList<Token> InputSignalLevelsReag
		{
			get
			{
				if ( _flowController == null )
				{
					return null;
				}
				// Returns the controller's live list, which is cleared and refilled in place
				// whenever the level group is updated.
				return _flowController.InputSignalLevels;
			}
		}

		public bool IsAvailable
		{
			get
			{
				// Logs the call and its result at API trace level around the business-layer query.
				using ( Log.Indenter indenter = Log.GetIndenter( Log.TraceLevel.API, "Calling BL.RemFit.HasStartRemFit()" ) )
				{
					bool result = _blRemFit != null && _blRemFit.HasStartRemFit();
					indenter.Context += string.Format( "<== {0}", result );
					return result;
				}
			}
		}

		public bool CanStart
		{
			get
			{
				return _blRemFit != null && _blRemFit.CanStartRemFit();
			}
		}

		public Sides AvailableSides
		{
			get
			{
				return SessionData.AvailableSides;
			}
		}

		#region IGraphViewProviderDataInternal
		IGraphView IGraphViewProviderDataInternal.GetDisposableBlGraphView( string graphType, Side side, string slotName )
		{
			// Checked first because disposal sets _blRemFit to null.
			ThrowIfDisposed();
			return _blRemFit.GetGraphView( graphType, side );
		}
		#endregion

		void BlRemFit_CalculationModelOptionChanged( object sender, EventArgs e )
		{
			RaiseChanged();
		}

		private IList<string> CalculationModelIdList
		{
			get
			{
				if ( _calculationModelIdList == null )
				{
					_calculationModelIdList = new List<string>();

					foreach ( string calculationModelOption in _blRemFit.GetCalculationModelOptions() )
					{
						_calculationModelIdList.Add( calculationModelOption );
					}
				}
				return _calculationModelIdList;
			}
		}

		/// <summary>
		/// Receives the controller's level list, so level updates made here are visible through
		/// InputSignalLevelsReag.
		/// </summary>
		private class RemFitFlowInformation : FlowInformation, IRemFitFlowInformation
		{
			private readonly List<Token> _inputSignalLevels;

			public RemFitFlowInformation( SessionData sessionData, IFlowBaseInformation disposableFlowInformation, List<Token> inputSignalLevels )
				: base( sessionData, disposableFlowInformation )
			{
				_inputSignalLevels = inputSignalLevels;
			}

			#region IRemFitFlowInformation
			public Token? Title
			{
				get
				{
					// combine Title and module
					Token? module = GetInformationValue( "ID_REMF_I_MODULE" );
					Token? title = GetInformationValue( "ID_REMF_I_TITLE" );

					// The result is the module, the em-dash separator and the title, joined by
					// single spaces.
					return new Token( "{0} {1} {2}", 
						module, 
						Tokens.SEPARATOR_MDASH,
						title );
				}
			}
			#endregion

			#region FlowInformation
			public override void DoAfterUpdateBandState( Group group )
			{
				if ( group.Id == "ID_REMF_D_REAG_LEVEL" )
				{
					UpdateInputSignalLevels( group );
				}
			}

			public override List<ISingleGroupBand> DecisionList
			{
				get
				{
					// Reading the decision list also refreshes the levels, so they are filled even
					// before any band state changes.
					List<ISingleGroupBand> list = base.DecisionList;
					foreach ( ISingleGroupBand band in list )
					{
						if ( band.Id == "ID_REMF_D_REAG_LEVEL" )
						{
							UpdateInputSignalLevels( band.Group );
						}
					}
					return list;
				}
			}
			#endregion

			public string HelpFileNamePart
			{
				get
				{
					// module -> "ID_REMF_MODULE"
					string module = GetInformationValueRaw( "ID_REMF_I_MODULE" );
					// For a raw value "ID_ABC", the prefix is stripped to "ABC" and the Id of the
					// token for "HELP_ABC" is returned; a value without the prefix is used whole.
					if ( module.Substring( 0, 3 ) == "ID_" )
					{
						module = module.Substring( 3 );
					};
					module = TranslationHelper.GetToken( "HELP_" + module ).Id;
					return module;
				}
			}

			private void UpdateInputSignalLevels( IGroup group )
			{
				// Cleared in place rather than replaced, because the controller and RemFitData
				// hand out this same list instance.
				_inputSignalLevels.Clear();
				foreach ( string itemId in group.SelectedItemIds )
				{
					_inputSignalLevels.Add( TranslationHelper.GetToken( itemId ) );
				}
			}
		}

		private class RemFitFlowSideInformation : FlowSideInformation
		{
			/// <summary>
			/// This dictionary is owned by the controller and shared by every side information it
			/// creates.
			/// </summary>
			private readonly Dictionary<Side, string> _reugModifiedDates;
			private IRemFit _blRemFit;

			public RemFitFlowSideInformation( SessionData sessionData, IFlowBaseInformation disposableFlowInformation, Side side, IRemFit blRemFit, Dictionary<Side, string> reugModifiedDates )
				: base( sessionData, disposableFlowInformation, side )
			{
				_blRemFit = blRemFit;
				_reugModifiedDates = reugModifiedDates;
			}

			protected override void DoDisposeManagedResources()
			{
				_blRemFit = null;
				base.DoDisposeManagedResources();
			}

			public override List<ISingleGroupBand> InformationList
			{
				get
				{
					List<ISingleGroupBand> list = base.InformationList;
					foreach ( ISingleGroupBand band in list )
					{
						// add modified date for measurement signal events (REUG, REAG)
						if ( band.Id == "ID_REMF_I_REUGOLDMEASUREMENTEXISTS"
							|| band.Id == "ID_REMF_I_REAGOLDMEASUREMENTEXISTS" )
						{
							Group group = band.Group as Group;
							if ( group != null )
							{
								// The date is stored under this side for GetReugModifiedDate and
								// appended to the group's name. A REUG and a REAG band on the same
								// side write the same entry.
								string date = V01.Convert.Date( _blRemFit.GetModifiedDate( this.Side ) );
								_reugModifiedDates[Side] = date;
								group.Name = new Token( "{0} {1}", group.Name, date );
							}
						}
					}

					// sort measurement site information to the top of the list
					List<ISingleGroupBand> newList = new List<ISingleGroupBand>();
					foreach ( ISingleGroupBand band in list )
					{
						if ( GetInformationType( band.Id ) == InformationType.GetMeasurementSite )
						{
							newList.Add( band );
						}
					}
					foreach ( ISingleGroupBand band in list )
					{
						if ( GetInformationType( band.Id ) != InformationType.GetMeasurementSite )
						{
							newList.Add( band );
						}
					}

					return newList;
				}
			}
		}

		private class RemFitFlowController : FlowController, IRemFitFlowController
		{
			private IRemFit _blRemFit;
			private readonly Dictionary<Side, string> _reugModifiedDates = new Dictionary<Side, string>();
			/// <summary>
			/// Both keys are preset with null so that the RemFitData getters never miss a key.
			/// </summary>
			private readonly Dictionary<string, Token?> _inputSignalTypes =
				new Dictionary<string, Token?>()
				{
					{ ReugSignalTypeId, null },
					{ ReagSignalTypeId, null } 
				};
			private readonly List<Token> _inputSignalLevels = new List<Token>();

			public RemFitFlowController( SessionData sessionData, Evvonex.Flowcontroller.IFlowController disposableFlowController, IRemFit blRemFit )
				: base( sessionData, disposableFlowController )
			{
				_blRemFit = blRemFit;
			}

			protected override void DoDisposeManagedResources()
			{
				_blRemFit = null;
				base.DoDisposeManagedResources();
			}

			#region IRemFitFlowController
			public new IRemFitFlowInformation GetDisposableStateInformation()
			{
				// The cast relies on the override below, which returns either a
				// RemFitFlowInformation or null.
				return (IRemFitFlowInformation)DoGetDisposableStateInformation();
			}
			#endregion

			#region FlowController
			protected override IFlowInformation DoGetDisposableStateInformation()
			{
				if ( !HasStateInformation )
				{
					return null;
				}

				RemFitFlowInformation fi = new RemFitFlowInformation( SessionData, BlFlowController.GetStateInformation(), _inputSignalLevels );

				// find input signal type (if not already found)
				foreach ( string id in _inputSignalTypes.Keys )
				{
					if ( _inputSignalTypes[id] == null )
					{
						Token? inputSignalType = fi.GetInformationValue( id );
						if ( inputSignalType != null )
						{
							_inputSignalTypes[id] = inputSignalType;
							break;
						}
					}
				}
				 
				return fi;
			}

			protected override IFlowSideInformation DoGetDisposableStateSideInformation( Side side )
			{
				if ( !HasStateSideInformation( side ) )
				{
					return null;
				}

				IFlowBaseInformation fsi = BlFlowController.GetStateSideInformation( side );
				// Each side information gets the same IRemFit and the same date dictionary.
				return new RemFitFlowSideInformation( SessionData, fsi, side, _blRemFit, _reugModifiedDates );
			}
			#endregion

			public Dictionary<Side, string> ReugModifiedDates
			{
				get
				{
					return _reugModifiedDates;
				}
			}

			public Dictionary<string, Token?> InputSignalTypes
			{
				get
				{
					return _inputSignalTypes;
				}
			}

			public IList<Token> InputSignalLevels
			{
				get
				{
					return _inputSignalLevels;
				}
			}
		}
	}
}

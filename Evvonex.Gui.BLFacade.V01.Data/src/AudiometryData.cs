namespace Evvonex.Gui.BLFacade.V01.Data {
	using System;
	using System.Collections.Generic;
	using Evvonex.Lib.Common_V1;
	using Evvonex.Bl.Interop;
	using Evvonex.Gui.BLFacade.Basetype.Internal;
	using Evvonex.Gui.BLFacade.Data.Internal;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.BLFacade._Extension;
	using Evvonex.Gui.BLFacade.V01._Extension;
	using BLE = Evvonex.Bl.Exceptions;
	using Evvonex.Common;
	using Evvonex.Localization;
	using BasetypeE = Evvonex.Basetype;
	using Basetype.Internal;
	using AudiometryG = Evvonex.Audiology;
	using ClientdataeditorG = Evvonex.Bl.Clientdataeditor;
	/// <summary>
	/// Facade over the business layer's audiogram source editor; every source or transducer change
	/// it hears about, and every in-situ capability change, is passed on as this object's Changed
	/// event.
	/// </summary>
	internal class AudiometryData: BaseData, IAudiometryData
	{
		private ClientdataeditorG.EAudiometryDataEditingConsequence _consequence;
		private ClientdataeditorG.IAudiogramSourceEditor _blAudiogramSourceEditor;
		internal AudiometryData( SessionNode session ): base( session )
		{
			// Three editor events share one handler, so listeners cannot tell which of them fired;
			// they only learn that something changed.
			BlAudiogramSourceEditor.AudiogramSourceChanged += AudiogramSourceEditor_Changed;
			BlAudiogramSourceEditor.AvailableAudiogramSourcesChanged += AudiogramSourceEditor_Changed;
			BlAudiogramSourceEditor.MeasurementTransducerChanged += AudiogramSourceEditor_Changed;
			BlClientDataEditor.CanPerformInSituAudiometryChanged += ClientDataEditor_CanPerformInSituAudiometryChanged;
		}
		
		protected override void DoDisposeManagedResources()
		{
			// Every handler subscribed in the constructor is removed here, before the editor is
			// disposed, so no callback reaches a disposed object.
			BlAudiogramSourceEditor.MeasurementTransducerChanged -= AudiogramSourceEditor_Changed;
			BlAudiogramSourceEditor.AvailableAudiogramSourcesChanged -= AudiogramSourceEditor_Changed;
			BlAudiogramSourceEditor.AudiogramSourceChanged -= AudiogramSourceEditor_Changed;
			BlClientDataEditor.CanPerformInSituAudiometryChanged -= ClientDataEditor_CanPerformInSituAudiometryChanged;
			// Reading BlAudiogramSourceEditor above may create the editor just to unsubscribe from
			// it; it is released here either way.
			DisposeSafely( ref _blAudiogramSourceEditor );
			base.DoDisposeManagedResources();
		}



		public bool HasAudiogramChangedSinceTheLastSessionOpening
		{
			get
			{
				return BlAudiogramSourceEditor.IsNewOfficeAudiogramAvailable();
			}
		}


		public string DateOfCreationOfNewestOfficeAudiogram
		{
			get
			{
				// With no office audiogram on either side, the empty string is returned and the
				// business layer is not asked for a date.
				if ( HasAudiogram( AudiogramSource.OfficeAudiogram ) )
				{
					return V01.Convert.Date( BlAudiogramSourceEditor.GetDateOfCreationOfNewestOfficeAudiogram() );
				}
				return "";
			}
		}
		
		/// <summary>
		/// Imports the newest officeAudiogram into the session.
		/// </summary>
		/// <returns>If there was a newer one and thus the import succeeded true is returned otherwise false.</returns>
		public bool ImportNewestOfficeAudiogram()
		{
			// The updater wraps both the import and RaiseChanged, and RaiseChanged runs even when
			// nothing newer was imported.
			using ( GetUpdater() )
			{
				bool retVal = BlAudiogramSourceEditor.ImportNewestOfficeAudiogram();
				RaiseChanged();
				return retVal;
			}
		}
		
		/// <summary>
		/// Indicates if at least one side has an audiogram of the given source
		/// </summary>
		public bool HasAudiogram( AudiogramSource source )
		{
			return BlAudiogramSourceEditor.HasAudiogram( source, BasetypeE.ESide.Left )
			       || BlAudiogramSourceEditor.HasAudiogram( source, BasetypeE.ESide.Right );
		}
		
		/// <summary>
		/// Indicates if the given source and side have no audiogram or if all values are NoResponse
		/// </summary>
		public bool IsAudiogramEmpty( AudiogramSource source, Side side )
		{
			return BlAudiogramSourceEditor.IsAudiogramEmpty( source, side );
		}
		
		
		/// <summary>
		/// Returns the source currently being used for all points.
		/// </summary>
		public AudiogramSource GetCurrentAudiogramSource()
		{
			return BlAudiogramSourceEditor.GetCurrentAudiogramSource();
		}
		
		/// <summary>
		/// Sets the source to be used for all points.<br/>
		/// If it can't be set to the requested value nothing gets changed on the session an false is returned.<br/>
		/// If a new source was successfully set true is returned.
		/// </summary>
		public bool SetCurrentAudiogramSource( AudiogramSource source )
		{
			bool retVal = true;
			// Setting the current source again returns true without calling the business layer, so
			// it cannot fail on a no-op.
			if ( source != GetCurrentAudiogramSource() )
			{
				retVal = BlAudiogramSourceEditor.SetCurrentAudiogramSource( source );
			}
			return retVal;
		}
		
		/// <summary>
		/// Gets a list of the available measurement transducers for the current audiogram source.<br/>
		/// Dependening on the availabilty the index points to an available element.
		/// </summary>
		public IList<Token> MeasurementTransducers
		{
			get
			{
				return GetMeasurementTransducers( GetCurrentAudiogramSource() );
			}
		}
		
		/// <summary>
		/// Gets a list of the available measurement transducers for the given audiogram source.<br/>
		/// </summary>
		public IList<Token> GetMeasurementTransducers( AudiogramSource audiogramSource )
		{
			List<Token> retVal = new List<Token>();
			foreach ( AudiometryG.EMeasurementTransducer trans in GetBlMeasurementTransducers( audiogramSource ) )
			{
				retVal.Add( Gui.BLFacade.TranslationHelper.GetToken( trans.ToString() ) );
			}
			return retVal;
		}
		
		/// <summary>
		/// Gets or sets the measurement transducer to be used for all points:
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException" />
		public int MeasurementTransducerIndex
		{
			get
			{
				return GetMeasurementTransducerIndex( GetCurrentAudiogramSource() );
			}
			set
			{
				AudiogramSource audiogramSource = GetCurrentAudiogramSource();
				// The index is positional in the list rebuilt from the business layer on each
				// call; an index outside it throws ArgumentOutOfRangeException from the list
				// indexer.
				BlAudiogramSourceEditor.SetMeasurementTransducer( audiogramSource, GetBlMeasurementTransducers( audiogramSource )[ value ] );
			}
		}
		
		/// <summary>
		/// Gets the index of the measurement transducer currently used.
		/// </summary>
		public int GetMeasurementTransducerIndex( AudiogramSource audiogramSource )
		{
			// Returns -1 when the current transducer is not among the available ones.
			return GetBlMeasurementTransducers( audiogramSource ).IndexOf( BlAudiogramSourceEditor.GetMeasurementTransducer( audiogramSource ) );
		}
		
		private IList<AudiometryG.EMeasurementTransducer> GetBlMeasurementTransducers( AudiogramSource audiogramSource )
		{
			List<AudiometryG.EMeasurementTransducer> retVal = new List<AudiometryG.EMeasurementTransducer>();
			// The count is read once, so the list is a snapshot; an index into it is only valid
			// until the available transducers change.
			for ( int i = BlAudiogramSourceEditor.GetAvailableMeasurementTransducerCount( audiogramSource ), cnt = 0; cnt < i; cnt++ )
			{
				retVal.Add( BlAudiogramSourceEditor.GetAvailableMeasurementTransducer( audiogramSource, cnt ) );
			}
			return retVal;
		}
		#region MustAskForResolution, Apply() #########################################################################################################
		
		
		/// <summary>
		/// This getter has side effects. It caches the consequence that Apply checks, and when the
		/// business layer requests the default resolution it applies TakeCurrentAudiogram at once
		/// and reports false.
		/// </summary>
		public bool MustAskForResolution
		{
			get
			{
				_consequence = BlAudiogramSourceEditor.GetConsequence();
				bool retVal = ( _consequence == ClientdataeditorG.EAudiometryDataEditingConsequence.ResolutionRequired );
				Log.DebugFlow( "AudiometryData.MustAskForResolution  <= {0}   (consequence={1})", retVal, _consequence );
				// default resolution:
				if ( _consequence == ClientdataeditorG.EAudiometryDataEditingConsequence.ResolutionRequestedTakeCurrentAudiogram )
				{
					using ( GetUpdater() )
					{
						BlAudiogramSourceEditor.ApplyResolution( ClientdataeditorG.EAudiometryDataEditingResolution.TakeCurrentAudiogram );
					}
					// Resetting to Nothing means a later Apply throws, because the conflict is
					// already resolved.
					_consequence = ClientdataeditorG.EAudiometryDataEditingConsequence.Nothing;
				}
				return retVal;
			}
		}
		
		public bool Apply( AudiometryDataEditingResolution resolution )
		{
			// Apply is valid once per query: the cached consequence is cleared before applying, so
			// a second call throws until MustAskForResolution is read again.
			if ( _consequence == ClientdataeditorG.EAudiometryDataEditingConsequence.Nothing )
			{
				throw new InvalidOperationException( "AudiometryData: Must query MustAskForResolution before calling Apply()!" );
			}
			_consequence = ClientdataeditorG.EAudiometryDataEditingConsequence.Nothing;
			using ( Performance.Logger logger = Performance.Log( "BlAudiogramSourceEditor.Apply( {0} )", resolution ) )
			{
				using ( GetUpdater() )
				{
					bool retVal = BlAudiogramSourceEditor.ApplyResolution( resolution );
					logger.Message += string.Format( "  <== {0}", retVal );
					return retVal;
				}
			}
		}
		#endregion MustAskForResolution, Apply() ######################################################################################################
		
		
		
		#region Helpers ################################################################################################################################
		/// <summary>
		/// Created lazily, so constructing this object does not yet fetch the editor; the first
		/// event subscription does.
		/// </summary>
		private ClientdataeditorG.IAudiogramSourceEditor BlAudiogramSourceEditor
		{
			get
			{
				if ( _blAudiogramSourceEditor == null )
				{
					_blAudiogramSourceEditor = BlClientDataEditor.GetAudiogramSourceEditor();
				}
				return _blAudiogramSourceEditor;
			}
		}
		
		
		private void AudiogramSourceEditor_Changed( object sender, EventArgs e )
		{
			// The log message reads the current source, so each change notification also calls
			// into the business layer.
			using ( Log.GetIndenter( Log.TraceLevel.Detail, "AudiometryData.AudiogramSourceEditor_Changed() to {0}", BlAudiogramSourceEditor.GetCurrentAudiogramSource() ) )
			{
				RaiseChanged();
			}
		}
		
		void ClientDataEditor_CanPerformInSituAudiometryChanged( object sender, EventArgs e )
		{
			using ( Log.GetIndenter( Log.TraceLevel.Detail, "AudiometryData.ClientDataEditor_CanPerformInSituAudiometryChanged()" ) )
			{
				RaiseChanged();
			}
		}
		#endregion Helpers ############################################################################################################################
	}
}

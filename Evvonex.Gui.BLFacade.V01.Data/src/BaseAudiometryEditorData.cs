/*
 * Wraps a business-layer audiogram editor for one audiogram source and exposes its sides, curve
 * types, cursor and point edits to the GUI. Derived classes supply the available sides and Apply.
 * The editor, its cursor and the audiogram source editor are fetched lazily, and the editor and
 * cursor are fetched again when the business layer reports them invalid. The first read of
 * BlAudiogramEditor opens the editor with OnEditorShow and marks it active; assigning it, as
 * Cancel and disposal do, closes and disposes the old one. Edits run inside GetUpdater and then
 * raise Changed on the affected side's audiogram data, on this object, or CursorChanged.
 */
namespace Evvonex.Gui.BLFacade.V01.Data {
	using System;
	using System.Collections.Generic;
	using Evvonex.Common;
	using Evvonex.Gui.BLFacade.Basetype.Internal;
	using Evvonex.Gui.BLFacade.Data.Internal;
	using Evvonex.Audiology;
	using Evvonex.Gui.Common;
	using Basetype.Internal;
	using ClientdataeditorG = Evvonex.Bl.Clientdataeditor;
	
	/// <summary>
	/// Adds no members of its own and is the interface this class implements.
	/// </summary>
	internal interface IBaseAudiometryEditorDataInternal: IBaseAudiometryEditorData
	{
	}
	internal abstract class BaseAudiometryEditorData: BaseData, IBaseAudiometryEditorDataInternal
	{
		private readonly AudiogramSource _source;
		private ClientdataeditorG.IAudiogramSourceEditor _blAudiogramSourceEditor;
		private ClientdataeditorG.IAudiogramEditor _blAudiogramEditor;
		private ClientdataeditorG.ICursor _blCursor;
		/// <summary>
		/// Per-side audiogram data. Edits call RaiseChanged on an entry only if its side is
		/// present, and every entry is disposed when the editor is cleared.
		/// </summary>
		private readonly Dictionary<Side, IAudiogramData> _audiogramDatas = new Dictionary<Side, IAudiogramData>();
		
		protected BaseAudiometryEditorData( SessionNode session, AudiogramSource source ): base( session )
		{
			_source = source;
		}
		
		protected override void DoDisposeManagedResources()
		{
			// The editor is released first because its setter clears the cursor while the editor
			// is still active. The cursor is cleared again afterwards to cover an editor that was
			// never opened.
			BlAudiogramEditor = null;
			BlCursor = null;
			DisposeSafely( ref _blAudiogramSourceEditor );
			base.DoDisposeManagedResources();
		}
		#region IAudiometryEditorData #################################################################################################################
		
		public AudiogramSource Source
		{
			get
			{
				return _source;
			}
		}
		
		/// <summary>
		/// True between the OnEditorShow call on the current editor and its OnEditorClose. Only the
		/// BlAudiogramEditor accessors change it.
		/// </summary>
		public bool IsActive { get;
			private set; }
		#region Side, Audiogram, CurveTypes ###########################################################################################################
		

		public abstract Sides AvailableSides {
			get;
		}
		
		public virtual Side ActiveSide {
			get
			{
				return BlAudiogramEditor.GetActiveSide();
			}
			set
			{
				// A rejected side throws, so nothing is refreshed for a side that was not applied.
				if ( !BlAudiogramEditor.SetActiveSide( value ) )
				{
					throw new InvalidOperationException( string.Format( "BaseAudiometryEditorData.ActiveSide.set: cannot set to {0}!", value ) );
				}
				// Each available side's data is refreshed, since changing the active side can
				// alter how every side is shown.
				foreach ( Side side in AvailableSides )
				{
					if ( AudiogramDatas.ContainsKey( side ) )
					{
						AudiogramDatas[ side ].RaiseChanged();
					}
				}
				RaiseChanged();
				// ensure only one cursor is active:
				BlCursor = null;
				// The value is unused; reading the property is what fetches a new cursor from the
				// editor and subscribes to its Moved event.
				ClientdataeditorG.ICursor cursor = BlCursor;
			}
		}
		
		public virtual IList<AudiogramMeasurement> AvailableCurveTypes
		{
			get
			{
				List<AudiogramMeasurement> retVal = new List<AudiogramMeasurement>();
				// The count is read once, and the list is rebuilt from the editor on every get, so
				// callers receive a snapshot.
				for ( int i = BlAudiogramEditor.GetAvailableCurveTypeCount(), cnt = 0; cnt < i; cnt++ )
				{
					retVal.Add( BlAudiogramEditor.GetAvailableCurveType( cnt ) );
				}
				return retVal;
			}
		}
		
		public abstract bool Apply();

		// In-situ audiometry: the office editor plays no tones; the in-situ editor overrides these.
		public virtual bool CanPerformInSituAudiometry => false;
		public virtual bool StimulusPress { set { } }
		public virtual bool TalkOverPress { set { } }
		public virtual bool ToneIsPlaying => false;
		public virtual bool IsTalkOverBusy => false;
		public virtual bool HasConnectionError => false;
		public virtual bool CanPrint => false;
		public virtual void Standby() { }
		public virtual void Resume() { }
			
		public virtual AudiogramMeasurement ActiveCurveType {
			get
			{
				return BlAudiogramEditor.GetActiveCurveType();
			}
			set
			{
				// A failed set still counts as success when the requested type is already active,
				// so setting the current type again never throws.
				if ( !BlAudiogramEditor.SetActiveCurveType( value ) && BlAudiogramEditor.GetActiveCurveType() != value )
				{
					throw new InvalidOperationException( string.Format( "BaseAudiometryEditorData.ActiveCurveType.set: cannot set to {0}!", value ) );
				}
			}
		}
		#endregion Side, Audiogram, CurveTypes ########################################################################################################
		#region Operations on Cursor ###################################################################################################################

		public virtual double Frequency // current cursor frequency
		{
			get
			{
				return BlCursor.GetCursorFrequency();
			}
			set
			{
				using ( GetUpdater() )
				{
					double oldFreq = Frequency;
					// Only a step of exactly one is accepted, and it means move to the
					// neighbouring frequency, not to the given value. Example: with Frequency
					// 1000, assigning 1001 calls IncreaseFrequency, while assigning 1500 throws. A
					// step the cursor refuses changes nothing and raises no event.
					if ( value == oldFreq + 1.0 ) // increase
					{
						if ( BlCursor.IncreaseFrequency() )
						{
							RaiseCursorChanged();
							RaiseChanged();
						}
					}
					else if ( value == oldFreq - 1.0 ) // decrease
					{
						if ( BlCursor.DecreaseFrequency() )
						{
							RaiseCursorChanged();
							RaiseChanged();
						}
					}
					else
					{
						throw new InvalidOperationException( "BaseAudiometryEditorData.Frequency.set: use SetPoint() instead!" );
					}
				}
			}
		}
		
		public virtual double Level // current cursor intensity
		{
			get
			{
				return BlCursor.GetCursorLevel();
			}
			set
			{
				using ( GetUpdater() )
				{
					double oldLevel = Level;
					// Same rule as Frequency: plus or minus exactly one steps the cursor level,
					// and any other value throws.
					if ( value == oldLevel + 1.0 )
					{
						if ( BlCursor.IncreaseLevel() )
						{
							RaiseCursorChanged();
							RaiseChanged();
						}
					}
					else if ( value == oldLevel - 1.0 )
					{
						if ( BlCursor.DecreaseLevel() )
						{
							RaiseCursorChanged();
							RaiseChanged();
						}
					}
					else
					{
						throw new InvalidOperationException( "BaseAudiometryEditorData.Level.set: use SetPoint() instead!" );
					}
				}
			}
		}
		
		public virtual bool CanIncreaseFrequency
		{
			get
			{
				return BlCursor.CanIncreaseFrequency();
			}
		}

		public virtual bool CanDecreaseFrequency
		{
			get
			{
				return BlCursor.CanDecreaseFrequency();
			}
		}
		
		public virtual bool CanIncreaseLevel
		{
			get
			{
				return BlCursor.CanIncreaseLevel();
			}
		}
		
		public virtual bool CanDecreaseLevel
		{
			get
			{
				return BlCursor.CanDecreaseLevel();
			}
		}
		
		public virtual PointD SnapToGrid( double frequency, double level )
		{
			// The business-layer point is disposed once its X and Y are copied into the returned
			// PointD.
			using ( Evvonex.Basetype.IPoint snapPoint = BlCursor.Snap( frequency, level ) )
			{
				return new PointD( snapPoint.GetX(), snapPoint.GetY() );
			}
		}

		public virtual bool SetPoint( double frequency, double level )
		{
			// An unchanged point returns true without calling the cursor, so no event is raised.
			if ( frequency == Frequency && level == Level )
			{
				return true;
			}
			using ( GetUpdater() )
			{
				bool retVal = BlCursor.Set( frequency, level );
				if ( retVal )
				{
					// Unlike the step setters, a successful SetPoint raises only CursorChanged and
					// not Changed.
					RaiseCursorChanged();
				}
				else
				{
					Log.Error( "BaseAudiometryEditorData.SetPoint( {0}, {1} ): failed!", frequency, level );
				}
				return retVal;
			}
		}
		#endregion Operations on Cursor ################################################################################################################
		#region Operations on Active Data ##############################################################################################################
		
		public virtual void SavePoint()
		{
			Log.DebugFlow( "{0}.SavePoint()", this );
			using ( GetUpdater() )
			{
				// Only the active side's data is refreshed, since the point is saved on the active
				// curve.
				BlAudiogramEditor.SavePoint();
				if ( AudiogramDatas.ContainsKey( ActiveSide ) )
				{
					AudiogramDatas[ ActiveSide ].RaiseChanged();
				}
			}
		}

		public virtual bool CanDeleteActiveAudiogram
		{
			get
			{
				return BlAudiogramEditor.CanDeleteAudiogramActiveSide();
			}
		}
		
		public virtual bool CanDeleteActiveCurve
		{
			get
			{
				return BlAudiogramEditor.CanDeleteActiveCurve();
			}
		}
		
		public virtual bool CanDeleteActivePoint
		{
			get
			{
				return BlAudiogramEditor.CanDeleteActivePoint();
			}
		}

		public virtual bool DeleteActiveAudiogram()
		{
			using ( GetUpdater() )
			{
				if ( BlAudiogramEditor.DeleteAudiogramActiveSide() )
				{
					if ( AudiogramDatas.ContainsKey( ActiveSide ) )
					{
						AudiogramDatas[ ActiveSide ].RaiseChanged();
					}
					return true;
				}
				return false;
			}
		}
		
		public virtual bool DeleteActiveCurve()
		{
			using ( GetUpdater() )
			{
				if ( BlAudiogramEditor.DeleteActiveCurve() )
				{
					if ( AudiogramDatas.ContainsKey( ActiveSide ) )
					{
						AudiogramDatas[ ActiveSide ].RaiseChanged();
					}
					return true;
				}
				return false;
			}
		}
		
		public virtual bool DeleteActivePoint()
		{
			using ( GetUpdater() )
			{
				if ( BlAudiogramEditor.DeleteActivePoint() )
				{
					if ( AudiogramDatas.ContainsKey( ActiveSide ) )
					{
						AudiogramDatas[ ActiveSide ].RaiseChanged();
					}
					return true;
				}
				return false;
			}
		}
		
		public virtual bool CanCopyActiveCurve( Side source, Side destination )
		{
			return BlAudiogramEditor.CanCopyActiveCurve( source, destination );
		}

		public virtual void CopyActiveCurve( Side source, Side destination )
		{
			// not: using ( GetUpdater() ):
			BlAudiogramEditor.CopyActiveCurve( source, destination );
			// Only the destination side's data is refreshed, because only the destination receives
			// the curve.
			if ( AudiogramDatas.ContainsKey( destination ) )
			{
				AudiogramDatas[ destination ].RaiseChanged();
			}
		}
		#endregion Operations on Active Data ###########################################################################################################
		#region Apply, Cancel ##########################################################################################################################

		public bool CanApply
		{
			get
			{
				return BlAudiogramEditor.IsAudiogramValid();
			}
		}

		public virtual bool Cancel()
		{
			// Dropping the editor closes it and disposes the side data. The next access creates a
			// new editor, so unapplied edits are discarded. The result is always true.
			BlAudiogramEditor = null;
			return true;
		}
		#endregion Apply, Cancel #######################################################################################################################
		#endregion IAudiometryEditorData ##############################################################################################################
		
		#region IAudiometryEditorDataInternal #########################################################################################################
		public Dictionary<Side, IAudiogramData> AudiogramDatas {
			get
			{
				return _audiogramDatas;
			}
		}

		public event EventHandler CursorChanged;
		
		public virtual ClientdataeditorG.IAudiogramEditor BlAudiogramEditor
		{
			get
			{
				ThrowIfDisposed();
				// This may create a new editor through the setter when none exists or the current
				// one is invalid.
				ClientdataeditorG.IAudiogramEditor retVal = BlAudiogramEditor_ReadOnly;
				// cannot override IsActive setter from derived classes:
				if ( !IsActive && _blAudiogramEditor != null )
				{
					Log.DebugFlow( "BaseAudiometryEditorData.BlAudiogramEditor: opening BlAudiogramEditor" );
					// Runs once per editor: IsActive stays true until the setter closes this
					// editor.
					retVal.OnEditorShow();
					IsActive = true;
				}
				return retVal;
			}
			protected set
			{
				if ( _blAudiogramEditor != null && IsActive )
				{
					Log.DebugFlow( "BaseAudiometryEditorData.BlAudiogramEditor: closing BlAudiogramEditor" );
					// The cursor belongs to this editor, so it is released before the editor is
					// closed.
					BlCursor = null;
					try
					{
						_blAudiogramEditor.OnEditorClose();
					}
					catch ( Exception exception )
					{
						string message = Log.Error( exception, "BaseAudiometryEditorData.BLAudiogramEditor: BLAudiogramEditor.OnEditorClose() has thrown an exception!"  );
						// When closing fails, IsActive stays true and the old editor is neither
						// disposed nor replaced.
						throw new ApplicationException( message, exception );
					}
					IsActive = false;
				}
				DisposeSafely( ref _blAudiogramEditor );
				_blAudiogramEditor = value;
				// The side data read the dropped editor's views; disposed, they are made again from the next editor.
				if ( value == null )
				{
					// The loop runs over a copy, so it still works if disposing an entry changes
					// the dictionary.
					foreach ( IAudiogramData audiogramData in new List<IAudiogramData>( AudiogramDatas.Values ) )
					{
						audiogramData.Dispose();
					}
				}
			}
		}
		
		internal virtual ClientdataeditorG.IAudiogramEditor BlAudiogramEditor_ReadOnly
		{
			get
			{
				ThrowIfDisposed();
				// Covers both the first access and an editor the business layer has invalidated.
				// The new editor goes through the setter, which closes and disposes an active
				// stale one.
				if ( _blAudiogramEditor == null || !_blAudiogramEditor.IsObjectValid() )
				{
					ClientdataeditorG.IAudiogramEditor tmp = BlClientDataEditor.CreateAudiogramEditor( Source );
					ThrowIfBLReturnsNull( tmp, "AudiogramEditor" );
					BlAudiogramEditor = tmp;
				}
				return _blAudiogramEditor;
			}
		}
		#endregion IAudiometryEditorDataInternal ######################################################################################################
		
		#region Helpers ################################################################################################################################
		protected ClientdataeditorG.IAudiogramSourceEditor BlAudiogramSourceEditor
		{
			get
			{
				if ( _blAudiogramSourceEditor == null )
				{
					// Fetched once and kept until disposal; unlike the editor and cursor, it is
					// not checked for validity.
					_blAudiogramSourceEditor = BlClientDataEditor.GetAudiogramSourceEditor();
				}
				return _blAudiogramSourceEditor;
			}
		}

		protected virtual ClientdataeditorG.ICursor BlCursor
		{
			get
			{
				ThrowIfDisposed();
				if ( _blCursor == null || !_blCursor.IsObjectValid() )
				{
					// The setter subscribes to Moved, so cursor moves started in the business
					// layer also raise CursorChanged.
					BlCursor = BlAudiogramEditor.GetCursor();
					if ( _blCursor == null )
					{
						// Throws when the editor returns no cursor, so callers never get null.
						throw new InvalidOperationException( "BaseAudiometryEditorData: Cannot get ToneCursor!" );
					}
				}
				return _blCursor;
			}
			
			set
			{
				// The old cursor is unsubscribed before it is disposed, so a discarded cursor
				// cannot raise CursorChanged.
				if ( _blCursor != null )
				{
					_blCursor.Moved -= CursorMoved;
				}
				DisposeSafely( ref _blCursor );
				_blCursor = value;
				if ( _blCursor != null )
				{
					_blCursor.Moved += CursorMoved;
				}
			}
		}

		private void CursorMoved( object sender, EventArgs e )
		{
			RaiseCursorChanged();
		}
		
		private void RaiseCursorChanged()
		{
			// The updater is held while CursorChanged is raised, and handlers are invoked only
			// when at least one is attached.
			using ( GetUpdater() )
			{
				if ( CursorChanged != null )
				{
					CursorChanged( this, EventArgs.Empty );
				}
			}
		}
		#endregion Helpers #############################################################################################################################
	}
}

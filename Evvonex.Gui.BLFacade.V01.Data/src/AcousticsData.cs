/*
 * Exposes one side's acoustic options editor from the business layer to the GUI as token-based
 * data. The constructor picks the session node that provides the editor and the side. The editor
 * itself is fetched lazily from that provider through BlAcousticOptionsEditor and fetched again
 * whenever the cached one stops reporting IsObjectValid. Read members open the editor's
 * recommendation or current composition on each call, walk its options by index, translate type
 * and state strings into tokens, and dispose each BL object before returning. SetStateIndex and
 * ApplyResolution write back through the same editor.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Gui.BLFacade;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data {
   public class AcousticsData : BaseData, IAcousticsData {
      #region Constructors
      #region Public Methods
      public AcousticsData( SessionNode session, AcousticOptionsEditorProviderType acousticOptionsEditorProviderType, Side side)
         : base( session ) {
            // There is no default branch: any other enum value leaves the readonly field null, so
            // the subscription below throws NullReferenceException. Each direct cast throws
            // InvalidCastException if that node's Data does not implement the internal provider
            // interface.
            switch( acousticOptionsEditorProviderType ) {
               case AcousticOptionsEditorProviderType.FittingSelection:
                  _acousticOptionsEditorProviderData = (IAcousticOptionsEditorProviderDataInternal)session.Data;
               break;
               case AcousticOptionsEditorProviderType.PatientDetection:
                  _acousticOptionsEditorProviderData = (IAcousticOptionsEditorProviderDataInternal)session.Detection.Data;
               break;
               case AcousticOptionsEditorProviderType.RecommendedFittingSelection:
                  _acousticOptionsEditorProviderData = (IAcousticOptionsEditorProviderDataInternal)session.Selection.Data;
               break;
            }
            _side = side;
            _acousticOptionsEditorProviderData.Changed += AcousticOptionsEditorProviderData_Changed;
         }

      protected override void DoDisposeManagedResources() {
         // Detach from the provider before the cached editor is released; the editor field is
         // passed by ref to DisposeSafely.
         _acousticOptionsEditorProviderData.Changed -= AcousticOptionsEditorProviderData_Changed;
         DisposeSafely( ref _blAcousticOptionsEditor );
         base.DoDisposeManagedResources();
      }
      #endregion Public Methods
      #endregion Constructors

      #region Public Properties
      public bool IsEditable => BlAcousticOptionsEditor.IsEditable();

      /// <summary>
      /// Maps each option-type token to its recommended-state token. Entries are written through
      /// the indexer, so if options 0 and 3 translate to the same token, option 3's state is the
      /// one kept.
      /// </summary>
      public IDictionary<Token, Token> Recommendation {
         get {
            ThrowIfBadSide();
            using( var recommendation = BlAcousticOptionsEditor.GetRecommendation() ) {
               var recommendations = new Dictionary<Token, Token>();
               for( int iter = 0; iter < recommendation.GetOptionCount(); ++iter ) {
                  recommendations[TranslationHelper.GetToken( recommendation.GetOptionType( iter ) )] = TranslationHelper.GetToken( recommendation.GetOptionState( iter ) );
               }
               return recommendations;
            }
         }
      }
      /// <summary>
      /// Same shape as Recommendation, but read from the current composition: each option's active
      /// state index picks the state string that gets translated.
      /// </summary>
      public IDictionary<Token, Token> Current {
         get {
            ThrowIfBadSide();
            using( var currentComposition = GetDisposableBlAcousticOptionsContainer() ) {
               var currents = new Dictionary<Token, Token>();
               for( int iter = 0; iter < currentComposition.GetOptionCount(); ++iter ) {
                  using( var current = currentComposition.GetOption( iter ) ) {
                     currents[TranslationHelper.GetToken( current.GetType() )] = TranslationHelper.GetToken( current.GetState(current.GetActiveStateIndex()) );
                  }
               }
               return currents;
            }
         }
      }
      /// <summary>
      /// Untranslated option type strings in composition order. An id's position here is the index
      /// passed to GetOption, which GetDisposableBlAcousticOption and the GetRating overloads rely
      /// on.
      /// </summary>
      public StringCollection IdList {
         get {
            ThrowIfBadSide();
            using( var currentComposition = GetDisposableBlAcousticOptionsContainer() ) {
               var ids = new StringCollection();
               for( int iter = 0; iter < currentComposition.GetOptionCount(); ++iter ) {
                  using( var current = currentComposition.GetOption( iter ) ) {
                     ids.Add( current.GetType() );
                  }
               }
               return ids;
            }
         }
      }

      /// <summary>
      /// Same order as IdList, so NameList[i] is the token for IdList[i]. GetRating(Token, Token)
      /// relies on this shared index.
      /// </summary>
      public IList<Token> NameList {
         get {
            ThrowIfBadSide();
            using( var currentComposition = GetDisposableBlAcousticOptionsContainer() ) {
               var names = new List<Token>();
               for( int iter = 0; iter < currentComposition.GetOptionCount(); ++iter ) {
                  using( var current = currentComposition.GetOption( iter ) ) {
                     names.Add( TranslationHelper.GetToken( current.GetType() ) );
                  }
               }
               return names;
            }
         }
      }
      #endregion Public Properties

      #region Public Methods
      /// <summary>
      /// Resolves both ids to positions and defers to the index overload. For example, with ids A,
      /// B, C and states off, on for B, GetRating("B", "on") becomes GetRating(1, 1), which reads
      /// rating 1 of option B.
      /// </summary>
      public AcousticsRating GetRating( string optionId, string stateId) {
         var ids = IdList;
         var states = new StringCollection();
         using( var current = GetDisposableBlAcousticOption( optionId ) ) {
            for( int iter = 0; iter < current.GetStateCount(); ++iter ) {
               states.Add( current.GetState( iter ) );
            }
         }
         return GetRating( ids.IndexOf( optionId ), states.IndexOf( stateId ) );
      }
      /// <summary>
      /// The option token's position in NameList selects its id in IdList. A token missing from
      /// NameList gives -1, and the StringCollection indexer then throws
      /// ArgumentOutOfRangeException.
      /// </summary>
      public AcousticsRating GetRating( Token option, Token state) {
         var names = this.NameList;
         var states = this.GetStates( IdList[names.IndexOf( option )] );
         return GetRating( names.IndexOf( option ), states.IndexOf( state ) );
      }
      /// <summary>
      /// Looks the option up by id again, so optionIndex must be valid for IdList at the time of
      /// the call. The BL rating is cast straight to AcousticsRating.
      /// </summary>
      public AcousticsRating GetRating( int optionIndex, int stateIndex) {
         using( var current = GetDisposableBlAcousticOption( this.IdList[optionIndex] ) ) {
            return (AcousticsRating)current.GetStateRating( stateIndex );
         }
      }

      public IList<Token> GetStates( string id ) {
         ThrowIfBadSide();
         var states = new List<Token>();
         using( var current = GetDisposableBlAcousticOption( id ) ) {
            for( int iter = 0; iter < current.GetStateCount(); ++iter ) {
               states.Add( TranslationHelper.GetToken( current.GetState( iter ) ) );
            }
            return states;
         }
      }
      public Token? GetStateInfo( string id) {
         ThrowIfBadSide();
         using( var current = GetDisposableBlAcousticOption( id ) ) {
            var info = current.GetStateInfo();
            // Null or empty info becomes a null token instead of a translation.
            return string.IsNullOrEmpty(info)?null as Token? : TranslationHelper.GetToken( info );
         }
      }
      public int GetStateIndex( string id ) {
         ThrowIfBadSide();
         using( var current = GetDisposableBlAcousticOption( id ) ) {
            return current.GetActiveStateIndex();
         }
      }
      public bool SetStateIndex( string id, int index ) {
         ThrowIfBadSide();
         using( var current = GetDisposableBlAcousticOption( id ) ) {
            var result = true;
            // Re-setting the active index reports true and raises nothing. Otherwise the editor
            // decides, and Changed is raised only on success, inside the GetUpdater scope.
            if( index != current.GetActiveStateIndex() ) {
               result = current.SetActiveState( index );
               if( result ) {
                  using( GetUpdater() ) {
                     RaiseChanged();
                  }
               }
            }
            return result;
         }
      }

      public int GetRecommendedStateIndex( string id ) {
         ThrowIfBadSide();
         using( var current = GetDisposableBlAcousticOption( id ) ) {
            return current.GetRecommendedStateIndex();
         }
      }

      public AcousticsConsequence GetConsequence() {
         ThrowIfBadSide();
         return BlAcousticOptionsEditor.GetConsequence();
      }
      public bool ApplyResolution( AcousticsResolution resolution ) {
         ThrowIfBadSide();
         var result = BlAcousticOptionsEditor.ApplyResolution( resolution );
         Log.DebugFlow( "AcousticsData: result of applying '{0}' is: {1}", resolution, result ? "success" : "FAILED" );
         return result;
      }
      #endregion Public Methods

      #region Private Methods
      #region Public Methods
      /// <summary>
      /// IdList opens and disposes its own composition to find the position, then a second
      /// composition fetches the option. That composition is disposed on return, but the option is
      /// handed to the caller, who must dispose it; every caller here does so with using.
      /// </summary>
      private IAcousticOption GetDisposableBlAcousticOption( string id ) {
         ThrowIfBadSide();
         int index = IdList.IndexOf( id );
         using( var composition = GetDisposableBlAcousticOptionsContainer() ) {
            return composition.GetOption( index );
         }
      }
      #endregion Public Methods

      private IAcousticOptionComposition GetDisposableBlAcousticOptionsContainer() {
         return BlAcousticOptionsEditor.GetCurrent();
      }
      private IAcousticOptionsEditor BlAcousticOptionsEditor {
         [System.Diagnostics.DebuggerStepThrough]
         get {
            // An editor that no longer reports valid is disposed and replaced. The provider may
            // return null, which ThrowIfBadSide turns into an exception.
            if( _blAcousticOptionsEditor != null && !_blAcousticOptionsEditor.IsObjectValid() ) {
               DisposeSafely( ref _blAcousticOptionsEditor );
            }
            if( _blAcousticOptionsEditor == null ) {
               _blAcousticOptionsEditor = _acousticOptionsEditorProviderData.GetDisposableBlAcousticOptionsEditor( _side );
            }
            return _blAcousticOptionsEditor;
         }
      }
      [System.Diagnostics.DebuggerStepThrough]
      private void ThrowIfBadSide() {
         // Reading BlAcousticOptionsEditor also performs the lazy fetch. A side without an editor
         // therefore fails here with an ApplicationException naming the side.
         if( BlAcousticOptionsEditor == null ) { throw new ApplicationException( string.Format( "AcousticsData: no Editor on the {0} side!", _side ) ); }
      }
      #region Event Handling
      private void AcousticOptionsEditorProviderData_Changed(object sender, EventArgs e) {

      }
      #endregion Event Handling
      #endregion Private Methods

      readonly Side _side;
      readonly IAcousticOptionsEditorProviderDataInternal _acousticOptionsEditorProviderData;
      IAcousticOptionsEditor _blAcousticOptionsEditor;
      
   }
}

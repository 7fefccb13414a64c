/*
 * Gives the GUI a view of one slot, chosen by a SlotId that may also be the pseudo-ids Active or
 * Audible, and forwards reads and content edits (description, assign, copy, swap, remove) to the
 * shared SlotsData and its slot content assignment manager. The BL manager works with zero-based
 * slot indices, so SlotId values are turned into indices by subtracting one and target indices are
 * turned back by adding one. Each editing method runs inside an updater, makes the BL change,
 * calls ApplySlotContentAssignment and then raises a change notification. The constructor
 * subscribes to SlotsData, optional lifestyle data and an amplification-feature DynamicData, and
 * DoDisposeManagedResources detaches every one of those handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment;
using Evvonex.Bl.Fitting.Slotconceptmodel;

using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;

using Log = Evvonex.Common.Log;
using SessionNode = Evvonex.Gui.BLFacade.V01.SessionNode;

namespace Evvonex.Gui.BLFacade.V01.Data
{
	internal class SlotData : BaseData, ISlotData, IEffectsDataCreator
	{
		/// <summary>
		/// Shared slots model cast from the session; every slot id resolution, name lookup and BL
		/// manager access goes through it.
		/// </summary>
		private readonly SlotsData _slotsData;
		private readonly LifestyleData _lifestyleData;
		private readonly SlotId _slotId;
		/// <summary>
		/// Never null, because the setter turns null into an empty string; it is passed to each
		/// slot content assignment created by the confirm and assign methods.
		/// </summary>
		private string _amplificationTargetChoiceId = "";

		internal SlotData( SessionNode session, SlotId slotId )
			: base( session )
		{
			this._slotsData = ( SlotsData )session.Fitting.Slots.Data;
			this._slotId = slotId;

			// When lifestyle is unavailable, _lifestyleData stays null and LifestyleInfos returns
			// an empty list.
			if( session.Client.Lifestyle.IsAvailable )
			{
				this._lifestyleData = ( LifestyleData )session.Client.Lifestyle.Data;
				this._lifestyleData.Changed += this.LifestyleData_Changed;
			}

			this._slotsData.Changed += this.SlotsData_Changed;

			// The Audible pseudo-slot gets no amplification features, so AmplificationFeatures
			// stays null and the dispose method and SlotsData_Changed both check for null.
			if( this._slotId != SlotId.Audible )
			{
                this.AmplificationFeatures = new DynamicData( session, slotId, "AmplificationFeatureControl", false );
				// Seeds the coupling state once; SlotsData_Changed refreshes it afterwards.
				this.AmplificationFeatures.SideCouplingChecked = this.SidesAreReallyCoupled;
				this.AmplificationFeatures.Changed += this.AmplificationFeatures_Changed;
			}
		}

		/// <summary>
		/// Detaches the handlers attached in the constructor, so the shared SlotsData and
		/// LifestyleData no longer hold references to this instance or call into it.
		/// </summary>
		protected override void DoDisposeManagedResources()
		{
			if( this.AmplificationFeatures != null )
			{
				this.AmplificationFeatures.Changed -= this.AmplificationFeatures_Changed;
			}

			this._slotsData.Changed -= this.SlotsData_Changed;

			if( this._lifestyleData != null )
			{
				this._lifestyleData.Changed -= this.LifestyleData_Changed;
			}

			base.DoDisposeManagedResources();
		}

		/// <summary>
		/// Audible can differ per side, so SlotsData resolves it for the given side; any other id
		/// goes through SlotId, which resolves Active.
		/// </summary>
		public SlotId GetAudibleSlotId( Side side )
		{
			switch( this._slotId )
			{
				case SlotId.Audible:
					return this._slotsData.GetAudibleSlotId( side );

				default:
					return this.SlotId;
			}
		}

		/// <summary>
		/// Active is resolved on every read, so the value follows later changes of ActiveSlot.
		/// Audible throws here because it needs a side.
		/// </summary>
		public SlotId SlotId
		{
			get
			{
                switch( this._slotId )
				{
					case SlotId.Active:
						return this._slotsData.ActiveSlot;

                    case SlotId.Audible:
						throw new InvalidOperationException( "SlotData.SlotId: Use GetAudibleSlotId( side ) with AUDIBLE slot!" );

					default:
                        return this._slotId;
				}
			}
		}

		/// <summary>
		/// Returns the stored id unresolved, including Active or Audible.
		/// </summary>
		public SlotId SlotIdRaw
		{
			get
			{
				return this._slotId;
			}
		}

		/// <summary>
		/// Goes through SlotId and therefore throws for an Audible instance, while NameRaw looks
		/// the name up by the raw id.
		/// </summary>
		public Token Name
		{
			get
			{
                return TranslationHelper.GetToken( this._slotsData.GetSlotName( this.SlotId ) );
			}
		}
		public string NameRaw
		{
			get
			{
				return this._slotsData.GetSlotName( this.SlotIdRaw );
			}
		}

		/// <summary>
		/// Null when SlotsData has no content name for the slot; otherwise the name is translated
		/// into a token.
		/// </summary>
		public Token? ContentName
		{
			get
			{
                string content = this._slotsData.GetSlotContentName( this.SlotId );

				return content == null ? null : ( Token? )TranslationHelper.GetToken( content );
			}
		}

        public IList<Token> ClientLanguages
        {
            get
            {
                return this._slotsData.GetLanguageList( this.SlotId );
            }
        }

        public Sides AvailableSides
        {
            get
            {
                return this._slotsData.GetSides( this.SlotId );
            }
        }

        /// <summary>
        /// True only when the slot exists on both sides.
        /// </summary>
        public bool SidesCanBeCoupled
        {
            get
            {
                return ( this.AvailableSides.HasBoth );
            }
        }

        /// <summary>
        /// Combines the global coupling flag with this slot's sides, so a one-sided slot never
        /// counts as coupled.
        /// </summary>
        public bool SidesAreReallyCoupled
        {
            get
            {
                return this._slotsData.SidesAreCoupled && this.SidesCanBeCoupled;
            }
        }

		public string GetContentDescription()
		{
			return this._slotsData.GetSlotContentDescription( this.SlotId );
		}

		public int ContentDescriptionMaxLength
		{
			get
			{
				return this._slotsData.GetSlotContentDescriptionMaxLength();
			}
		}

		/// <summary>
		/// Returns true without any change when the text is unchanged, and null and empty count as
		/// equal. With deferApply set, ApplySlotContentAssignment is skipped and left to a later
		/// call. The notification goes to this instance, not to SlotsData.
		/// </summary>
		public bool SetContentDescription( string description, bool deferApply )
		{
			if( ( string.IsNullOrEmpty( description ) && string.IsNullOrEmpty( this.GetContentDescription() ) ) || ( description == this.GetContentDescription() ) )
			{
				return true;
			}

			using( Log.Indenter indenter = Log.GetIndenter( "SetContentDescription( {0} )", this.SlotId ) )
			{
				using( base.GetUpdater() )
				{
					bool retVal = this._slotsData.SetSlotContentDescription( this.SlotId, description );
					indenter.Context += string.Format( "  ==> {0}  {1}", retVal, deferApply ? "" : "==> " );

					if( !deferApply )
					{
						// &= still runs the apply when setting the description failed, and the
						// result is true only if both steps succeeded.
						retVal &= this._slotsData.ApplySlotContentAssignment();
						indenter.Context += string.Format( "{0}", retVal );
					}

					base.RaiseChanged();

					return retVal;
				}
			}
		}

		/// <summary>
		/// Each key pairs a template id with its token. The value is null, or a dictionary of
		/// amplification target choices keyed the same way with only null values, used as a set.
		/// </summary>
		public IDictionary<Tuple<string, Token>, object> AssignableContents
		{
			get
			{
				IDictionary<Tuple<string, Token>, object> contents = new Dictionary2<Tuple<string, Token>, object>();
				foreach( string assignableId in this.GetAssignableSlotContentTemplateIdList() )
				{
					IDictionary<Tuple<string, Token>, object> amplificationTargetChoices = null;

					// The slot id minus one gives the manager's zero-based slot index.
					if( BlSlotContentAssignmentManager.MustShowAmplificationTargetChoices( ( int )this.SlotId - 1, assignableId ) )
					{
						amplificationTargetChoices = new Dictionary2<Tuple<string, Token>, object>();
						foreach( string ampificationTargetChoiceId in BlSlotContentAssignmentManager.GetAmplificationTargetChoices( ( int )this.SlotId - 1, assignableId ) )
						{
							amplificationTargetChoices[new Tuple<string, Token>( ampificationTargetChoiceId, TranslationHelper.GetToken( ampificationTargetChoiceId ) )] = null;
						}
					}

					contents[new Tuple<string, Token>( assignableId, TranslationHelper.GetToken( assignableId ) )] = amplificationTargetChoices;
				}

				return contents;
			}
		}

		/// <summary>
		/// The setter is public and the getter private. The stored choice applies to the next
		/// MustAskForConfirmationToAssignContent or AssignContent call.
		/// </summary>
		public string AmplificationTargetChoiceId
		{
			private get
			{
				return this._amplificationTargetChoiceId;
			}

			set
			{
				this._amplificationTargetChoiceId = string.IsNullOrEmpty( value ) ? "" : value;
			}
		}

		/// <summary>
		/// Fetched anew from the BL on each call. The indices passed to the confirm and assign
		/// methods refer to this list, so it must not change between listing and choosing.
		/// </summary>
		private StringCollection GetAssignableSlotContentTemplateIdList()
		{
			return BlSlotContentAssignmentManager.GetAssignableSlotContentTemplateIdList( ( int )this.SlotId - 1 );
		}

		public StringCollection AssignableContentIdList
		{
			get
			{
				return this.GetAssignableSlotContentTemplateIdList();
			}
		}

		/// <summary>
		/// Tokens keep the order of AssignableContentIdList, so a UI position maps to the same
		/// template id.
		/// </summary>
		public IList<Token> AssignableContentList
		{
			get
			{
				List<Token> retVal = new List<Token>();
				foreach( string id in this.AssignableContentIdList )
				{
                    retVal.Add( TranslationHelper.GetToken( id ) );
				}

				return retVal;
			}
		}

		/// <summary>
		/// Asks for confirmation only when the content can be set at all. An out-of-range index
		/// throws from the StringCollection indexer.
		/// </summary>
		public bool MustAskForConfirmationToAssignContent( int assignableContentIndex )
		{
			string slotContentTemplateId = this.GetAssignableSlotContentTemplateIdList()[assignableContentIndex];

			using( ISlotContentAssignment blSlotContentAssignment = this._slotsData.GetDisposableBlSlotContentAssignment( this.SlotId, this.AmplificationTargetChoiceId, true ) )
			{
				var result = blSlotContentAssignment.CanSetContent( slotContentTemplateId ) && blSlotContentAssignment.MustAskForConfirmationToSetContent( slotContentTemplateId );
                Log.Information( "MustAskForConfirmationToAssignContent() {0} <- {1}  <= {2}", this.SlotId, slotContentTemplateId, result );
				return result;
			}
		}

		/// <summary>
		/// Returns false and changes nothing when the assignment refuses the template. Otherwise
		/// the result is SetContent combined with the apply.
		/// </summary>
		public bool AssignContent( int assignableContentIndex )
		{
			string slotContentTemplateId = this.GetAssignableSlotContentTemplateIdList()[assignableContentIndex];

			using( ISlotContentAssignment blSlotContentAssignment = this._slotsData.GetDisposableBlSlotContentAssignment( this.SlotId, this.AmplificationTargetChoiceId, true ) )
			{
				if( blSlotContentAssignment.CanSetContent( slotContentTemplateId ) )
				{
					using( Log.Indenter indenter = Log.GetIndenter( "AssignContent() {0} <- {1}", this.SlotId, slotContentTemplateId ) )
					{
						using( base.GetUpdater() )
						{
							bool retVal = blSlotContentAssignment.SetContent( slotContentTemplateId );
							indenter.Context += string.Format( "  ==> {0}  ==> ", retVal );
							// Non-short-circuit &=: the apply runs even if SetContent returned
							// false.
							retVal &= this._slotsData.ApplySlotContentAssignment();
							indenter.Context += string.Format( "{0}", retVal );
							// Raised on the shared SlotsData, so every SlotData subscribed in its
							// constructor refreshes, not just this one.
							this._slotsData.RaiseChanged();
							return retVal;
						}
					}
				}
			}

			return false;
		}

		private IList<int> GetCopyContentTargetList()
		{
			return BlSlotContentAssignmentManager.GetPossibleCopyTargetList( ( int )this.SlotId - 1 );
		}

		/// <summary>
		/// Position i of this list matches targetIndex i of MustAskForConfirmationToCopyContentTo
		/// and CopyContentTo, because both read the same BL list.
		/// </summary>
		public IList<Token> CopyContentTargets
		{
			get
			{
				IList<int> copyContentTargetList = this.GetCopyContentTargetList();
				List<Token> copyContentTargets = new List<Token>();
				foreach( int slotIndex in copyContentTargetList )
				{
					// The BL returns zero-based indices, and adding one turns each back into a
					// SlotId for the name lookup.
					copyContentTargets.Add( TranslationHelper.GetToken( this._slotsData.GetSlotName( ( SlotId )( slotIndex + 1 ) ) ) );
				}

				return copyContentTargets;
			}
		}

		public bool MustAskForConfirmationToCopyContentTo( int targetIndex )
		{
			// Re-reads the target list, so targetIndex must come from a list shown just before.
			SlotId target = ( SlotId )( this.GetCopyContentTargetList()[targetIndex] + 1 );
			bool retVal = BlSlotContentAssignmentManager.MustAskForConfirmationToCopy( ( int )this.SlotId - 1, ( int )target - 1 );
			Log.Information( "MustAskForConfirmationToCopyContentTo() {0} -> {1}  <= {2}", this.SlotId, target, retVal );

			return retVal;
		}

		/// <summary>
		/// Copies in the BL, applies, and raises Changed on SlotsData. The result is true only if
		/// both the copy and the apply succeeded.
		/// </summary>
		public bool CopyContentTo( int targetIndex )
		{
			SlotId target = ( SlotId )( this.GetCopyContentTargetList()[targetIndex] + 1 );

			using( Log.Indenter indenter = Log.GetIndenter( "CopyContentTo() {0} -> {1}", this.SlotId, target ) )
			{
				using( base.GetUpdater() )
				{
					bool retVal = BlSlotContentAssignmentManager.Copy( ( int )this.SlotId - 1, ( int )target - 1 );
					indenter.Context += string.Format( "  ==> {0}  ==> ", retVal );
					retVal &= this._slotsData.ApplySlotContentAssignment();
					indenter.Context += string.Format( "{0}", retVal );
					this._slotsData.RaiseChanged();
					return retVal;
				}
			}
		}

		private IList<int> GetSwapContentTargetList()
		{
			return BlSlotContentAssignmentManager.GetPossibleSwapTargetList( ( int )this.SlotId - 1 );
		}

		public IList<Token> SwapContentTargets
		{
			get
			{
				IList<int> swapContentTargetList = this.GetSwapContentTargetList();
				List<Token> swapContentTargets = new List<Token>();
				foreach( int slotIndex in swapContentTargetList )
				{
					swapContentTargets.Add( TranslationHelper.GetToken( this._slotsData.GetSlotName( ( SlotId )( slotIndex + 1 ) ) ) );
				}

				return swapContentTargets;
			}
		}

		/// <summary>
		/// After the BL swap the active slot follows its content. If this slot was active, the
		/// target becomes active; if the target was active, this slot does. Example: active Slot2,
		/// swap Slot2 with Slot4, new ActiveSlot Slot4.
		/// </summary>
		public bool SwapContentWith( int targetIndex )
		{
			SlotId target = ( SlotId )( this.GetSwapContentTargetList()[targetIndex] + 1 );

			using( Log.Indenter indenter = Log.GetIndenter( "SwapContentWith() {0} <-> {1}", this.SlotId, target ) )
			{
				using( base.GetUpdater() )
				{
					bool retVal = BlSlotContentAssignmentManager.Swap( ( int )this.SlotId - 1, ( int )target - 1 );
					indenter.Context += string.Format( "  ==> {0}  ==> ", retVal );
					retVal &= this._slotsData.ApplySlotContentAssignment();
					indenter.Context += string.Format( "{0}", retVal );
					// When this instance stands for Active, this.SlotId still returns the old
					// active slot here, because ActiveSlot has not changed yet.
					if( this.SlotId == this._slotsData.ActiveSlot )
					{
						this._slotsData.ActiveSlot = target;
					}
					else if( target == this._slotsData.ActiveSlot )
					{
						this._slotsData.ActiveSlot = this.SlotId;
					}

					this._slotsData.RaiseChanged();
					return retVal;
				}
			}
		}

		public bool CanRemoveContent
		{
			get
			{
				return BlSlotContentAssignmentManager.CanEmptyAssignment( ( int )this.SlotId - 1 );
			}
		}

		public bool MustAskForConfirmationToRemoveContent()
		{
			return BlSlotContentAssignmentManager.MustAskForConfirmationToEmptyAssignment( ( int )this.SlotId - 1 );
		}

		/// <summary>
		/// ActiveSlot is adjusted before emptying. Removing the active slot resets it to Slot1.
		/// Removing a slot that comes before the active one, when the active one is at most Slot5,
		/// moves ActiveSlot down by one enum value.
		/// </summary>
		public bool RemoveContent()
		{
			using( Log.Indenter indenter = Log.GetIndenter( "RemoveContent( {0} )", this.SlotId ) )
			{
				using( base.GetUpdater() )
				{
					// Captured first: for an Active instance, this.SlotId would otherwise resolve
					// to the new ActiveSlot set just below, and the wrong slot would be emptied.
					SlotId slotId = this.SlotId;
					if( this.SlotId == this._slotsData.ActiveSlot )
					{
						this._slotsData.ActiveSlot = SlotId.Slot1;
					}
					else if( ( this._slotsData.ActiveSlot <= SlotId.Slot5 ) && ( this.SlotId < this._slotsData.ActiveSlot ) )
					{
						this._slotsData.ActiveSlot--;
					}

					bool retVal = BlSlotContentAssignmentManager.EmptyAssignment( ( int )slotId - 1 );
					indenter.Context += string.Format( "  ==> {0}  ==> ", retVal );
					retVal &= this._slotsData.ApplySlotContentAssignment();
					indenter.Context += string.Format( "{0}", retVal );
					this._slotsData.RaiseChanged();
					return retVal;
				}
			}
		}

		/// <summary>
		/// Builds a token id from the content name by replacing its first four characters with
		/// "RPT_". An id shorter than four characters makes Substring throw.
		/// </summary>
		public Token? Purpose
		{
			get
			{
				Token? retVal = this.ContentName;
				if( retVal.HasValue )
				{
					string id = retVal.Value.Id.Substring( 4 );
					retVal = Tokens.FromId( "RPT_" + id );
				}

				return retVal;
			}
		}

		/// <summary>
		/// Keeps, in the order of the slot's related listening situations, only the ids that also
		/// appear in the lifestyle user class list, and reads each one's description and note by
		/// its position in that list.
		/// </summary>
		public IList<LifestyleInfo> LifestyleInfos
		{
			get
			{
				List<LifestyleInfo> retVal = new List<LifestyleInfo>();

				if( this._lifestyleData != null )
				{
					StringCollection lifestyleUserClasses = this._lifestyleData.UserClsIdList;
					string slotName = this._slotsData.GetSlotName( this.SlotId );
					// The manager of one available side is enough to list the related listening
					// situations.
					StringCollection relatedListeningSituationIdList = this._slotsData.GetSlotManager( this.AvailableSides.GetEither() ).GetRelatedListeningSituationIdList( slotName );
					for( int index = 0; index < relatedListeningSituationIdList.Count; index++ )
					{
						int userClassIndex = lifestyleUserClasses.IndexOf( relatedListeningSituationIdList[index] );
						if( userClassIndex >= 0 )
						{
							retVal.Add( new LifestyleInfo( lifestyleUserClasses[userClassIndex], this._lifestyleData.GetUserClsDescription( userClassIndex ), this._lifestyleData.GetUserClsNote( userClassIndex ) ) );
						}
					}
				}

				return retVal;
			}
		}

		#region SlotData Specific

        public IDynamicData AmplificationFeatures { get; private set; }

		#endregion

		IEffectsData IEffectsDataCreator.CreateEffectsData( Side side )
		{
		    return null;
		}

		/// <summary>
		/// Audible is checked first by its raw id, since this.SlotId would throw for it. An Active
		/// instance fetches no effect map here and passes null with the raw Active id and the slots
		/// effect provider.
		/// </summary>
		ISlotSideEffectsData IEffectsDataCreator.CreateSlotSideEffectsData( Side side )
		{
			if( this.SlotIdRaw == SlotId.Audible )
			{
				// AUDIBLE hat keine EffekteMap.
				return null;
			}

            IEffectMap blEffectMap = null;
            if( this._slotId != SlotId.Active )
            { 
                // The BL slot is disposed once its effect map is read, and the map is handed on to
                // SlotSideEffectsData.
                using( Evvonex.Bl.Fitting.Slotconceptmodel.ISlot blSlot = this._slotsData.GetSlotManager( side ).GetSlot( this._slotsData.GetSlotName( this.SlotId ) ) )
                {
                    blEffectMap = blSlot.GetEffectMap();
                }
            }

			return new SlotSideEffectsData( this.SessionData, this._slotsData, blEffectMap, side, this._slotId, this._slotsData.SlotsEffectProvider );
		}

		private ISlotContentAssignmentManager BlSlotContentAssignmentManager
		{
			get
			{
				return this._slotsData.BlSlotContentAssignmentManager;
			}
		}

        /// <summary>
        /// Keeps the features' SideCouplingChecked in step with the coupling flag after any change
        /// to the shared slots model.
        /// </summary>
        private void SlotsData_Changed( object sender, EventArgs e )
        {
            if( this.AmplificationFeatures != null )
            {
                this.AmplificationFeatures.SideCouplingChecked = this.SidesAreReallyCoupled;
            }
        }

		/// <summary>
		/// Reports changes of the amplification features as changes of this slot.
		/// </summary>
		private void AmplificationFeatures_Changed( object sender, EventArgs e )
		{
			this.RaiseChanged();
		}

		private void LifestyleData_Changed( object sender, EventArgs e )
		{
		}
	}
}

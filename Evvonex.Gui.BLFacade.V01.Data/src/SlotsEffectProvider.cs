/*
 * Creates and caches effect wrappers per effect name, side and slot, and sets effect states with
 * propagation to coupled sides and linked programs. GetEffect fills the three-level registry
 * lazily: on a miss it creates the effect for every slot of GetSlotList that exists on that side,
 * then repeats the lookup for the other side when the session has both. CreateEffect stores a
 * MissingEffect when the BL lacks the effect. ActiveStateChanged from each created Effect is
 * re-raised as EffectActiveStateChanged.
 */
using System.Collections.Generic;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Common;
using Log = Evvonex.Common.Log;

namespace Evvonex.Gui.BLFacade.V01.Data
{
	internal class SlotsEffectProvider : Effect.IProvider
	{
		private readonly SessionData _sessionData;
		private readonly SlotsData _slotsData;
		/// <summary>
		/// Keyed by effect name, then side, then slot. CreateEffect indexes the first two levels
		/// directly, so they must already exist, and GetEffect creates them.
		/// </summary>
		private readonly Dictionary<string, Dictionary<Side, Dictionary<SlotId, IEffectInternal>>> _registry = new Dictionary<string, Dictionary<Side, Dictionary<SlotId, IEffectInternal>>>();

		internal SlotsEffectProvider( SessionData sessionData, SlotsData slotsData )
		{
			this._sessionData = sessionData;
			this._slotsData = slotsData;
		}

		/// <summary>
		/// Sides become Both only when sides are coupled and the slot has both. Slots become all
		/// assigned slots only when programs are linked and the slot is assigned. The return value
		/// reflects only the requested slot and side. The other pairs are set only where they have
		/// the effect and CanSetActiveState allows it, and their results are not reported.
		/// </summary>
		public bool SetState( Effect effectData, string stateName )
		{
			bool result;
			SlotId slotId = ( effectData.SlotId == SlotId.Active ) ? this._slotsData.ActiveSlot : effectData.SlotId;
			Sides affectedSides = new Sides( effectData.Side );
			if( this._slotsData.SidesAreCoupled )
			{
				if( this._slotsData.GetSides( slotId ).HasBoth )
				{
					affectedSides = Sides.Both;
				}
			}

			// A changed effect must be taken over into the current channel and into all other channels if PROGRAMM-LINK is set.
			IList<SlotId> affectedSlots = this._slotsData.GetAssignedSlotList();
			if( !this._slotsData.ProgramsAreLinked || !affectedSlots.Contains( slotId ) )
			{
				// Do not transfer the effect made in UNASSIGNED slots to all other slots, i.e. leave the effect state unchanged for settings to be made in test/measurement slots
				affectedSlots = new[] { slotId };
			}

			// Set the state on the effect in the selected channel.
			using( this._sessionData.GetUpdater() )
			{
				using( IEffectMap blEffectMap = this.GetDisposableBlEffectMap( slotId, effectData.Side ) )
				{
					using( IEffect blEffect = blEffectMap.GetEffect( effectData.Name ) )
					{
						result = blEffect.SetActiveState( stateName );

						if( result )
						{
							// If changing the current state has worked... post the state in all necessary slots.
							foreach( Side side in affectedSides )
							{
								foreach( SlotId affectedSlot in affectedSlots )
								{
									using( IEffectMap affectedEffectMap = this.GetDisposableBlEffectMap( affectedSlot, side ) )
									{
										// Skips the requested pair, which was already set above.
										if( ( side != effectData.Side ) || ( affectedSlot != slotId ) )
										{
											if( affectedEffectMap.HasEffect( effectData.Name ) )
											{
												using( IEffect affectedEffect = affectedEffectMap.GetEffect( effectData.Name ) )
												{
													if( affectedEffect.CanSetActiveState( stateName ) )
													{
														affectedEffect.SetActiveState( stateName );
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// The BL slot is disposed, and the returned effect map is the caller's to dispose.
		/// </summary>
		public virtual IEffectMap GetDisposableBlEffectMap( SlotId slotId, Side side )
		{
			if( slotId == SlotId.Active )
			{
				slotId = this._slotsData.ActiveSlot;
			}

			using( Evvonex.Bl.Fitting.Slotconceptmodel.ISlot blSlot = this._slotsData.GetSlotManager( side ).GetSlot( this._slotsData.GetSlotName( slotId ) ) )
			{
				return blSlot.GetEffectMap();
			}
		}

		/// <summary>
		/// Returns null when no entry exists for the slot on that side, for example when the slot
		/// is not available there and CreateEffect was never called for it.
		/// </summary>
		public virtual IEffectInternal GetEffect( SlotId slotId, Side side, string effectName )
		{
			if( slotId == SlotId.Active )
			{
				slotId = this._slotsData.ActiveSlot;
			}

			if( !this._registry.ContainsKey( effectName ) )
			{
				this._registry[effectName] = new Dictionary<Side, Dictionary<SlotId, IEffectInternal>>();
			}

			if( !this._registry[effectName].ContainsKey( side ) )
			{
				this._registry[effectName][side] = new Dictionary<SlotId, IEffectInternal>();
			}

			if( !this._registry[effectName][side].ContainsKey( slotId ) )
			{
				IList<SlotId> slotList = this.GetSlotList();
				if( !slotList.Contains( slotId ) )
				{
					// A slot outside the list gets only its own effect created.
					slotList = new[] { slotId };
				}

				foreach( SlotId sl in slotList )
				{
					Sides availableSides = this._slotsData.GetSides( sl );
					if( availableSides.Contains( side ) )
					{
						this.CreateEffect( sl, side, effectName );
					}
				}

				if( this._sessionData.AvailableSides.HasBoth )
				{
					this.GetEffect( slotId, Sides.Other( side ), effectName );
				}
			}

			if( this._registry.ContainsKey( effectName ) && this._registry[effectName].ContainsKey( side ) && this._registry[effectName][side].ContainsKey( slotId ) )
			{
				return this._registry[effectName][side][slotId];
			}

			return null;
		}

		public event System.EventHandler EffectActiveStateChanged;

		/// <summary>
		/// Subclasses override this to narrow which slots are created together.
		/// </summary>
		protected virtual IList<SlotId> GetSlotList()
		{
			return this._slotsData.GetSlotList( 0 );
		}

		/// <summary>
		/// Overwrites any existing entry. A MissingEffectException stores a MissingEffect
		/// placeholder, so the lookup is not retried, and no handler is attached to it.
		/// </summary>
		protected IEffectInternal CreateEffect( SlotId slotId, Side side, string effectName )
		{
			IEffectInternal retVal;

			try
			{
				if( slotId == SlotId.Active )
				{
					slotId = this._slotsData.ActiveSlot;
				}

				retVal = new Effect( this._sessionData, this.GetDisposableBlEffectMap( slotId, side ), side, slotId, effectName, this );
				this._registry[effectName][side][slotId] = retVal;
                
                retVal.ActiveStateChanged += this.Effect_ActiveStateChanged;
			}
			catch( Effect.MissingEffectException )
			{
				retVal = new MissingEffect( side, slotId, effectName );
				this._registry[effectName][side][slotId] = retVal;
			}
			return retVal;
		}

		private void Effect_ActiveStateChanged( object sender, System.EventArgs e )
		{
			if( EffectActiveStateChanged != null )
			{
				EffectActiveStateChanged( sender, e );
			}
		}
	}
}

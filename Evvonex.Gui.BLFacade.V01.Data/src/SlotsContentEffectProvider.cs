/*
 * Variant of the slots effect provider that reads effect maps from the content assigned to a slot
 * rather than from the slot itself, and returns null when the slot does not exist on the requested
 * side. It limits batch effect creation to assigned slots, and rebuilds any cached effect whose BL
 * object is no longer valid.
 */
using System.Collections.Generic;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Common;
using Log = Evvonex.Common.Log;

namespace Evvonex.Gui.BLFacade.V01.Data
{
	internal class SlotsContentEffectProvider : SlotsEffectProvider
	{
		private readonly SlotsData _slotsData;

		internal SlotsContentEffectProvider( SessionData sessionData, SlotsData slotsData )
			: base( sessionData, slotsData )
		{
			this._slotsData = slotsData;
		}

		/// <summary>
		/// Active is resolved first. A BL null map throws via ThrowIfBLReturnsNull. The slot and
		/// content objects are disposed, and the returned map is left to the caller.
		/// </summary>
		public override IEffectMap GetDisposableBlEffectMap( SlotId slotId, Side side )
		{
			if( slotId == SlotId.Active )
			{
				slotId = this._slotsData.ActiveSlot;
			}

			if( this._slotsData.GetSides( slotId ).Contains( side ) )
			{
				using( Evvonex.Bl.Fitting.Slotconceptmodel.ISlot blSlot = this._slotsData.GetSlotManager( side ).GetSlot( this._slotsData.GetSlotName( slotId ) ) )
				{
					using( ISlotContent blSlotContent = blSlot.GetContent() )
					{
						IEffectMap retVal = blSlotContent.GetEffectMap();
						BaseData.ThrowIfBLReturnsNull( retVal, "SlotContent.EffectMap", "({0}, {1})", side, slotId );
						
                        return retVal;
					}
				}
			}

			return null;
		}

		public override IEffectInternal GetEffect( SlotId slotId, Side side, string effectName )
		{
			IEffectInternal retVal = base.GetEffect( slotId, side, effectName );

			// CreateEffect overwrites the registry entry, so later lookups get the rebuilt effect.
			if( ( retVal != null ) && !retVal.IsObjectValid )
			{
				Log.Warning( "BlEffect '{0}'/{1}/{2} is disposed, recreating effect...", effectName, side, slotId );
				retVal = this.CreateEffect( slotId, side, effectName );
			}
			return retVal;
		}

		protected override IList<SlotId> GetSlotList()
		{
			return this._slotsData.GetAssignedSlotList();
		}
	}
}

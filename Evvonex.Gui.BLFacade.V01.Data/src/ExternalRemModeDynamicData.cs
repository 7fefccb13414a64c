/*
 * Dynamic data for one slot bound to the "ExternalREMControl" control; it raises Changed after
 * setup and reports ForceToBinaural as true.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class ExternalRemModeDynamicData : DynamicData, V01.IDynamicData
    {
        internal ExternalRemModeDynamicData(SessionNode session, SlotId slotId)
            : base(session, slotId, "ExternalREMControl", false)
        {
        }

        protected override void SetUp()
        {
            base.SetUp();
            RaiseChanged();
        }

        internal override bool ForceToBinaural
        {
            get { return true; }
        }
    }
}

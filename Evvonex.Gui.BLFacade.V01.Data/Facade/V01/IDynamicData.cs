namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Dynamic data that is set up on demand (the external REM mode controls).</summary>
   internal interface IDynamicData : Data.IDynamicData
   {
   }
}

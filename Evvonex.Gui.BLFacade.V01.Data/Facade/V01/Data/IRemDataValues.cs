namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>REM values by frequency; client-specific values can be set.</summary>
   public interface IRemDataValues : IRemDataValuesConst
   {
      new double? this[double frequency] { get; set; }
   }
}

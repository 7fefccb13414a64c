using System;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The display settings of this run, seeded once from the user preferences.</summary>
   public static class RuntimePreferences
   {
      public static bool IsInitialized { get; set; }
      public static UIMode UIMode { get; set; }
      public static ResponseType GraphResponseType { get; set; }
      public static bool DisplayTargetCurves { get; set; }
      public static bool DisplaySPLogram { get; set; }
      public static TuningType AmplificationTuningType { get; set; }

      public static event EventHandler UIModeChanged;
      public static event EventHandler GraphResponseTypeChanged;
      public static event EventHandler DisplayTargetCurvesChanged;
      public static event EventHandler DisplaySPLogramChanged;

      public static void OnUIModeChanged() => UIModeChanged?.Invoke(null, EventArgs.Empty);
      public static void OnGraphResponseTypeChanged() => GraphResponseTypeChanged?.Invoke(null, EventArgs.Empty);
      public static void OnDisplayTargetCurvesChanged() => DisplayTargetCurvesChanged?.Invoke(null, EventArgs.Empty);
      public static void OnDisplaySPLogramChanged() => DisplaySPLogramChanged?.Invoke(null, EventArgs.Empty);
   }
}

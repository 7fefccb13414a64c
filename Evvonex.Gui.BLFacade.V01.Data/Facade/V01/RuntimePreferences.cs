/*
 * Holds process-wide display settings and the visited-state list in static fields shared by every
 * session. Only AmplificationTuningType raises its event by itself. The other settings are plain
 * properties, so code that changes one must call the matching On...Changed method for listeners to
 * hear of it. Events carry a null sender since there is no instance.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The display settings of this run, seeded once from the user preferences, and the states visited.</summary>
   public static class RuntimePreferences
   {
      /// <summary>
      /// Keeps insertion order, and each id appears once, so the list reads as the order of first
      /// visits.
      /// </summary>
      private static readonly List<string> _visitedStates = new List<string>();
      private static TuningType _amplificationTuningType;

      /// <summary>
      /// A flag that callers set and test; nothing in this class reads or sets it.
      /// </summary>
      public static bool IsInitialized { get; set; }
      public static UIMode UIMode { get; set; }
      public static ResponseType GraphResponseType { get; set; }
      public static bool DisplayTargetCurves { get; set; }
      public static bool DisplaySPLogram { get; set; }

      /// <summary>The tuning screen amplification starts with; a change is announced.</summary>
      public static TuningType AmplificationTuningType
      {
         get { return _amplificationTuningType; }
         set
         {
            // Setting the same value again raises nothing, so listeners run only on a real change.
            if (_amplificationTuningType != value)
            {
               _amplificationTuningType = value;
               AmplificationTuningTypeChanged?.Invoke(null, EventArgs.Empty);
            }
         }
      }

      public static event EventHandler UIModeChanged;
      public static event EventHandler GraphResponseTypeChanged;
      public static event EventHandler DisplayTargetCurvesChanged;
      public static event EventHandler DisplaySPLogramChanged;
      public static event EventHandler AmplificationTuningTypeChanged;

      public static void OnUIModeChanged() => UIModeChanged?.Invoke(null, EventArgs.Empty);
      public static void OnGraphResponseTypeChanged() => GraphResponseTypeChanged?.Invoke(null, EventArgs.Empty);
      public static void OnDisplayTargetCurvesChanged() => DisplayTargetCurvesChanged?.Invoke(null, EventArgs.Empty);
      public static void OnDisplaySPLogramChanged() => DisplaySPLogramChanged?.Invoke(null, EventArgs.Empty);

      /// <summary>The states of the state machine visited in this fitting, in order.</summary>
      public static IList<string> VisitedStates => _visitedStates.AsReadOnly();

      public static void RecordVisitedState(string stateId)
      {
         // A repeated id is ignored, so visiting A, B, A records A, B. Contains scans the list
         // linearly.
         if (!_visitedStates.Contains(stateId))
         {
            _visitedStates.Add(stateId);
         }
      }

      /// <summary>
      /// Clearing also empties any read-only view handed out earlier, since VisitedStates wraps
      /// this same list.
      /// </summary>
      public static void ClearVisitedStates() => _visitedStates.Clear();
   }
}

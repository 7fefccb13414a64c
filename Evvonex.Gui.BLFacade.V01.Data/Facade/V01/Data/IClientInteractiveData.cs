/*
 * Offers a problem tree and its solutions. A problem and a solution are picked through the
 * selected nodes and then applied to sides. Events signal when the solutions or the set of
 * applicable sides change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ClientInteractiveData, as the presenters read it.</summary>
   public interface IClientInteractiveData : IBaseData
   {
      bool IsAvailable { get; }
      IList<ITreeNode> Problems { get; }
      ITreeNode SelectedProblem { get; set; }
      ITreeNode SelectedSolution { get; set; }
      event EventHandler SolutionsChanged;
      IList<ITreeNode> Solutions { get; }
      IDictionary<SlotId, Sides> ApplicableSidesPerSlotId { get; }
      SelectionBounds GetCurveSelectionBounds(Side side);
      /// <summary>
      /// CanApply takes the same Sides argument as Apply, so the UI can test a side choice before
      /// it applies it.
      /// </summary>
      bool CanApply(Sides sides);
      void Apply(Sides sides);
      event EventHandler ApplicableChanged;
      void RefreshTree();
   }
}

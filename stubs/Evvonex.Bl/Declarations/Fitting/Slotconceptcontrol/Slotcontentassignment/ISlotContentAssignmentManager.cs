// Stand-in for the fitting half of the business layer (data logging and learning, fine-tuning
// proposals, slot concept model and control: slots, effects, features, tuning views and controls):
// declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment
{
   public interface ISlotContentAssignmentManager : IDisposable
   {
      int GetSlotContentAssignmentCount(); ISlotContentAssignment GetSlotContentAssignment(int index); StringCollection GetAssignableSlotContentTemplateIdList(int index);
      bool CanCopy(); bool CanSwap(); bool CanDelete(); bool CanEmptyAssignment(int index); bool MustAskForConfirmationToEmptyAssignment(int index); bool EmptyAssignment(int index);
      System.Collections.Generic.IList<int> GetPossibleCopyTargetList(int index); bool MustAskForConfirmationToCopy(int source, int target); bool Copy(int source, int target);
      System.Collections.Generic.IList<int> GetPossibleSwapTargetList(int index); bool Swap(int source, int target);
      bool MustShowAmplificationTargetChoices(int index, string templateId); StringCollection GetAmplificationTargetChoices(int index, string templateId);
      event EventHandler SlotContentAssignmentListChanged;
   }
}

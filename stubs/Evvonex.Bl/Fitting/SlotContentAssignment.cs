// Stand-in for the business layer's slot content assignment (Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment):
// a manager works on a copy of the slots' contents (set, copy, swap, empty) that applying puts into the fitting; a program
// takes its tuning and features along, emptying a slot moves the programs after it down one slot, and new content starts
// from its own (no gain or MPO, the features' initial states).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment;
using Evvonex.Bl.Instruments;

namespace Evvonex.Bl.Fitting
{
   internal class SlotContentAssignmentControl : ISlotContentAssignmentControl
   {
      readonly FittingModel _model;
      public SlotContentAssignmentControl(FittingModel model) { _model = model; _model.Restored += Model_Restored; }
      void Model_Restored(object sender, EventArgs e) => SlotContentAssignmentManagersBecameObsolete?.Invoke(this, EventArgs.Empty);

      public ISlotContentAssignmentManager CreateSlotContentAssignmentManager() => new SlotContentAssignmentManager(_model);
      public bool ApplySlotContentAssignment(ISlotContentAssignmentManager manager)
      {
         var m = (SlotContentAssignmentManager)manager;
         var programs = _model.SlotIds.Select(slot => _model.ProgramIds[slot]).ToList();
         for (int i = 0; i < _model.SlotIds.Count; i++)
         {
            // a program moved keeps its identity (in its own slot, or else the first it went to), a copy or new content is another
            int p = m.Programs[i];
            _model.ProgramIds[_model.SlotIds[i]] = p == i || p != SlotContentAssignmentManager.New && m.Programs[p] != p && m.Programs.IndexOf(p) == i ? programs[p] : FittingModel.NewProgram();
            _model.Contents[_model.SlotIds[i]] = m.Contents[i];
            _model.Descriptions[_model.SlotIds[i]] = m.Descriptions[i];
         }
         foreach (var side in _model.Sides.Values)
         {
            var before = _model.SlotIds.Select(slot => Tuple.Create(side.Gains[slot], side.InitialGains[slot], side.Mpo[slot], side.InitialMpo[slot], side.Features[slot])).ToList();
            for (int i = 0; i < _model.SlotIds.Count; i++)
            {
               var program = m.Programs[i] != SlotContentAssignmentManager.New ? before[m.Programs[i]]
                  : Tuple.Create(new int[FittingModel.Levels, FittingModel.Frequencies], new int[FittingModel.Levels, FittingModel.Frequencies], new int[1, FittingModel.Frequencies], new int[1, FittingModel.Frequencies], FittingModel.InitialFeatures());
               string slot = _model.SlotIds[i];
               side.Gains[slot] = (int[,])program.Item1.Clone();
               side.InitialGains[slot] = (int[,])program.Item2.Clone();
               side.Mpo[slot] = (int[,])program.Item3.Clone();
               side.InitialMpo[slot] = (int[,])program.Item4.Clone();
               side.Features[slot] = new Dictionary<string, int>(program.Item5);
            }
         }
         if (!_model.IsAssigned(_model.AudibleSlot)) _model.AudibleSlot = _model.SlotIds.FirstOrDefault(_model.IsAssigned);
         _model.RaiseChanged();
         SlotContentAssignmentManagersBecameObsolete?.Invoke(this, EventArgs.Empty);
         return true;
      }
      public void Dispose() => _model.Restored -= Model_Restored;
      public event EventHandler SlotContentAssignmentManagersBecameObsolete;
   }

   internal class SlotContentAssignmentManager : ISlotContentAssignmentManager
   {
      internal readonly List<string> Contents, Descriptions;
      /// <summary>The slot whose program (gains, MPO, features) each slot holds after the edits, or New for new content.</summary>
      internal readonly List<int> Programs;
      internal const int New = -1;
      public SlotContentAssignmentManager(FittingModel model)
      {
         Programs = Enumerable.Range(0, model.SlotIds.Count).ToList();
         Contents = model.SlotIds.Select(s => model.Contents[s]).ToList();
         Descriptions = model.SlotIds.Select(s => model.Descriptions.TryGetValue(s, out string d) ? d : "").ToList();
      }

      int Assigned => Contents.Count(c => c != "");
      IList<int> Others(int index) => Enumerable.Range(0, Contents.Count).Where(i => i != index).ToList();

      public int GetSlotContentAssignmentCount() => Contents.Count;
      public ISlotContentAssignment GetSlotContentAssignment(int index) => new Assignment(this, index);
      public StringCollection GetAssignableSlotContentTemplateIdList(int index) => Catalog.Ids("Content");
      public bool CanCopy() => Assigned > 0;
      public bool CanSwap() => Contents.Count > 1;
      public bool CanDelete() => Assigned > 1;
      public bool CanEmptyAssignment(int index) => Contents[index] != "" && Assigned > 1;
      public bool MustAskForConfirmationToEmptyAssignment(int index) => Contents[index] != "";
      public bool EmptyAssignment(int index)
      {
         if (!CanEmptyAssignment(index)) return false;
         Contents.RemoveAt(index); Contents.Add("");
         Descriptions.RemoveAt(index); Descriptions.Add("");
         Programs.Add(New); Programs.RemoveAt(index);
         return true;
      }
      public IList<int> GetPossibleCopyTargetList(int index) => Contents[index] == "" ? new List<int>() : Others(index);
      public bool MustAskForConfirmationToCopy(int source, int target) => Contents[target] != "";
      public bool Copy(int source, int target) { if (!GetPossibleCopyTargetList(source).Contains(target)) return false; Contents[target] = Contents[source]; Descriptions[target] = Descriptions[source]; Programs[target] = Programs[source]; return true; }
      public IList<int> GetPossibleSwapTargetList(int index) => Others(index).Where(i => Contents[index] != "" && Contents[i] != "").ToList();
      public bool Swap(int source, int target)
      {
         (Contents[source], Contents[target]) = (Contents[target], Contents[source]);
         (Descriptions[source], Descriptions[target]) = (Descriptions[target], Descriptions[source]);
         (Programs[source], Programs[target]) = (Programs[target], Programs[source]);
         return true;
      }
      public bool MustShowAmplificationTargetChoices(int index, string templateId) => false;
      public StringCollection GetAmplificationTargetChoices(int index, string templateId) => new StringCollection();
      public void Dispose() { }
      // the manager's own edits are what applying puts into the fitting: they raise no list change (the facade would drop the manager with them)
      public event EventHandler SlotContentAssignmentListChanged { add { } remove { } }

      class Assignment : ISlotContentAssignment, IAssignedSlotContent
      {
         const int MaxDescription = 32;
         readonly SlotContentAssignmentManager _m;
         readonly int _i;
         public Assignment(SlotContentAssignmentManager m, int i) { _m = m; _i = i; }
         public bool IsEmpty() => _m.Contents[_i] == "";
         public IAssignedSlotContent GetAssignedSlotContent() => IsEmpty() ? null : this;
         public bool CanSetContent(string templateId) => Catalog.Ids("Content").Contains(templateId);
         public bool MustAskForConfirmationToSetContent(string templateId) => !IsEmpty() && _m.Contents[_i] != templateId;
         public bool SetContent(string templateId)
         {
            if (!CanSetContent(templateId)) return false;
            if (_m.Contents[_i] != templateId) _m.Programs[_i] = New;
            _m.Contents[_i] = templateId;
            return true;
         }
         public void SetAmplificationTargetChoice(string choiceId) { }
         public string GetUserDescription() => _m.Descriptions[_i];
         public bool SetUserDescription(string description) { if (description.Length > MaxDescription) return false; _m.Descriptions[_i] = description; return true; }
         public int GetUserDescriptionMaxLength() => MaxDescription;
         public void Dispose() { }
      }
   }
}

// Stand-in for the business layer's fitting module navigator (Evvonex.Bl.Fittingmodulenavigator): group detection
// on the programming channels through Fusion; the groups are the families of the data file, each with the fitting
// module it starts.
using System;
using System.Collections.Specialized;
using Evvonex.Bl.Fittingmodulenavigator;
using Evvonex.Bl.Instruments;
using Evvonex.Common;

namespace Evvonex.Bl.Fitting
{
   internal class FittingModuleNavigatorComponent : IFittingModuleNavigatorComponent
   {
      public IFittingModuleNavigator GetFittingModuleNavigator() => new ModuleDetection();
      public void Dispose() { }
   }

   internal class ModuleDetection : IModuleDetection
   {
      string _selectedGroup;
      bool _newFitting;

      public ModuleDetection() { HiSystem.Changed += HiSystem_Changed; }

      void HiSystem_Changed(object sender, EventArgs e) => ProgrammingChannelConfigurationChanged?.Invoke(this, EventArgs.Empty);

      public StringCollection GetAvailableProgrammingChannels() => HiSystem.Channels();
      public string GetSelectedProgrammingChannel() => HiSystem.SelectedChannel;
      public bool SetSelectedProgrammingChannel(string channel) { HiSystem.SelectedChannel = channel; return true; }
      public bool CanStartDetection() => HiSystem.Channels().Count > 0;

      public bool StartDetection()
      {
         if (!CanStartDetection()) return false;
         DetectionStarted?.Invoke(this, EventArgs.Empty);
         HiSystem.Detect();
         DetectionProgress?.Invoke(this, EventArgs.Empty);
         DetectionCompleted?.Invoke(this, EventArgs.Empty);
         return true;
      }

      public void CancelDetection() => DetectionAborted?.Invoke(this, EventArgs.Empty);
      public int GetDetectionProgress() => 100;
      public void Initialize() => _newFitting = false;

      /// <summary>A group chosen by hand that is not the one detected.</summary>
      public bool HasStartConflict() => _selectedGroup != null && Detected != null && Detected != _selectedGroup;
      public void SetStartNewFitting() => _newFitting = true;

      /// <summary>A new fitting or a group chosen without detection starts the chosen group's module, else the detected group's.</summary>
      public string GetEvaluatedModuleToStart()
      {
         string group = _newFitting || Detected == null ? _selectedGroup : Detected;
         return group == null ? "None" : GetGroupModule(group);
      }

      string Detected => GetDetectedGroupId(Side.Left) ?? GetDetectedGroupId(Side.Right);

      public StringCollection GetGroupIdList() => Catalog.Families;
      public int GetGroupCategory(string groupId) => int.Parse(Catalog.Attr(Catalog.Find("Family", groupId), "category"));
      public string GetGroupType(string groupId) => Catalog.Attr(Catalog.Find("Family", groupId), "type");
      public string GetGroupModule(string groupId) => Catalog.Attr(Catalog.Find("Family", groupId), "module");
      public void SetSelectedGroup(string groupId) => _selectedGroup = groupId;

      public string GetDetectedGroupId(Side side)
      {
         if (HiSystem.Chip(side) == null) return null;
         string family = Catalog.FamilyOf(Catalog.Identify(HiSystem.ChipFamily(side), HiSystem.HiNumber(side)));
         return family == "" ? null : family;
      }

      public void Dispose() => HiSystem.Changed -= HiSystem_Changed;

      public event EventHandler ProgrammingChannelConfigurationChanged;
      public event EventHandler DetectionStarted;
      public event EventHandler DetectionProgress;
      public event EventHandler DetectionCompleted;
      public event EventHandler DetectionAborted;
   }
}

/*
 * Wraps the business layer's module detection for the GUI. Every call goes through the Bl
 * property, which casts the session's navigator to IModuleDetection and returns null when it
 * offers none; in that case lists come back empty, queries return false or their Undefined/None
 * value, and commands do nothing. String channel and module ids from the business layer are parsed
 * into the facade's enums. The business layer's detection events are re-raised with this object as
 * sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Fittingmodulenavigator;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// The fitting module navigator of the business layer, as the session holds it: group detection
   /// on the programming channels and the fitting module it leads to.
   /// </summary>
   internal class FittingModuleNavigator : BaseData, IFittingModuleNavigator
   {
      private IModuleDetection _subscribed;

      internal FittingModuleNavigator(SessionNode session) : base(session)
      {
      }

      /// <summary>The business layer's detection, or null when its navigator offers none.</summary>
      private IModuleDetection Bl
      {
         get
         {
            // The navigator is read fresh on every access, so a replaced navigator is picked up
            // the next time any member runs.
            var bl = SessionData.BlFittingModuleNavigator as IModuleDetection;
            // Subscribes once per navigator instance, tracked by _subscribed; repeated Bl reads on
            // the same instance add no further handlers.
            if (bl != null && bl != _subscribed)
            {
               bl.ProgrammingChannelConfigurationChanged += (s, e) => ProgrammingChannelConfigurationChanged?.Invoke(this, e);
               bl.DetectionStarted += (s, e) => DetectionStarted?.Invoke(this, e);
               // The incoming args are dropped; progress is queried again from the business layer
               // and wrapped in new args.
               bl.DetectionProgress += (s, e) => DetectionProgress?.Invoke(this, new DetectionProgressEventArgs(bl.GetDetectionProgress()));
               bl.DetectionCompleted += (s, e) => DetectionCompleted?.Invoke(this, e);
               bl.DetectionAborted += (s, e) => DetectionAborted?.Invoke(this, e);
               _subscribed = bl;
            }
            return bl;
         }
      }

      /// <summary>
      /// A null or unknown channel name maps to ProgrammingChannel.Undefined instead of throwing.
      /// </summary>
      private static ProgrammingChannel ToChannel(string name) =>
         Enum.TryParse(name ?? "", out ProgrammingChannel channel) ? channel : ProgrammingChannel.Undefined;

      public IList<ProgrammingChannel> AvailableProgrammingChannels => Bl == null ? new List<ProgrammingChannel>() : Bl.GetAvailableProgrammingChannels().Cast<string>().Select(ToChannel).ToList();

      public ProgrammingChannel SelectedProgrammingChannel
      {
         get { return ToChannel(Bl?.GetSelectedProgrammingChannel()); }
         set { Bl?.SetSelectedProgrammingChannel(value.ToString()); }
      }

      /// <summary>
      /// With no detection the token is requested for an empty string.
      /// </summary>
      public Token SelectedProgrammingChannelName => TranslationHelper.GetToken(Bl?.GetSelectedProgrammingChannel() ?? "");

      public bool CanStartDetection() => Bl?.CanStartDetection() ?? false;
      public bool StartDetection() => Bl?.StartDetection() ?? false;
      public void CancelDetection() => Bl?.CancelDetection();
      public void Initialize() => Bl?.Initialize();
      public bool HasStartConflict() => Bl?.HasStartConflict() ?? false;
      public void SetStartNewFitting() => Bl?.SetStartNewFitting();

      /// <summary>
      /// A null or unknown module id maps to FittingModule.None.
      /// </summary>
      private static FittingModule ToModule(string id) => Enum.TryParse(id ?? "", out FittingModule module) ? module : FittingModule.None;

      public FittingModule GetEvaluatedModuleToStart() => ToModule(Bl?.GetEvaluatedModuleToStart());

      /// <summary>
      /// Precondition: Bl must be non-null. Both callers ensure this: AllGroups checks it, and a
      /// non-empty detected id can only come from a non-null Bl.
      /// </summary>
      private HiGroup Group(string id)
      {
         // When the type string does not parse, TryParse leaves type at the default of
         // HiGroupType.
         Enum.TryParse(Bl.GetGroupType(id), out HiGroupType type);
         return new HiGroup(id, Bl.GetGroupCategory(id), type, ToModule(Bl.GetGroupModule(id)));
      }

      public List<HiGroup> AllGroups() => Bl == null ? new List<HiGroup>() : Bl.GetGroupIdList().Cast<string>().Select(Group).ToList();

      public void SetSelectedGroup(HiGroup group) => Bl?.SetSelectedGroup(group.Id);

      /// <summary>The group detected on the side, or null when none was.</summary>
      public DetectedGroup GetDisposableDetectedGroup(Side side)
      {
         string id = Bl?.GetDetectedGroupId(side);
         // A null or empty id, which includes the case of no detection, yields null; otherwise a
         // new DetectedGroup is built around the group.
         return string.IsNullOrEmpty(id) ? null : new DetectedGroup(Group(id));
      }

      public event EventHandler ProgrammingChannelConfigurationChanged;
      public event EventHandler DetectionStarted;
      public event EventHandler<DetectionProgressEventArgs> DetectionProgress;
      public event EventHandler DetectionCompleted;
      public event EventHandler DetectionAborted;

      protected override void DoDisposeManagedResources()
      {
         // Forgetting the instance means the next Bl read would subscribe again.
         _subscribed = null;
         base.DoDisposeManagedResources();
      }
   }
}

using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting: the fitting data, slots, logging, controls and transfer.</summary>
   public class FittingNode : DataNode<IFittingData>
   {
      private SlotsNode _slots;
      private LoggingNode _logging;
      private ControlsNode _controls;
      private DataNode<ITransferData> _transfer;
      private DataNode<IClientInteractiveDataInternal> _clientInteractive;

      internal FittingNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateFittingData(session)) { }

      public SlotsNode Slots => Child(ref _slots, () => new SlotsNode(Session));
      public LoggingNode Logging => Child(ref _logging, () => new LoggingNode(Session));
      public ControlsNode Controls => Child(ref _controls, () => new ControlsNode(Session, "Controls"));
      public DataNode<ITransferData> Transfer => Child(ref _transfer, () => new DataNode<ITransferData>(Session, () => SessionNode.Factory.CreateTransferData(Session)));
      public DataNode<IClientInteractiveDataInternal> ClientInteractive => Child(ref _clientInteractive, () => new DataNode<IClientInteractiveDataInternal>(Session, () => SessionNode.Factory.CreateClientInteractiveData(Session)));
   }

   /// <summary>Session.Fitting.Slots: the slots data, the audible slot and each slot by id.</summary>
   public class SlotsNode : DataNode<ISlotsData>
   {
      private readonly Dictionary<SlotId, SlotNode> _slots = new Dictionary<SlotId, SlotNode>();
      private DataNode<IAudibleSlotData> _audible;

      internal SlotsNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateSlotsData(session)) { }

      public DataNode<IAudibleSlotData> Audible => Child(ref _audible, () => new DataNode<IAudibleSlotData>(Session, () => SessionNode.Factory.CreateAudibleSlotData(Session)));

      public SlotNode Active => this[SlotId.ACTIVE];

      public SlotNode this[SlotId slotId]
      {
         get
         {
            if (!_slots.TryGetValue(slotId, out var node))
            {
               _slots[slotId] = node = new SlotNode(Session, slotId);
            }
            return node;
         }
      }
   }

   /// <summary>Session.Fitting.Slots[id]: the slot's data, feedback, features and tuning per side.</summary>
   public class SlotNode : DataNode<ISlotData>
   {
      private readonly SlotId _slotId;
      private DataNode<IFeedbackData> _feedback;
      private DataNode<Data.IDynamicData> _externalRemMode;

      internal SlotNode(SessionNode session, SlotId slotId) : base(session, () => SessionNode.Factory.CreateSlotData(session, slotId))
      {
         _slotId = slotId;
      }

      public DataNode<IFeedbackData> Feedback => Child(ref _feedback, () => new DataNode<IFeedbackData>(Session, () => SessionNode.Factory.CreateFeedbackData(Session, _slotId)));
      public DataNode<Data.IDynamicData> ExternalRemMode => Child(ref _externalRemMode, () => new DataNode<Data.IDynamicData>(Session, () => SessionNode.Factory.CreateExternalRemModeDynamicData(Session, _slotId)));
      public DataNode<Data.IDynamicData> Features(string controlName) => new DataNode<Data.IDynamicData>(Session, () => SessionNode.Factory.CreateDynamicData(Session, _slotId, controlName));
      public TuningNode Tuning1 => Tuning(TuningType.Post_1000);
      public TuningNode Tuning2 => Tuning(TuningType.Post_500);
      public TuningNode Tuning3 => Tuning(TuningType.Post_2000);
      public TuningNode Tuning(TuningType tuningType) => new TuningNode(Session, _slotId, tuningType);
      public TuningNode this[TuningType tuningType] => Tuning(tuningType);
      public DataNode<ISlotSideData> this[Side side] => new DataNode<ISlotSideData>(Session, () => SessionNode.Factory.CreateSlotSideData(Session, _slotId, side));
   }

   /// <summary>Session.Fitting.Slots[id].Tuning: the tuning data, and per sides its controls and grids.</summary>
   public class TuningNode : DataNode<ITuningData>, ISideProvider<ITuningSide>
   {
      private readonly SlotId _slotId;
      private readonly TuningType _tuningType;

      internal TuningNode(SessionNode session, SlotId slotId, TuningType tuningType) : base(session, () => SessionNode.Factory.CreateTuningData(session, slotId, tuningType))
      {
         _slotId = slotId;
         _tuningType = tuningType;
      }

      public TuningSideNode this[Sides sides] => new TuningSideNode(Session, _slotId, sides, _tuningType);

      public TuningSideNode Both => this[Sides.Both];

      ITuningSide ISideProvider<ITuningSide>.this[Side side] => this[(Sides)side];
   }

   /// <summary>One side (or both) of a tuning screen.</summary>
   public class TuningSideNode : Node, ITuningSide
   {
      private readonly SlotId _slotId;
      private readonly Sides _sides;
      private readonly TuningType _tuningType;

      internal TuningSideNode(SessionNode session, SlotId slotId, Sides sides, TuningType tuningType) : base(session)
      {
         _slotId = slotId;
         _sides = sides;
         _tuningType = tuningType;
      }

      public DataNode<ITuningControlData> TuningControl => new DataNode<ITuningControlData>(Session, () => SessionNode.Factory.CreateTuningControlComboData(Session, _slotId, _sides, _tuningType));
      public DataNode<ITuningControlData> Control(string controlName) => new DataNode<ITuningControlData>(Session, () => SessionNode.Factory.CreateTuningControlData(Session, _slotId, _sides, _tuningType, controlName));
      public DataNode<ITuningGridData> Grid(string name) => new DataNode<ITuningGridData>(Session, () => SessionNode.Factory.CreateTuningGridData(Session, _slotId, _sides.ToSide(), _tuningType, name));
   }

   /// <summary>Session.Fitting.Logging: logging, learning, proposals, and each wearing period.</summary>
   public class LoggingNode : DataNode<ILoggingData>
   {
      private DataNode<ILearningData> _learning;
      private DataNode<IProposalsData> _proposals;

      internal LoggingNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateLoggingData(session)) { }

      public DataNode<ILearningData> Learning => Child(ref _learning, () => new DataNode<ILearningData>(Session, () => SessionNode.Factory.CreateLearningData(Session)));
      public DataNode<IProposalsData> Proposals => Child(ref _proposals, () => new DataNode<IProposalsData>(Session, () => SessionNode.Factory.CreateProposalsData(Session)));
      public LoggingPeriodNode this[WearingPeriod period] => new LoggingPeriodNode(Session, period);
   }

   /// <summary>Session.Fitting.Logging[period]: the period's data, configured with its sides.</summary>
   public class LoggingPeriodNode : Node, ILoggingPeriod
   {
      private readonly WearingPeriod _period;

      internal LoggingPeriodNode(SessionNode session, WearingPeriod period) : base(session)
      {
         _period = period;
      }

      public ILoggingPeriodData Data
      {
         get
         {
            var data = SessionNode.Factory.CreateLoggingPeriodData(Session, _period);
            data.Configure(this);
            return data;
         }
      }

      public ILoggingPeriodSides this[Sides sides] => new LoggingPeriodSidesNode(Session, _period, sides);
   }

   /// <summary>Session.Fitting.Logging[period][sides].</summary>
   public class LoggingPeriodSidesNode : Node, ILoggingPeriodSides
   {
      private readonly WearingPeriod _period;
      private readonly Sides _sides;

      internal LoggingPeriodSidesNode(SessionNode session, WearingPeriod period, Sides sides) : base(session)
      {
         _period = period;
         _sides = sides;
      }

      public ILoggingPeriodSidesData Data => SessionNode.Factory.CreateLoggingPeriodSidesData(Session, _period, _sides);

      public bool HasData => !Data.IsDisposed;
   }

   /// <summary>Session.Fitting.Controls: the instrument controls and their pairing.</summary>
   public class ControlsNode : DataNode<IControlsData>
   {
      private DataNode<IPairingData> _pairing;

      internal ControlsNode(SessionNode session, string controlName) : base(session, () => SessionNode.Factory.CreateControlsData(session, controlName)) { }

      public DataNode<IPairingData> Pairing => Child(ref _pairing, () => new DataNode<IPairingData>(Session, () => SessionNode.Factory.CreatePairingData(Session)));
   }

   /// <summary>Session.Preferences: the preferences as read, and their editor.</summary>
   public class PreferencesNode : DataNode<IPreferencesEditorDataInternal>
   {
      private DataNode<IPreferencesEditorDataInternal> _editor;

      internal PreferencesNode(SessionNode session) : base(session, () => SessionNode.Factory.CreatePreferencesData(session, false)) { }

      public DataNode<IPreferencesEditorDataInternal> Editor => Child(ref _editor, () => new DataNode<IPreferencesEditorDataInternal>(Session, () => SessionNode.Factory.CreatePreferencesData(Session, true)));
   }
}

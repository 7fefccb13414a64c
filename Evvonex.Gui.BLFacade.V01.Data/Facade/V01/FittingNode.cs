using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting: the fitting data, slots, logging, controls, features and transfer.</summary>
   public class FittingNode : DataNode<IFittingData>
   {
      private SlotsNode _slots;
      private LoggingNode _logging;
      private ControlsNode _controls;
      private ControlsNode _controlsEasy;
      private ControlsNode _controlsEasyReadOnly;
      private DynamicNode _features;
      private DataNode<ITransferData> _transfer;
      private ClientInteractiveNode _clientInteractive;
      private readonly System.Collections.Generic.Dictionary<string, IndicatorsNode> _indicators = new System.Collections.Generic.Dictionary<string, IndicatorsNode>();

      internal FittingNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateFittingData(session)) { }

      public SlotsNode Slots => Child(ref _slots, () => new SlotsNode(Session));
      public LoggingNode Logging => Child(ref _logging, () => new LoggingNode(Session));
      public ControlsNode Controls => Child(ref _controls, () => new ControlsNode(Session, "Controls"));
      public ControlsNode ControlsEasy => Child(ref _controlsEasy, () => new ControlsNode(Session, "ControlsEasy"));
      public ControlsNode ControlsEasyReadOnly => Child(ref _controlsEasyReadOnly, () => new ControlsNode(Session, "ControlsEasyReadOnly"));
      public DynamicNode Features => Child(ref _features, () => new DynamicNode(Session, () => SessionNode.Factory.CreateDynamicData(Session, "InstrumentFeaturesControl")));
      public DataNode<ITransferData> Transfer => Child(ref _transfer, () => new DataNode<ITransferData>(Session, () => SessionNode.Factory.CreateTransferData(Session)));
      public ClientInteractiveNode ClientInteractive => Child(ref _clientInteractive, () => new ClientInteractiveNode(Session));

      /// <summary>A node of the fitting by its name in the business layer's model: the indicators ("AudibleIndicators", "VisualIndicators").</summary>
      public Node this[string name]
      {
         get
         {
            if (!_indicators.TryGetValue(name, out var node))
            {
               IndicatorsNode made = null;
               _indicators[name] = node = Child(ref made, () => new IndicatorsNode(Session, name));
            }
            return node;
         }
      }

      /// <summary>A scope in which the fitting's changes are batched (the session's updater).</summary>
      public IDisposable GetUpdateLock() => Session.GetUpdater();

      /// <summary>An observer of the update lock that calls <paramref name="unlocked"/> when the outermost update ends; the owner is not used here.</summary>
      public UpdateLockObserver GetUpdateLockModalObserver(object owner, Action unlocked) => new UpdateLockObserver(Session, unlocked);
   }
}

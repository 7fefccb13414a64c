using System;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Session.Selection[side].Instrument.Data: the instrument chosen on a side of the selection. It is not the
   /// session's until the selection is committed, so it is neither connected nor writable, and it has no serial number,
   /// family or effects of its own yet.</summary>
   internal class SelectionInstrumentData : BaseData, IInstrumentDataInternal
   {
      private readonly ISelectionData _selection;
      private readonly Side _side;

      internal SelectionInstrumentData(SessionNode session, ISelectionData selection, Side side) : base(session)
      {
         _selection = selection;
         _side = side;
      }

      public bool IsAvailable => _selection.GetHIIndex(_side) > 0;
      public bool IsConnected => false;
      public bool IsWritable => false;
      public string SerialNumber => "";

      public Token MarketingName =>
         IsAvailable ? _selection.HearingInstruments[_selection.GetHIIndex(_side)] : throw new InvalidOperationException(String.Format("No HI on the {0} side!", _side));

      public Token MarketingFamily => throw new InvalidOperationException(String.Format("The HI chosen on the {0} side has no family before it is the session's!", _side));
      public IInstrumentEffectsData Effects => throw new InvalidOperationException(String.Format("The HI chosen on the {0} side has no effects before it is the session's!", _side));
   }
}

/*
 * Describes a flow state as items with id, type, name and optional value, plus information,
 * decision and action bands, progress in percent and change events. It implements IDisposable.
 */
using System;
using System.Collections.Generic;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The information of a flow state: its items, decisions and actions, and progress.</summary>
   public interface IFlowInformation : IDisposable
   {
      bool IsReadOnly { get; }
      bool HasProgress { get; }
      /// <summary>
      /// ProgressPercent only matters when HasProgress is true.
      /// </summary>
      int ProgressPercent { get; }
      List<Token> InformationIdList { get; }
      InformationType GetInformationType(string id);
      Token GetInformationName(string id);
      /// <summary>
      /// The value is a nullable Token, so an item may have a name but no value.
      /// </summary>
      Token? GetInformationValue(string id);
      List<ISingleGroupBand> InformationList { get; }
      List<ISingleGroupBand> DecisionList { get; }
      List<ISingleGroupBand> ActionList { get; }
      event EventHandler ProgressChanged;
      event EventHandler DecisionChanged;
      event EventHandler InformationListChanged;
      /// <summary>
      /// Changed is declared beside the three specific events, so a presenter can subscribe to it
      /// alone.
      /// </summary>
      event EventHandler Changed;
   }
}

/*
 * Exposes acoustics settings to presenters as token dictionaries of recommended and current
 * values, per-id state lists with current and recommended indexes, and ratings of option and state
 * pairs. A consequence read from GetConsequence can be answered through ApplyResolution.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of AcousticsData, as the presenters read it.</summary>
   public interface IAcousticsData : IBaseData
   {
      bool IsEditable { get; }
      IDictionary<Token, Token> Recommendation { get; }
      IDictionary<Token, Token> Current { get; }
      StringCollection IdList { get; }
      IList<Token> NameList { get; }
      /// <summary>
      /// The three GetRating overloads address a rating by id strings, by tokens or by integer
      /// indexes.
      /// </summary>
      AcousticsRating GetRating(string optionId, string stateId);
      AcousticsRating GetRating(Token option, Token state);
      AcousticsRating GetRating(int optionIndex, int stateIndex);
      IList<Token> GetStates(string id);
      /// <summary>
      /// The result is a nullable Token, so an id can yield no state info and callers must check
      /// HasValue.
      /// </summary>
      Token? GetStateInfo(string id);
      int GetStateIndex(string id);
      bool SetStateIndex(string id, int index);
      int GetRecommendedStateIndex(string id);
      AcousticsConsequence GetConsequence();
      bool ApplyResolution(AcousticsResolution resolution);
   }
}

// Stand-in for the business layer's reset of a slot side (Evvonex.Bl.Fitting): an effect whose state
// "SessionStart" puts the slot side's gains back to what the instrument held at connect, and its MPO to the session's start.
using System.Linq;
using Evvonex.Common;

namespace Evvonex.Bl.Fitting
{
   internal class ResetEffect : Effect
   {
      public const string SessionStart = "SessionStart";
      readonly FittingModel _model;
      readonly Side _side;
      readonly string _slot;

      public ResetEffect(FittingModel model, Side side, string slot) { _model = model; _side = side; _slot = slot; }

      int[,] Gains => _model.Sides[_side].Gains[_slot];
      int[,] Initial => _model.Sides[_side].InitialGains[_slot];
      int[,] Mpo => _model.Sides[_side].Mpo[_slot];
      int[,] InitialMpo => _model.Sides[_side].InitialMpo[_slot];

      /// <summary>A reset to the session's start is possible while the gains or the MPO differ from it.</summary>
      public override bool CanSetActiveState(string state) => state == SessionStart && !(Gains.Cast<int>().SequenceEqual(Initial.Cast<int>()) && Mpo.Cast<int>().SequenceEqual(InitialMpo.Cast<int>()));

      public override bool SetActiveState(string state)
      {
         if (!CanSetActiveState(state)) return false;
         _model.Sides[_side].Gains[_slot] = (int[,])Initial.Clone();
         _model.Sides[_side].Mpo[_slot] = (int[,])InitialMpo.Clone();
         _model.RaiseChanged();
         return true;
      }
   }
}

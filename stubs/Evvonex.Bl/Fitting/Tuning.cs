// Stand-in for the business layer's tuning controls and views (Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol):
// steps the gain or MPO of the selected cells ([level, frequency]) of the target's sides present and slots, and shows
// the gain, compression ratio, MPO, modifiability and relative level that the fitting holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
using Evvonex.Common;

namespace Evvonex.Bl.Fitting
{
   internal class Matrix : IBooleanMatrix, IIntegerMatrix, IDoubleMatrix, IModifiabilityMatrix, IMatrixFrame
   {
      readonly Func<int, int, double> _value;
      readonly bool[,] _selection;
      readonly int _levels, _frequencies;

      public Matrix(int levels, int frequencies, Func<int, int, double> value) { _levels = levels; _frequencies = frequencies; _value = value; }
      public Matrix(int levels, int frequencies, bool selected) : this(levels, frequencies, (Func<int, int, double>)null)
      {
         _selection = new bool[levels, frequencies];
         SetAllValue(selected);
      }

      public IMatrixFrame GetFrame() => this;
      public int GetFrequencyRangeCount() => _frequencies;
      public int GetLevelRangeCount() => _levels;
      public bool GetValue(int level, int frequency) => _selection[level, frequency];
      public void SetValue(int level, int frequency, bool value) => _selection[level, frequency] = value;
      public void SetAllValue(bool value) { for (int l = 0; l < _levels; l++) for (int f = 0; f < _frequencies; f++) _selection[l, f] = value; }
      int IIntegerMatrix.GetValue(int level, int frequency) => (int)_value(level, frequency);
      double IDoubleMatrix.GetValue(int level, int frequency) => _value(level, frequency);
      EModifiabilityState IModifiabilityMatrix.GetValue(int level, int frequency) => (EModifiabilityState)(int)_value(level, frequency);
      public void Dispose() { }
   }

   internal class TuningControlManager : ITuningControlManager
   {
      readonly FittingModel _model;
      readonly Target _target;
      public TuningControlManager(FittingModel model, Target target) { _model = model; _target = target; }
      public ITuningControl GetResponseControl(string name) => new TuningControl(_model, _target, name, false);
      public ITuningControl GetMaximumPowerOutputControl(string name) => new TuningControl(_model, _target, name, true);
      public void Dispose() { }
   }

   /// <summary>Steps the selected cells by one dB; soft sounds are the lowest level, loud sounds the highest, own voice the low
   /// bands of the loud levels, sound (fuller / brighter) the high bands.</summary>
   internal class TuningControl : ITuningControl, ISelectionControl
   {
      readonly FittingModel _model;
      readonly Target _target;
      readonly bool _mpo;
      Matrix _selection;

      public TuningControl(FittingModel model, Target target, string name, bool mpo)
      {
         _model = model; _target = target; _mpo = mpo;
         _selection = new Matrix(mpo ? 1 : FittingModel.Levels, FittingModel.Frequencies, true);
         if (!mpo && name.EndsWith("SoftSounds")) Only((l, f) => l == 0);
         if (!mpo && name.EndsWith("LoudSounds")) Only((l, f) => l == FittingModel.Levels - 1);
         if (!mpo && name.EndsWith("OwnVoice")) Only((l, f) => l >= FittingModel.Levels / 2 && f < FittingModel.Frequencies / 2);
         if (!mpo && name.EndsWith("Sound")) Only((l, f) => f >= FittingModel.Frequencies / 2);
      }

      void Only(Func<int, int, bool> cell) { for (int l = 0; l < FittingModel.Levels; l++) for (int f = 0; f < FittingModel.Frequencies; f++) _selection.SetValue(l, f, cell(l, f)); }

      IEnumerable<int[,]> Matrices => from side in _target.Sides where _model.Sides.ContainsKey(side) from slot in _target.Slots select _mpo ? _model.Sides[side].Mpo[slot] : _model.Sides[side].Gains[slot];
      IEnumerable<Tuple<int, int>> Cells => from l in Enumerable.Range(0, _mpo ? 1 : FittingModel.Levels) from f in Enumerable.Range(0, FittingModel.Frequencies) where _selection.GetValue(l, f) select Tuple.Create(l, f);
      int Max => _mpo ? FittingModel.MaxMpo : FittingModel.MaxGain;

      bool CanStep(int step) => Cells.Any() && Matrices.All(m => Cells.All(c => m[c.Item1, c.Item2] + step >= 0 && m[c.Item1, c.Item2] + step <= Max));
      bool Step(int step)
      {
         if (!CanStep(step)) return false;
         foreach (var m in Matrices) foreach (var c in Cells) m[c.Item1, c.Item2] += step;
         _model.RaiseChanged();
         return true;
      }

      public bool IsObjectValid() => true;
      public bool CanIncrease() => CanStep(1);
      public bool CanDecrease() => CanStep(-1);
      public bool Increase() => Step(1);
      public bool Decrease() => Step(-1);
      public ISelectionControl GetSelectionControl() => this;
      /// <summary>A copy of the selection, to read it or to fill in and set.</summary>
      public IBooleanMatrix CreateSelection()
      {
         var copy = new Matrix(_selection.GetLevelRangeCount(), FittingModel.Frequencies, false);
         foreach (var c in Cells) copy.SetValue(c.Item1, c.Item2, true);
         return copy;
      }
      public bool IsSelectionValid(IBooleanMatrix selection) => selection is Matrix m && m.GetLevelRangeCount() == (_mpo ? 1 : FittingModel.Levels) && m.GetFrequencyRangeCount() == FittingModel.Frequencies;
      public bool SetSelection(IBooleanMatrix selection)
      {
         if (!IsSelectionValid(selection)) return false;
         _selection = (Matrix)selection;
         SelectionChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }
      public void Dispose() { }
      public event EventHandler SelectionChanged;
   }

   /// <summary>The response (gain, compression ratio) or MPO of one side and slot.</summary>
   internal class GainView : IResponseView, IMaximumPowerOutputView
   {
      const int LevelStep = 20;
      readonly FittingModel _model;
      readonly Side _side;
      readonly string _slot;
      readonly bool _mpo;

      public GainView(FittingModel model, Side side, string slot, bool mpo) { _model = model; _side = side; _slot = slot; _mpo = mpo; }
      int[,] Values => _mpo ? _model.Sides[_side].Mpo[_slot] : _model.Sides[_side].Gains[_slot];

      public bool IsObjectValid() => _model.Sides.ContainsKey(_side);
      public IIntegerMatrix GetGainSettingMatrix() => new Matrix(FittingModel.Levels, FittingModel.Frequencies, (l, f) => Values[l, f]);
      /// <summary>Output grows by the level step less the gain lost from one level to the next.</summary>
      public IDoubleMatrix GetCompressionRatioMatrix() => new Matrix(FittingModel.Levels, FittingModel.Frequencies, (l, f) =>
         l + 1 < FittingModel.Levels && LevelStep + Values[l + 1, f] - Values[l, f] > 0 ? (double)LevelStep / (LevelStep + Values[l + 1, f] - Values[l, f]) : 1.0);
      public IModifiabilityMatrix GetModifiabilityMatrix() => new Matrix(Values.GetLength(0), FittingModel.Frequencies, (l, f) => (int)EModifiabilityState.E_MODIIABILITY_VISIBLE);
      public IIntegerMatrix GetMaximumPowerOutputMatrix() => new Matrix(1, FittingModel.Frequencies, (l, f) => Values[0, f]);
      public void Dispose() { }
      public event EventHandler GainSettingsChanged { add { _model.Changed += value; } remove { _model.Changed -= value; } }
      public event EventHandler MaximumPowerOutputChanged { add { _model.Changed += value; } remove { _model.Changed -= value; } }
   }

   /// <summary>How far a level's gain stands from where the session began (soft, loud sounds or all levels).</summary>
   internal class LevelView : ILevelView
   {
      readonly FittingModel _model;
      readonly Side _side;
      readonly string _slot, _name;
      public LevelView(FittingModel model, Side side, string slot, string name) { _model = model; _side = side; _slot = slot; _name = name; }

      public bool IsObjectValid() => _model.Sides.ContainsKey(_side);
      public int GetRelativeLevel()
      {
         int[,] now = _model.Sides[_side].Gains[_slot], start = _model.Sides[_side].InitialGains[_slot];
         var levels = _name == "SoftSounds" ? new[] { 0 } : _name == "LoudSounds" ? new[] { FittingModel.Levels - 1 } : Enumerable.Range(0, FittingModel.Levels).ToArray();
         var diffs = from l in levels from f in Enumerable.Range(0, FittingModel.Frequencies) select now[l, f] - start[l, f];
         return (int)Math.Round(diffs.Average());
      }
      public int GetMarkedRelativeLevel() => 0;
      public void Dispose() { }
      public event EventHandler LevelChanged { add { _model.Changed += value; } remove { _model.Changed -= value; } }
   }
}

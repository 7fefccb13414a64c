// Stand-in for the business layer's acoustic options editor (Evvonex.Bl.Acousticoptionseditor): the acoustic
// options of a side (vent, receiver ...) and their states from the data file, the recommended state and the
// state chosen, kept for the session.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Instruments
{
   internal class AcousticOptionsEditorComponent : IAcousticOptionsEditorComponent
   {
      public IAcousticOptionsEditor GetAcousticOptionsEditor(IPublicSession session, Side side) => new AcousticOptionsEditor(InstrumentSession.Of(session), side);
      public void Dispose() { }
   }

   internal class AcousticOptionsEditor : IAcousticOptionsEditor
   {
      readonly InstrumentSession _session;
      readonly Side _side;
      bool _disposed;

      public AcousticOptionsEditor(InstrumentSession session, Side side) { _session = session; _side = side; }

      public bool IsObjectValid() => !_disposed;
      public bool IsEditable() => true;
      public IAcousticOptionComposition GetCurrent() => new Composition(_session.Acoustics(_side), false);
      public IAcousticOptionComposition GetRecommendation() => new Composition(_session.Acoustics(_side), true);
      public AcousticsConsequence GetConsequence() => AcousticsConsequence.None;
      public bool ApplyResolution(AcousticsResolution resolution) => true;
      public void Dispose() => _disposed = true;

      class Composition : IAcousticOptionComposition
      {
         readonly List<Option> _options;
         public Composition(Dictionary<string, int> states, bool recommended) { _options = Catalog.Named("AcousticOption").Select(e => new Option(e, states, recommended)).ToList(); }
         public int GetOptionCount() => _options.Count;
         public IAcousticOption GetOption(int index) => _options[index];
         public string GetOptionType(int index) => _options[index].GetType();
         public string GetOptionState(int index) => _options[index].GetState(_options[index].GetActiveStateIndex());
         public void Dispose() { }
      }

      class Option : IAcousticOption
      {
         readonly string _type;
         readonly string[] _states;
         readonly int _recommended;
         readonly Dictionary<string, int> _chosen;
         readonly bool _isRecommendation;

         public Option(XElement e, Dictionary<string, int> chosen, bool isRecommendation)
         {
            _type = Catalog.Attr(e, "type");
            _states = Catalog.Attr(e, "states").Split(',');
            _recommended = int.Parse(Catalog.Attr(e, "recommended"));
            _chosen = chosen;
            _isRecommendation = isRecommendation;
         }

         public new string GetType() => _type;
         public int GetStateCount() => _states.Length;
         public string GetState(int index) => _states[index];
         public int GetActiveStateIndex() => _isRecommendation ? _recommended : _chosen[_type];
         public bool SetActiveState(int index)
         {
            if (_isRecommendation || index < 0 || index >= _states.Length) return false;
            _chosen[_type] = index;
            return true;
         }
         public int GetRecommendedStateIndex() => _recommended;
         public string GetStateInfo() => _states[GetActiveStateIndex()];
         public int GetStateRating(int index) => System.Math.Abs(index - _recommended);
         public void Dispose() { }
      }
   }
}

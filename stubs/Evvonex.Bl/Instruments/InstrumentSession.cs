// Stand-in for the business layer's per-session instrument state (Evvonex.Bl): which instrument a session fits on
// each side (detected through Fusion, or chosen in the selection), the transfer choices and acoustic options
// made, and the fitting that is kept for it.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;

namespace Evvonex.Bl.Instruments
{
   internal class InstrumentSession
   {
      static readonly ConditionalWeakTable<object, InstrumentSession> _sessions = new ConditionalWeakTable<object, InstrumentSession>();
      static readonly object _noSession = new object();

      /// <summary>The instrument state of a business-layer session; the session asked for last is the current one.</summary>
      public static InstrumentSession Of(IPublicSession session) => Current = _sessions.GetValue(session ?? _noSession, s => TakeHandedOver(s as PublicSession) ?? new InstrumentSession { _owner = s as PublicSession });

      /// <summary>A session that continues a frozen one fits its instruments.</summary>
      internal static void Continue(PublicSession frozen, PublicSession next) { var session = Of(frozen); _sessions.Add(next, session); session._owner = next; }

      static InstrumentSession _handedOver;
      static string _handedOverClient;
      static string _handedOverPath;

      /// <summary>The instruments a selection applied are handed, once, to the next session of the same client (or of none,
      /// when no client is selected): the program replaces the session after a selection.</summary>
      internal void HandOver()
      {
         _handedOver = this;
         _handedOverPath = Office.OfficeDatabase.FilePath;
         _handedOverClient = _owner?.Database?.SelectedClientId;
      }

      static InstrumentSession TakeHandedOver(PublicSession owner)
      {
         InstrumentSession handed = _handedOver;
         if (handed == null || owner == null || Office.OfficeDatabase.FilePath != _handedOverPath || owner.Database?.SelectedClientId != _handedOverClient) return null;
         _handedOver = null;
         handed._owner = owner;
         return handed;
      }

      public static InstrumentSession Current { get; private set; } = new InstrumentSession();

      /// <summary>The session's end: no instruments are the current session's any more, and the instruments it detected are let go.</summary>
      public void End()
      {
         if (Current == this) Current = new InstrumentSession();
         if (Detected) HiSystem.Disconnect();
      }

      /// <summary>The instrument id per side the session fits.</summary>
      public readonly Dictionary<Side, string> HiIds = new Dictionary<Side, string>();
      public readonly Dictionary<Side, string> TransferChoices = new Dictionary<Side, string>();
      public readonly Dictionary<Side, Dictionary<string, int>> AcousticOptions = new Dictionary<Side, Dictionary<string, int>>();
      public bool Detected;
      Fitting.FittingModel _fitting;
      bool _started;
      PublicSession _owner;
      internal PublicSession Owner => _owner;
      /// <summary>The fitting in which the instruments logged last (none before logging was first switched on), kept through a new detection.</summary>
      internal Fitting.FittingModel Logged;

      public Sides Sides { get { Sides s = Sides.None; foreach (var side in HiIds.Keys) s |= side; return s; } }
      public string HiId(Side side) => HiIds.TryGetValue(side, out string id) ? id : null;

      /// <summary>The slots, features, tuning and logging of the instruments of this session.</summary>
      internal Fitting.FittingModel Fitting => _fitting ?? (_fitting = new Fitting.FittingModel(this));

      /// <summary>The fitting as it stands, for undo and redo; none before a fitting is made.</summary>
      internal Fitting.FittingModel.Snapshot TakeSnapshot() => _fitting == null ? null : new Fitting.FittingModel.Snapshot(_fitting);

      /// <summary>A new fitting for the instruments chosen; a side whose instrument stays keeps its fitting from before, a side with a
      /// transfer choice takes that over from the fitting before.</summary>
      internal void NewFitting(Fitting.FittingModel before, Sides kept)
      {
         _fitting = new Fitting.FittingModel(this) { SideCoupling = before?.SideCoupling ?? true };
         _started = false;
         foreach (Side side in kept) _fitting.Sides[side] = before.Sides[side];
         foreach (var pair in TransferChoices) _fitting.TakeOver(before, pair.Key, pair.Value);
         TransferChoices.Clear();
      }

      /// <summary>The instruments detected through Fusion take the place of any before; an open side joins the session, which tells
      /// its listeners, and a side whose detected instrument is the same keeps its fitting (a side begun anew is told of after the
      /// sides). With no open instrument found the session stays as it was.</summary>
      public void TakeDetected()
      {
         if (!HiSystem.Found.Any(HiSystem.IsOpen)) return;
         HiIds.Clear();
         if (!Detected) _fitting = null;
         _started = false;
         Detected = true;
         foreach (Side side in HiSystem.Found)
         {
            if (HiSystem.IsOpen(side)) HiIds[side] = Catalog.Identify(HiSystem.ChipFamily(side), HiSystem.HiNumber(side));
         }
         bool fresh = _fitting?.TakeDetected() == true;
         _owner?.InstrumentsChanged();
         if (fresh) _fitting.RaiseChanged();
      }

      /// <summary>Writes the fitting into the detected instruments through Fusion ("save to instruments").</summary>
      public bool SaveToInstruments() => Detected && HiSystem.TryWrite(Fitting.Save);

      /// <summary>Writes back what the detected instruments held when they were connected.</summary>
      public bool RestoreInstruments() => Detected && HiSystem.TryWrite(() => { foreach (Side side in Sides) HiSystem.Restore(side); });

      /// <summary>Starts the fitting of the session's instruments: the first start takes the fitting made at detection or
      /// selection, a later one (re-initialising) begins again from what the instruments hold.</summary>
      public bool StartFitting()
      {
         if (HiIds.Count == 0) return false;
         if (_started) _fitting?.Reinitialize();
         _started = true;
         return Fitting != null;
      }

      /// <summary>The acoustic option states of a side: what was chosen, else what the data file recommends.</summary>
      public Dictionary<string, int> Acoustics(Side side)
      {
         if (!AcousticOptions.TryGetValue(side, out var options))
         {
            AcousticOptions[side] = options = new Dictionary<string, int>();
            foreach (var option in Catalog.Named("AcousticOption")) options[Catalog.Attr(option, "type")] = int.Parse(Catalog.Attr(option, "recommended"));
         }
         return options;
      }
   }
}

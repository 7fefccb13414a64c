/*
 * Holds per-slot tuning state shared by the tuning grids: the tuning type, the side whose grid was
 * last selected, and a registry of grids keyed by side and then by grid name. Grids register
 * themselves here, and once both the MPO grid and the response grid of a side are registered, each
 * is given the other as its competitor grid.
 */
using System;
using Evvonex.Gui.Common;
using Evvonex.Common;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
using System.Collections.Generic;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <see cref="BF.Gui.BLFacade.TuningData"/>
    internal class TuningData: BaseData, ITuningData, IBaseData, IDisposable
    {
        #region Interface

        internal TuningData( SessionNode session, SlotId slotId, TuningType tuningType )
            : base( session )
        {
            _slotId = slotId;
            _tuningType = tuningType;
        }
        
        #region ITuningData implementation

        public TuningType TuningType
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
              return _tuningType;
            }
        }

        public Side LastSelectedGridSide
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _lastSelectedGridSide;
            }

            internal set
            {
                _lastSelectedGridSide = value;
            }
        }

        #endregion

        internal void RegisterGridData( TuningGridData tuningGridData, Side side, string name )
        {
            // The inner dictionary for a side is created on the first registration for that side.
            if( !_tuningGridDatas.ContainsKey( side) )
            {
                _tuningGridDatas[side] = new Dictionary<string, TuningGridData>();
            }

            _tuningGridDatas[side][name] = tuningGridData;
            string competitorGridName;
            // Only the names MpoGrid and ResponseGrid are accepted, and each one's competitor is
            // the other. Example: registering MpoGrid for a side finds no partner; registering
            // ResponseGrid for that side then finds MpoGrid and pairs both. Registering a name
            // again replaces the stored grid and pairs the new one.
            switch( name )
            {
              case "MpoGrid": competitorGridName = "ResponseGrid"; break;
              case "ResponseGrid": competitorGridName = "MpoGrid"; break;
              default:
                throw new ArgumentException( string.Format( "TuningData.RegisterGridData(): unexpected value '{0}'!", name ), "name" );
            }

            if( _tuningGridDatas.ContainsKey( side ) && _tuningGridDatas[side].ContainsKey( competitorGridName ) )
            {
                var competitorGridData = _tuningGridDatas[side][competitorGridName];
                tuningGridData.ConfigureCompetitorGrid( competitorGridData );
                competitorGridData.ConfigureCompetitorGrid( tuningGridData );
            }
        }

        #endregion

        private SlotId _slotId;
        private readonly TuningType _tuningType;
        private Side _lastSelectedGridSide;
        private readonly Dictionary< Side, Dictionary< string, TuningGridData > > _tuningGridDatas = new Dictionary< Side, Dictionary< string, TuningGridData > >();
    }
}

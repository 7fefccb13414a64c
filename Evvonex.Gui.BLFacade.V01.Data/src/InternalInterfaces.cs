/*
 * Declares two internal data contracts, each extending IBaseData and IDisposable: one returns an
 * IGraphView for a graph type, side and slot name, the other an IAcousticOptionsEditor for a side.
 */
using System;
using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal interface IGraphViewProviderDataInternal : IBaseData, IDisposable
    {
        IGraphView GetDisposableBlGraphView(string graphType, Side side, string slotName);
    }

    internal interface IAcousticOptionsEditorProviderDataInternal : IBaseData, IDisposable
    {
        IAcousticOptionsEditor GetDisposableBlAcousticOptionsEditor(Side side);
    }
}

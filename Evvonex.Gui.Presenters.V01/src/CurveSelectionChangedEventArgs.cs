/*
 * Carries the selection bounds and affected sides of a curve-selection change to event handlers;
 * both values are fixed at construction.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
    public class CurveSelectionChangedEventArgs : EventArgs
    {
        public CurveSelectionChangedEventArgs(SelectionBounds selectionBounds, Sides sides)
        {
            SelectionBounds = selectionBounds;
            Sides = sides;
        }

        public SelectionBounds SelectionBounds { get; private set; }

        public Sides Sides { get; private set; }
    }
}

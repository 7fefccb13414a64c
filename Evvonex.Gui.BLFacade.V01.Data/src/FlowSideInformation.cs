/*
 * Exposes per-side hearing-instrument information from the flow controller. It casts the given
 * flow information to the flow controller's side interface. Its HiChanged event is relayed as
 * HIChanged with this object as sender. The subscription made in the constructor is removed in
 * DoDisposeManagedResources.
 */
using System;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Featurescontrol;
using Evvonex.Gui.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Side = Evvonex.Common.Side;

namespace Evvonex.Gui.BLFacade.V01.Data
{
  class FlowSideInformation : FlowInformation, IFlowSideInformation
  {
    private readonly Side _side;
    private readonly Evvonex.Flowcontroller.IFlowSideInformation _flowSideInformation;

    #region Constructor

    internal FlowSideInformation(SessionData sessionData, IFlowBaseInformation disposableFlowInformation, Side side)
      : base(sessionData, disposableFlowInformation)
    {
      // Throws InvalidCastException if the passed information is not side information.
      _flowSideInformation = (Evvonex.Flowcontroller.IFlowSideInformation)disposableFlowInformation;
      _side = side;

      _flowSideInformation.HiChanged += FlowSideInformation_HiChanged;
    }

    #endregion

    #region Dispose

    protected override void DoDisposeManagedResources()
    {
      _flowSideInformation.HiChanged -= FlowSideInformation_HiChanged;
      base.DoDisposeManagedResources();
    }

    #endregion

    #region Properties

    public bool IsHIAvailable
    {
      get { return _flowSideInformation.IsHIAvailable(); }
    }

    public string HINameId
    {
      get { return _flowSideInformation.GetHINameId(); }
    }

    public virtual string HISerialNumber
    {
      // The base implementation supplies no serial number; derived classes may override it.
      get { return null; }
    }

    public string HIFamilyId
    {
      get { return _flowSideInformation.GetHIFamilyId(); }
    }

    public Side Side
    {
      get { return _side; }
    }

    #endregion

    #region IFlowSideInformation Events

    public event EventHandler HIChanged;

    /// <summary>
    /// Replaces the original sender and arguments with this object and empty arguments.
    /// </summary>
    private void FlowSideInformation_HiChanged(object sender, EventArgs e)
    {
      if (HIChanged != null)
        HIChanged(this, EventArgs.Empty);
    }

    #endregion
  }
}

/*
 * Shows read-only details of the hearing instruments on each side and of any paired external
 * device. DoInitialize creates one side presenter for the left and one for the right, and
 * OnActivate hands them with the session to UpdateHelper.UpdateVisibility before refreshing the
 * pairing controls. Disposal releases both side presenters before the base class. The response
 * graph uses a SelectionGraphPresenter.
 */
#region Using Directives

using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade.V01.Data;

#endregion Using Directives

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  /// Presenter for the Read-only ed of the fitting sessions
  /// </summary>
  public class HITypeInfoPagePresenter : BaseHIWithAcousticsAndGraphPagePresenter
  {
    #region VCL EventHandling

    public IGroupBox grpExternalDevice;
    public IPicture pbxExternalDevice;
    public ILabel lblCode;
    public ILabel lblPairingState;
    public HITypeInfoSidePresenter InfoLeft;
    public HITypeInfoSidePresenter InfoRight;

    /// <summary>
    /// Hides the base Session property and casts it to ISession, so members such as SessionState
    /// and Fitting can be read directly.
    /// </summary>
    protected new ISession Session { get { return (ISession)base.Session; } }

    #endregion VCL EventHandling

    #region Overridables

    protected override void OnActivate()
    {
      base.OnActivate();
      
      // Update HI info contents
      UpdateHelper.UpdateVisibility(this.Session, this.InfoLeft, Side.Left);
      UpdateHelper.UpdateVisibility(this.Session, this.InfoRight, Side.Right);
      this.UpdatePairingDevice();
    }

    protected void UpdatePairingDevice()
    {
      // In the counselling state all four pairing controls are hidden, and the method returns
      // before any pairing data is read.
      if ( this.Session.SessionState == SessionState.Counselling)
      {
        lblCode.Visible = false;
        lblPairingState.Visible = false;
        pbxExternalDevice.Visible = false;
        grpExternalDevice.Visible = false;
        return;
      }

      var pairing = Session.Fitting.Controls.Pairing;
      var isPaired = pairing.Data.IsPaired;
      // The label, picture and group box show only when the pairing data reports a paired device.
      lblPairingState.Visible = isPaired;
      pbxExternalDevice.Visible = isPaired;
      grpExternalDevice.Visible = isPaired;
      lblCode.Visible = isPaired;

      // Must be after Visible property manipulation 
      lblCode.Token = Token.MergeWithColon(Tokens.LBL_CONTROLS_SERIAL_NO, pairing.Data.Code);
      lblPairingState.Token = pairing.Data.Type;
      // The image is looked up only when a device type token is present; otherwise
      // pbxExternalDevice keeps its previous ImageName.
      if (pairing.Data.Type != null)
      {
        pbxExternalDevice.ImageName = base.Context.SapphireResourceService.GetExternalDeviceImageRelativeFileName(pairing.Data.Type.Value.Id);
      }
    }

    /// <summary>
    /// Intialize the presenter.
    /// </summary>
    protected override void DoInitialize()
    {
      base.DoInitialize();

      // Initialize presenters
      this.InfoLeft = this.PresenterProvider.CreatePresenter<HITypeInfoSidePresenter>(this, "InfoLeft");
      this.InfoRight = this.PresenterProvider.CreatePresenter<HITypeInfoSidePresenter>(this, "InfoRight"); 
      // OnActivate passes InfoLeft and InfoRight on, so it relies on DoInitialize having created
      // them first.
      this.InfoLeft.Side = Side.Left;
      this.InfoLeft.Initialize(this.Context);
      this.InfoRight.Side = Side.Right;
      this.InfoRight.Initialize(this.Context);
    }
    protected override void DoDisposeManagedResources()
    {
        // The side presenters are disposed before the base class releases its own resources.
        DisposeSafely(ref this.InfoLeft);
        DisposeSafely(ref this.InfoRight);
	      base.DoDisposeManagedResources();
    }

    protected override BaseResponseGraphPresenter CreateGraphPresenter(string mappingViewName)
        {
            return PresenterProvider.CreatePresenter<SelectionGraphPresenter>(this, mappingViewName);
        }

    #endregion Overridables
  }
}

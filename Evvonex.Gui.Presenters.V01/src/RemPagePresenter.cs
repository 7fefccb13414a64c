/*
 * Shows a left graph, a right graph and an editor, all set to real-ear data when the page title
 * equals NAV_SUB_REUG and to simulated data otherwise. DoInitialize creates and configures these
 * child presenters, then subscribes to RemData node changes so both graphs refresh. Disposal
 * unsubscribes before disposing the children. RemDataAreValid checks every client-specific value
 * against its side's range, and HasUncommittedChanges reports pending work while data are invalid
 * or ask for a resolution.
 */
using System.Collections.Generic;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Vcl.Common;
using Evvonex.Gui.Common;
using Evvonex.Common;
using Evvonex.Gui.Reports.V01;

namespace Evvonex.Gui.Presenters.V01
{
  public class RemPagePresenter : BasePagePresenter
  {
    #region Fields

    /// <summary>
    /// Maps each side to its graph so configuration can loop over both sides.
    /// </summary>
    private readonly Dictionary<Side, RemGraphPresenter> _graphs = new Dictionary<Side, RemGraphPresenter>();

    public RemGraphPresenter graphRight;
    public RemGraphPresenter graphLeft;
    public BasePresenter remEditor;
    #endregion // Fields

    #region Constructors

    #endregion // Constructors

    #region Public Properties

    public override bool HasUncommittedChanges
    {
      get
      {
        bool isReUg = this.Title == Tokens.NAV_SUB_REUG;
        // Pending when any stored value is out of range, the overall validity flag is false, or
        // MustAskForResolution is set.
        return !RemDataAreValid || Session.Client.RemData.Data.MustAskForResolution;
      }
    }

    public bool RemDataAreValid
    {
      get
      {
        // Chooses the data type by the same title test as DoInitialize, so validation reads the
        // same data the graphs and editor show.
        RemDataType remdataType = this.Title == Gui.Common.Tokens.NAV_SUB_REUG ? RemDataType.RealEar : RemDataType.Simulated;
        bool isValid = Session.Client.RemData.Data.DataAreValid;

        foreach (Side side in Sides.Both)
        {
          Evvonex.Gui.BLFacade.V01.Data.IRemDataTypeSideData remdataTypeSideData = Session.Client.RemData[remdataType][side].Data;

          foreach (double frequency in remdataTypeSideData.Frequencies)
          {
            // Frequencies without a client-specific value are skipped rather than counted as out
            // of range.
            if (remdataTypeSideData.ValuesClientSpecific[frequency] != null)
            {
              // The range is inclusive: with a minimum of 0 and a maximum of 120, a value of 120
              // passes and 120.5 returns false at once, whatever DataAreValid says.
              if (remdataTypeSideData.MinimumRangeValue > (double)remdataTypeSideData.ValuesClientSpecific[frequency]
                || (double)remdataTypeSideData.ValuesClientSpecific[frequency] > remdataTypeSideData.MaximumRangeValue)
                return false;
            }
          }
        }

        // Reached only when every stored value lies in range; the result then rests on the data's
        // own validity flag.
        return isValid;
      }
    }

    #endregion // Public Properties

    #region Public Methods

    #endregion // Public Methods

    #region Protected Methods

    protected override void DoInitialize()
    {
      RemDataType remDataType = this.Title == Tokens.NAV_SUB_REUG ? RemDataType.RealEar : RemDataType.Simulated;
      this.graphLeft = PresenterProvider.CreatePresenter<RemGraphPresenter>(this, "graphLeft");
      this.graphRight = PresenterProvider.CreatePresenter<RemGraphPresenter>(this, "graphRight");
      this._graphs[Side.Left] = this.graphLeft;
      this._graphs[Side.Right] = this.graphRight;
      foreach (Side side in Sides.Both)
      {
        // Each graph is configured with its side, the data type, the air-conduction display state
        // and a default token before Initialize is called.
        this._graphs[side].Configure(side, remDataType, Evvonex.AudioGraph.Common.DisplayState.AirConduction, default(Evvonex.Localization.Token));
        this._graphs[side].Initialize();
      }
      RemEditorPresenter editor = PresenterProvider.CreatePresenter<RemEditorPresenter>(this, "remEditor");
      // The editor, like the graphs, is configured before it is initialized.
      editor.Configure(remDataType);
      editor.Initialize();
      this.remEditor = editor;
      base.DoInitialize();
      // Subscribed last, when graphLeft and graphRight, which the handler refreshes, are already
      // set.
      Session.Client.RemData.NodeChanged += RemData_NodeChanged;
    }

    protected override void OnDeactivate()
    {
      base.OnDeactivate();
    }

    protected override void DoDisposeManagedResources()
    {
      // Unsubscribing first stops the handler from refreshing graphs that are about to be
      // disposed.
      Session.Client.RemData.NodeChanged -= RemData_NodeChanged;
      DisposeSafely(ref this.remEditor);
      DisposeSafely(ref this.graphLeft);
      DisposeSafely(ref this.graphRight);
      base.DoDisposeManagedResources();
    }
    #endregion // Protected Methods

    #region Private members

    /// <summary>
    /// Refreshes both graphs on any RemData node change, inside a log indenter named after this
    /// method.
    /// </summary>
    private void RemData_NodeChanged(object sender, System.EventArgs e)
    {
      using (Log.GetIndenter("RemPagePresenter.RemData_NodeChanged()"))
      {
        this.graphLeft.Refresh();
        this.graphRight.Refresh();
      }
    }
    #endregion // Private members

  }
}

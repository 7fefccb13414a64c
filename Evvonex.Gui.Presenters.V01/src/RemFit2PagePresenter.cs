/*
 * Extends BaseRemFitPagePresenter with a decision selector and a print button. UpdateControls
 * copies the first decision from the state information into the selector's label and items, and
 * the selection handler writes the user's choice back into that decision group and then refreshes
 * the controls. The print button shows a paged preview of a report presenter created by name.
 */
namespace Evvonex.Gui.Presenters.V01
{
  public class RemFit2PagePresenter : BaseRemFitPagePresenter
  {
    public Evvonex.Vcl.Common.ILabel lblApply;
    public Evvonex.Vcl.Common.ISelectOne sel1Apply;
    public Evvonex.Vcl.Common.ITrigger btnPrint;
    #region Public Methods

    #endregion // Public Methods

    #region Protected Methods

    protected override void DoInitialize()
    {
      base.DoInitialize();

      // Handlers are attached after base initialization, so the selector and button fields are set
      // by then.
      sel1Apply.SelectionChanged += sel1Apply_SelectionChanged;
      btnPrint.Click += btnPrint_Click;
    }

    protected internal override void UpdateControls()
    {
      base.UpdateControls();

      var actionList = StateInformation.ActionList; // just to make sure that BL crashes in case of an AI dampening <= target gain!
      var informationIdList = StateInformation.InformationIdList;
      var informationList = StateInformation.InformationList;
      var decisionList = StateInformation.DecisionList;

      // The selector is hidden when there is no decision and shown again when a decision appears.
      if (decisionList.Count > 0)
      {
        sel1Apply.Visible = true;
        lblApply.Token = decisionList[0].Name;

        var items = decisionList[0].Group.Items;
        // Selector item i mirrors group item i by position, so the decision group must have at
        // least as many items as the selector.
        for (int i = 0; i < sel1Apply.Items.Count; i++)
        {
          sel1Apply.Items[i].Token = items[i].Name;
          sel1Apply.Items[i].Enabled = items[i].IsEnabled;
          sel1Apply.Items[i].Selected = items[i].IsSelected;
        }
      }
      else
      {
        sel1Apply.Visible = false;
      }
    }

    protected override void OnInformationListChanged_Common()
    {
      base.OnInformationListChanged_Common();
    }
    #endregion // Protected Methods

    #region Private methods

    private void sel1Apply_SelectionChanged(object sender, Vcl.Common.SelectionChangedEventArgs e)
    {
      // Only the first decision is handled, matching UpdateControls, which shows the selector only
      // when a decision exists.
      var items = StateInformation.DecisionList[0].Group.Items;

      for (int i = 0; i < sel1Apply.Items.Count; i++)
      {
        // Only entries the selector marks as selected are written back; unselected entries are not
        // touched here.
        if (sel1Apply.Items[i].Selected)
        {
          items[i].IsSelected = true;
        }
      }

      // Re-reads the decision list so tokens, enabled states and selections show what the data
      // layer made of the change.
      UpdateControls();
    }

    private void btnPrint_Click(object sender, System.EventArgs e)
    {
      this.Context.ShowWaitCursor(true);

      // The data layer is created after the report presenter and disposed before it, so it exists
      // for the whole ShowPagedPreviewDialog call.
      using (IReport report = (IReport)PresenterProvider.CreatePresenter<BasePresenter>("RemFitReport", MainPresenter))
      {
        using (new Reports.V01.DataLayer(this.Context, this.Session))
        {
          report.ShowPagedPreviewDialog();
        }
      }
    }
    #endregion // Private methods
  }
}

#region Using Directives

using System;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.BLFacade.V01.Data;
using static Evvonex.Gui.Common.Constants;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Gui.BLFacade.V01;

#endregion Using Directives

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  /// Presenter for the Indicators page.
  /// </summary>
	public class OptionsIndicatorsPagePresenter : BaseDynamicPagePresenter
	{
    #region Overridables

    protected override void OnActivate()
    {
      base.OnActivate();

      // Install simple command handler
      Context.RegisterSimpleCommand(Constants.Commands.PlayIndicatorLeftButtonClicked, HandleLeftPlayButtonClick);
      Context.RegisterSimpleCommand(Constants.Commands.PlayIndicatorRightButtonClicked, HandleRightPlayButtonClick);

      // Catch structural changes in the Indicators node of the Hi Instance.
      this.Session_Fitting_Indicators.NodeChanged += this.OnIndicators_NodeChanged;

      // Set undo action group id and create dynamic controls
      ((ISession)Session).TransactionManager.Data.ActiveUndoGroupId = Title.Id;

      // This is needed because Session and Vcl page activation order is unknown.
      // If the sides are coupled, the new page view need to know of this state immediately.
      ISlotsData sessionSlotsData = Session.Fitting.Slots.Data;
      // Slots data may be null when the session is not ready; coupling is then left to later
      // notifications.
      if (sessionSlotsData != null)
        OnCouplingChanged(this, new SideCouplingEventArgs(sessionSlotsData.SidesAreCoupled));
    }

    protected override void OnDeactivate()
    {
      // Unsubscribe first so no refresh runs while the page is tearing down.
      this.Session_Fitting_Indicators.NodeChanged -= this.OnIndicators_NodeChanged;

      Context.UnregisterSimpleCommand(Constants.Commands.PlayIndicatorLeftButtonClicked, HandleLeftPlayButtonClick);
      Context.UnregisterSimpleCommand(Constants.Commands.PlayIndicatorRightButtonClicked, HandleRightPlayButtonClick);
      
      base.OnDeactivate();
    }

    /// <summary>
    /// Determines if the page is visible depending on the availability of the HI state. 
    /// If the instrument state is inexistent or reports as DISABLED, the page is not visible.
    /// </summary>
    public static bool IsPageVisible(ISession session, Token title)
    {
      // Throws ArgumentException for any title other than the audible or visual indicators page.
      return ((IIndicators)session.Fitting[GetIndicatorsNodeName(title)]).IsAvailable; 
    }

    #endregion Overridables

    #region EventHandlers

    /// <summary>
    /// Refresh instrument state.
    /// </summary>
    protected override void Slots_NodeChanged(object sender, EventArgs e)
    {
      // Do nothing in this hi node manipulation, since we don't overlay the
      // currently synchronized instrument state with the session slots data.
    }

    private void OnIndicators_NodeChanged(object sender, EventArgs e)
    {
      // Rebuilds controls after any structural change, including coupling changes made by
      // SetSideCoupling.
      RefreshDynamicControls();
    }

    #endregion EventHandlers

    #region Overridable Members

    protected override void SetSideCoupling(bool sideCoupling)
    {
      // This will fire an OnNodeChanged event, handled by OnIndicators_NodeChanged
      Session_Fitting_Indicators.Data.SideCouplingChecked = sideCoupling;
    }

    protected override void CreateDynamicControls()
    {
      base.CreateDynamicControls(this.BandSetKey, this.GetBusinessLogicBandList(), Session.Settings.Data.MarketingFamily.Id, GetIndicatorsNodeName(Title));
    }

    protected override IDynamicData DynamicData { get { return this.Session_Fitting_Indicators.Data; } }
    protected override string BandSetKey { get { return "IndicatorsBands"; } }

    protected override Token GetUndoToken(IControl control, Band band, Group group, Token actionToken, Sides undoSides)
    {
      return UpdateHelper.GetUndoActionToken(actionToken, undoSides);
    }

    #endregion Overridable Members

    #region Get Chain

    private IIndicators Session_Fitting_Indicators {
      // The node depends on Title, so the same class serves both the audible and the visual
      // indicators pages.
      get { return (IIndicators)Session.Fitting[OptionsIndicatorsPagePresenter.GetIndicatorsNodeName(Title)]; }
    }

    /// <summary>
    /// Maps the corresponding Application models node name for Indicators and Visual indicators setup
    /// </summary>
    private static string GetIndicatorsNodeName(Token title)
    {
      if (title == Tokens.NAV_SUB_INDICATORS)
      {
        return "AudibleIndicators";
      }
      else if (title == Tokens.NAV_SUB_VISUAL_INDICATORS)
      {
        return "VisualIndicators";
      }
      else
      {
        throw new ArgumentException(String.Format("OptionsIndicatorsPagePresenter.GetIndicatorsNodeName(): Unexpected token ID '{0}'!", title.Id), "title");
      }
    }

    #endregion Get Chain

    #region EventHandlers

    private void HandleLeftPlayButtonClick(SimpleAction action)
    {
      HandlePlayButtonClick(Side.Left);
    }

    private void HandleRightPlayButtonClick(SimpleAction action)
    {
      HandlePlayButtonClick(Side.Right);
    }

    private void HandlePlayButtonClick(Side side)
    {
      ISidesBand ib = Session_Fitting_Indicators.Data.Demonstrate["Demonstrate"];
      // The demo is played only when the side reports it can act; otherwise the click is ignored
      // silently.
      if (ib[side].CanDoAction)
      {
        ib[side].DoAction();
      }
    }

    #endregion EventHandlers
  }
}

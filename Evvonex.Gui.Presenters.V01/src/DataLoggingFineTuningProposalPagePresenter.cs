/*
 * Runs a fine-tuning proposal page. One side presenter per available ear shows proposals, and the
 * page owns an adjust button that applies the active slot's proposal. Side presenters are created,
 * configured and initialized in DoInitialize. Their selection changes, and slot changes while the
 * page is active, re-evaluate the button. A click applies the proposal inside an undoable scope,
 * then refreshes the button and every side once the UI is idle.
 */
using System;
using System.Collections.Generic;

using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
  public class DataLoggingFineTuningProposalPagePresenter : BasePagePresenter
  {
    /// <summary>
    /// Owns the side presenters keyed by side; they are disposed together with this page.
    /// </summary>
    private readonly IDictionary<Side, DataLoggingFineTuningProposalSidePresenter> _sidePresenter = new Dictionary<Side, DataLoggingFineTuningProposalSidePresenter>();
    public ITrigger btnAdjustProgram;

    protected override void DoInitialize()
    {
      base.DoInitialize();

      // Configure the left and right responsibles
      foreach (Side side in Session.AvailableSides)
      {
        // The left ear maps to the left view name, and every other side maps to the right view.
        _sidePresenter.Add(side, CreateSidePresenter(side == Side.Left ? "ProposalViewLeft" : "ProposalViewRight"));
        this._sidePresenter[side].Configure(side);
        this._sidePresenter[side].Initialize();
      }

      btnAdjustProgram.Click += BtnAdjustProgram_Click;
      foreach (Side side in Session.AvailableSides)
      {
        _sidePresenter[side].ProposalSelectionChanged += SidePresenter_ProposalSelectionChanged;
      }
    }

    protected override void OnActivate()
    {
      base.OnActivate();

      // Subscribed on activation and removed on deactivation, so slot changes are tracked only
      // while the page is shown.
      Session.Fitting.Slots.NodeChanged += Slots_NodeChanged;


      UpdateAdjustButton();
    }

    protected override void OnDeactivate()
    {
      base.OnDeactivate();

      Session.Fitting.Slots.NodeChanged -= Slots_NodeChanged;
    }

    protected override void DoDisposeManagedResources()
    {
      foreach (var pair in _sidePresenter)
      {
        pair.Value.Dispose();
      }
      base.DoDisposeManagedResources();
    }

    void SidePresenter_ProposalSelectionChanged(object sender, EventArgs e)
    {
      UpdateAdjustButton();
    }

    void Slots_NodeChanged(object sender, EventArgs e)
    {
      UpdateAdjustButton();
    }

    private DataLoggingFineTuningProposalSidePresenter CreateSidePresenter(string mappingViewName)
    {
      return PresenterProvider.CreatePresenter<DataLoggingFineTuningProposalSidePresenter>(this, mappingViewName);
    }

    private void UpdateAdjustButton()
    {
      var selectedSlot = Session.Fitting.Slots.Active;
      if (selectedSlot.Data != null)
      {
        SlotId slotId = selectedSlot.Data.SlotId;

        // The button's text token is BTN_ADJUST_ followed by the string form of the active slot's
        // id.
        btnAdjustProgram.Token = Tokens.FromId("BTN_ADJUST_" + selectedSlot.Data.SlotId);
        // Enabled only when the proposal can be applied and some proposal is selected, a flag read
        // statically from the side presenter class. It is visible whenever proposal data exists,
        // so it can appear disabled.
        btnAdjustProgram.Enabled = Session.Fitting.Logging.Proposals[slotId].Data.CanApply && DataLoggingFineTuningProposalSidePresenter.IsAnyProposalSelected;
        btnAdjustProgram.Visible = Session.Fitting.Logging.Proposals[slotId].HasData;
      }
      else
      {
        Log.Error("Fine Tuning Proposals: Didn't get slot data of the active slot.");
      }
    }

    private void BtnAdjustProgram_Click(object sender, EventArgs e)
    {
      var selectedSlot = Session.Fitting.Slots.Active;
      if (selectedSlot.Data != null)
      {
        SlotId slotId = selectedSlot.Data.SlotId;
        // The undo entry text joins the undo-accept token and the slot name with a comma.
        var undoToken = new Evvonex.Localization.Token("{0}, {1}", new object[] { Tokens.UNDO_ACCEPT_FINETUNINGPROPOSALS, selectedSlot.Data.Name });

        if (Session.Fitting.Logging.Proposals[slotId].Data.CanApply)
        {
          // Apply runs inside one undoable action scope, so its changes undo as a single step.
          using (Context.ActionManager.GetUndoableActionScope(undoToken))
          {
            Session.Fitting.Logging.Proposals[slotId].Data.Apply();
          }

          // The refresh is deferred until the UI is idle, after the applied changes have been
          // made.
          Context.RunWhenIdle(Refresh);
        }
      }
      else
      {
        Log.Error("Fine Tuning Proposals: Didn't get slot data of the active slot.");
      }
    }

    private void Refresh()
    {
      UpdateAdjustButton();

      // Update left and right responsibles
      foreach (var pair in _sidePresenter)
      {
        pair.Value.Refresh();
      }
    }
  }
}

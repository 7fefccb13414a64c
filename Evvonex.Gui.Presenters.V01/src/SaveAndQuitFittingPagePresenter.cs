/*
 * Extends the prefitting save-and-quit page with a fitting summary: a label for each of programs
 * P1 to P4, plus labels for data logging, data learning, an external device and binaural
 * synchronization. DoInitialize builds a descriptor for each program holding its label and display
 * tokens. DoUpdate, run on every activation, first records per slot and side whether the program
 * shows on reports and which input source it has, then turns these records into label text. The
 * remaining sections show or hide each information label from session flags, and the information
 * heading is visible only when at least one of them is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
  using Vcl = Evvonex.Vcl.Common;
  public class SaveAndQuitFittingPagePresenter : Gui.Presenters.V01.SaveAndQuitPrefittingPagePresenter
  {
    #region Public Fields

    public Vcl.ILabel lblProgram1;

    public Vcl.ILabel lblProgram2;

    public Vcl.ILabel lblProgram3;

    public Vcl.ILabel lblProgram4;

    public Vcl.ILabel lblInformation;

    public Vcl.ILabel lblDataLogging;

    public Vcl.ILabel lblDataLearning;

    public Vcl.ILabel lblExternalDevice;

    public Vcl.ILabel lblBinauralSynchronization;

    public Vcl.ILabel lblBinauralFeatureSynchronization;

    #endregion

    #region Private Fields

    private Dictionary<SlotId, ProgramDescriptor> _programDescriptor;

    #endregion

    #region Public Overridable Methods

    /// <summary>
    /// Set the comment in the BL and call SaveComment in the control view.
    /// </summary>
    public void UpdateCommentInBL()
    {
      // saveInfo is created in the base class's DoInitialize, so this call depends on
      // initialization having run.
      this.saveInfo.UpdateCommentInBL();
    }

    #endregion // Public Overridable Methods

    #region Protected Methods

    protected override void DoInitialize()
    {
      base.DoInitialize();
      // Built after base initialization; DoUpdate uses these four keys to pick which slots to
      // record and which labels to set.
      this._programDescriptor = new Dictionary<SlotId, ProgramDescriptor>()
        {
          { SlotId.P1, new ProgramDescriptor(this.lblProgram1, Tokens.LBL_P1, Tokens.LBL_P1_LEFT_ONLY, Tokens.LBL_P1_RIGHT_ONLY) },
          { SlotId.P2, new ProgramDescriptor(this.lblProgram2, Tokens.LBL_P2, Tokens.LBL_P2_LEFT_ONLY, Tokens.LBL_P2_RIGHT_ONLY) },
          { SlotId.P3, new ProgramDescriptor(this.lblProgram3, Tokens.LBL_P3, Tokens.LBL_P3_LEFT_ONLY, Tokens.LBL_P3_RIGHT_ONLY) },
          { SlotId.P4, new ProgramDescriptor(this.lblProgram4, Tokens.LBL_P4, Tokens.LBL_P4_LEFT_ONLY, Tokens.LBL_P4_RIGHT_ONLY) }
        };
    }

    protected override void OnActivate()
    {
      base.OnActivate();
      // Rebuilds the summary on each activation so the labels match the session state at the
      // moment the page is shown.
      DoUpdate();
    }

    protected void DoUpdate()
    {
      // Programs missing from this list always end with their label hidden.
      IList<SlotId> used = Session.Fitting.Slots.Data.GetSlotList(0);
      bool isInformationAvaliable = false;

      #region Range over all slots for querying the availability of the sides

      foreach (ISlot slot in this.Session.Fitting.Slots)
      {
        foreach (Side side in slot.AvailableSides)
        {
          // Slots other than P1 to P4 have no descriptor and are skipped.
          ICollection<SlotId> keys = _programDescriptor.Keys;
          if (!keys.Contains(slot.Data.SlotId))
            continue;

          // Workaround until BL doesn't return null for not available sides anymore.
          ISlotSide slotSide = slot[side];
          if (slotSide == null)
            continue;

          // ShowOnReports decides whether the side counts as available; the input source is stored
          // as given and may be null. Entries this loop does not write keep their earlier values,
          // which start as false and null.
          this._programDescriptor[slot.Data.SlotId].IsAvailable[side] = slotSide.Data.ShowOnReports;
          this._programDescriptor[slot.Data.SlotId].InputSource[side] = slotSide.Data.InputSource;
        }
      }

      #endregion

      #region Range over programs 1-4 for setting the labels

      foreach (KeyValuePair<SlotId, ProgramDescriptor> descriptor in this._programDescriptor)
      {
        // Setting lPx labels.
        if (used.Contains(descriptor.Key))
        {
          // ContentName must have a value for the cast below to produce a token.
          if (Session.Fitting.Slots[descriptor.Key].Data.ContentName != null)
          {
            if (descriptor.Value.IsAvailable[Side.Left] || descriptor.Value.IsAvailable[Side.Right])
            {
              descriptor.Value.Label.Visible = true;

              Token contentName = (Token)Session.Fitting.Slots[descriptor.Key].Data.ContentName;

              // With a single-sided session whose preferred side is available, the label uses the
              // plain program token and a single input source.
              if (!Session.AvailableSides.HasBoth && descriptor.Value.IsAvailable[Session.PreferredSide])
              {
                descriptor.Value.Label.Token = BuildEntry(descriptor.Value.Token, contentName, descriptor.Value.InputSource[Session.AvailableSides.GetEither()]);
                continue;
              }

              // For a slot with both sides, both sides available gives the plain token with right
              // and left sources, and one side gives the left-only or right-only token with that
              // side's source.
              if (Session.Fitting.Slots[descriptor.Key].AvailableSides.HasBoth)
              {
                if (descriptor.Value.IsAvailable[Side.Left] && descriptor.Value.IsAvailable[Side.Right])
                {
                  descriptor.Value.Label.Token = BuildEntry(
                    descriptor.Value.Token,
                    contentName,
                    descriptor.Value.InputSource[Side.Right],
                    descriptor.Value.InputSource[Side.Left]);
                  continue;
                }

                if (descriptor.Value.IsAvailable[Side.Left])
                {
                  descriptor.Value.Label.Token = BuildEntry(
                    descriptor.Value.TokenLeftOnly,
                    contentName,
                    descriptor.Value.InputSource[Side.Left]);
                  continue;
                }

                if (descriptor.Value.IsAvailable[Side.Right])
                {
                  descriptor.Value.Label.Token = BuildEntry(
                    descriptor.Value.TokenRightOnly,
                    contentName,
                    descriptor.Value.InputSource[Side.Right]);
                }

                continue;
              }

              // A slot with only one side uses the matching side-only token when that side is
              // available.
              if (Session.Fitting.Slots[descriptor.Key].AvailableSides.HasLeft && descriptor.Value.IsAvailable[Side.Left])
              {
                descriptor.Value.Label.Token = BuildEntry(
                  descriptor.Value.TokenLeftOnly,
                  contentName,
                  descriptor.Value.InputSource[Side.Left]);
                continue;
              }

              if (Session.Fitting.Slots[descriptor.Key].AvailableSides.HasRight && descriptor.Value.IsAvailable[Side.Right])
              {
                descriptor.Value.Label.Token = BuildEntry(
                  descriptor.Value.TokenRightOnly,
                  contentName,
                  descriptor.Value.InputSource[Side.Right]);
              }

              continue;
            }
          }
        }

        // Reached when the program is not in use, has no content name, or neither side shows on
        // reports; every other path ends in continue with the label visible.
        descriptor.Value.Label.Visible = false;
      }

      #endregion

      #region Range over data learning & logging labels

      // Each information label is shown only when its display flag is set, and then also sets
      // isInformationAvaliable; the text joins the caption and ON or OFF with a colon.
      if (Session.Fitting.Logging.Data.DisplayLoggingVisible)
      {
        isInformationAvaliable = true;
        lblDataLogging.Visible = true;
        lblDataLogging.Token = Token.MergeWithColon(Tokens.LBL_END_DATA_LOGGING, Session.Fitting.Logging.Data.GetLoggingEnabled() ? Tokens.LBL_ON : Tokens.LBL_OFF);
      }
      else
      {
        lblDataLogging.Visible = false;
      }

      if (Session.Fitting.Logging.Learning.Data.DisplayLearningVisible)
      {
        isInformationAvaliable = true;
        lblDataLearning.Visible = true;
        lblDataLearning.Token = Token.MergeWithColon(Tokens.LBL_END_DATA_LEARNING, Session.Fitting.Logging.Learning.Data.GetLearningEnabled() ? Tokens.LBL_ON : Tokens.LBL_OFF);
      }
      else
      {
        lblDataLearning.Visible = false;
      }

      #endregion

      #region Range over external device label

      if (Session.Fitting.Controls.Pairing.Data.HasPairing)
      {
        isInformationAvaliable = true;
        lblExternalDevice.Visible = true;

        // The device type appears only when paired and a type token exists; otherwise an n-dash
        // appears after the colon.
        lblExternalDevice.Token = Token.MergeWithColon(
          Tokens.LBL_END_EXTERNAL_DEVICE,
          Session.Fitting.Controls.Pairing.Data.IsPaired && Session.Fitting.Controls.Pairing.Data.Type != null
            ? Session.Fitting.Controls.Pairing.Data.Type.Value
            : Tokens.SEPARATOR_NDASH);
      }
      else
      {
        // Without a pairing the label is hidden.
        lblExternalDevice.Visible = false;
      }

      #endregion

      #region Range over binaural controls labels

      // The binaural labels apply only when both sides are available; otherwise both are hidden.
      if (Session.AvailableSides.HasBoth)
      {
        #region Binaural
        {
          // --- binaural (sync welche Seite ein Effect hat (prog /vol)
          string[] binauralCtrlsId = new string[] { "ID_FEATURE_SYNC_PROG_CHANGE", "ID_FEATURE_SYNC_VC_CHANGE" };
          // checkedId gathers the sync controls present in the fitting; tokens gathers a "name:
          // ON" entry for each present control set to ID_EFFECT_STATE_ENABLED that has a name.
          StringCollection checkedId = new StringCollection();
          List<Token> tokens = new List<Token>();

          foreach (string item in binauralCtrlsId)
          {
            if (this.Session.Fitting.Controls.Data.Has(item))
            {
              checkedId.Add(item);
              ISidesBand band = this.Session.Fitting.Controls.Data[item];
              // The group is read for the session's available sides, which are both sides inside
              // this branch.
              if (band.Groups[Session.AvailableSides].SelectedItemId == "ID_EFFECT_STATE_ENABLED")
              {
                if (band.Name != null)
                  tokens.Add(Token.MergeWithColon(band.Name.Value, Tokens.LBL_ON));
              }
            }
          }

          if (checkedId.Count > 0)
          {
            isInformationAvaliable = true;
            this.lblBinauralSynchronization.Visible = true;
            if (tokens.Count > 0)
            {
              bool isOn = tokens.Count > 0;
              // When every present control produced an entry, one "caption: ON" line replaces the
              // entries; e.g. two present controls that are both enabled give two tokens and two
              // ids.
              if (tokens.Count == checkedId.Count)
              {
                this.lblBinauralSynchronization.Token = Token.MergeWithColon(Tokens.LBL_END_BINAURAL_SYNCHRONIZATION, isOn ? Tokens.LBL_ON : Tokens.LBL_OFF);
              }
              else
              {
                // There are some combinations ON / OFF -> Put them on new lines
                for (int i = 0; i < tokens.Count; i++)
                {
                  // The first entry replaces the label's token and later ones are added on new
                  // lines; with one of two controls enabled, only that control's "name: ON" line
                  // shows.
                  this.lblBinauralSynchronization.Token = i == 0 || this.lblBinauralSynchronization.Token == null ? tokens[i] : Token.MergeWithNewLine(this.lblBinauralSynchronization.Token.Value, tokens[i]);
                }
              }
            }
            else
            {
              // Controls are present but none produced an entry, so the caption is followed by an
              // n-dash.
              this.lblBinauralSynchronization.Token = Token.MergeWithColon(Tokens.LBL_END_BINAURAL_SYNCHRONIZATION, Tokens.SEPARATOR_NDASH);
            }
          }
          else
          {
            this.lblBinauralSynchronization.Visible = false;
          }
        }
        #endregion

        #region Binaural Feature
        {
          // --- binaural coordination (sync per feature)
          bool IsSynchActive = false;
          bool HasAnySynchronizedFeature = false;
          string activeFeatures = "";

          // Any slot with an LRSynchronization feature counts as synchronized; a slot whose group
          // for both sides has "On" selected also adds its name and ", " to activeFeatures.
          foreach (ISlot slot in this.Session.Fitting.Slots)
          {
            if (slot.Features.Has("LRSynchronization"))
            {
              HasAnySynchronizedFeature = true;
              ISidesBand dynBand = slot.Features["LRSynchronization"];
              // Groups must be non-empty before the group for both sides is read.
              if (dynBand.Groups.Count > 0)
              {
                string selectedId = dynBand.Groups[Sides.Both].SelectedItemId;
                bool isActive = (selectedId == "On");
                IsSynchActive |= isActive;

                if (isActive)
                  activeFeatures += slot.Data.Name.Text + ", ";
              }
            }
          }

          if (HasAnySynchronizedFeature)
          {
            isInformationAvaliable = true;
            if (IsSynchActive)
            {
              // Removes the trailing separator, e.g. "A, B, " becomes "A, B".
              activeFeatures = activeFeatures.Length > 2 ? activeFeatures.Substring(0, activeFeatures.Length - 2) : "";
              // Reads as caption, colon, ON, then the active slot names in parentheses.
              this.lblBinauralFeatureSynchronization.Token = new Token("{0}{1} {2} ({3})", Tokens.LBL_END_BINAURAL_COORDINATION, Tokens.SEPARATOR_COLON, Tokens.LBL_ON, activeFeatures);
            }
            else
            {
              this.lblBinauralFeatureSynchronization.Token = Token.MergeWithColon(Tokens.LBL_END_BINAURAL_COORDINATION, Tokens.LBL_OFF);
            }
            this.lblBinauralFeatureSynchronization.Visible = true;
          }
          else
          {
            this.lblBinauralFeatureSynchronization.Visible = false;
          }
        }
        #endregion
      }
      else
      {
        this.lblBinauralSynchronization.Visible = false;
        this.lblBinauralFeatureSynchronization.Visible = false;
      }

      // The heading is visible exactly when some section above set isInformationAvaliable.
      this.lblInformation.Visible = isInformationAvaliable;

      #endregion // Range over binaural controls labels

    } // DoUpdate

    protected override void DoDisposeManagedResources()
    {
      DisposeSafely(ref this.saveInfo);
      base.DoDisposeManagedResources();
    }

    #endregion // Protected Methods

    #region Private Methods

    /// <summary>
    /// Gives "program: content (source)", or "program: content" when there is no input source.
    /// </summary>
    private static Token? BuildEntry(Token program, Token contentName, Token? inputSource)
    {
      if (inputSource != null)
        return new Token("{0}{1} {2} ({3})", program, Tokens.SEPARATOR_COLON, contentName, inputSource.Value);
      else
        return new Token("{0}{1} {2}", program, Tokens.SEPARATOR_COLON, contentName);
    }

    /// <summary>
    /// Lists the right source before the left; when only one is present, the other shows as an
    /// m-dash, e.g. a null right and a present left give "(m-dash/left)".
    /// </summary>
    private static Token? BuildEntry(Token program, Token contentName, Token? inputSourceRight, Token? inputSourceLeft)
    {
      if (inputSourceRight != null || inputSourceLeft != null)
      {
        inputSourceLeft = inputSourceLeft ?? Tokens.SEPARATOR_MDASH;
        inputSourceRight = inputSourceRight ?? Tokens.SEPARATOR_MDASH;

        return new Token("{0}{1} {2} ({3}/{4})", program, Tokens.SEPARATOR_COLON, contentName, inputSourceRight.Value, inputSourceLeft.Value);
      }
      else
      {
        return new Token("{0}{1} {2}", program, Tokens.SEPARATOR_COLON, contentName);
      }
    } // BuildEntry(...)
    #endregion // Private Methods

    #region Private Class

    /// <summary>
    /// Per-program state: the label, the plain, left-only and right-only tokens, and the per-side
    /// availability and input source that DoUpdate fills in.
    /// </summary>
    private class ProgramDescriptor
    {
      #region IsAvailable

      /// <summary>
      /// Both sides start unavailable, so a side DoUpdate never records does not make the label
      /// visible.
      /// </summary>
      public readonly Dictionary<Side, bool> IsAvailable = new Dictionary<Side, bool>()
      {
        {Side.Left, false},
        {Side.Right, false}
      };

      #endregion

      #region InputSource

      /// <summary>
      /// Sources start as null, which BuildEntry treats as no input source.
      /// </summary>
      public readonly Dictionary<Side, Token?> InputSource = new Dictionary<Side, Token?>()
        {
          {Side.Left, null },
          {Side.Right, null }
        };

      #endregion

      #region Public Constructors

      internal ProgramDescriptor(Vcl.ILabel label, Token token, Token tokenLeftOnly, Token tokenRightOnly)
      {
        this.Label = label;
        this.Token = token;
        this.TokenLeftOnly = tokenLeftOnly;
        this.TokenRightOnly = tokenRightOnly;
      }
      #endregion // Public Constructors

      #region Public Properties

      public Vcl.ILabel Label
      {
        get;
        private set;
      }

      public Token Token
      {
        get;
        private set;
      }

      public Token TokenLeftOnly
      {
        get;
        private set;
      }

      public Token TokenRightOnly
      {
        get;
        private set;
      }
      #endregion // Public Properties
    }
    #endregion
  }
}

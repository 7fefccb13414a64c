/*
 * Binds the client's personal data to the page's controls and writes the user's edits back.
 * DoInitialize fills the fitting rationale list once. OnActivate subscribes to client, control and
 * application-language events, then runs PersonalDataChanged to load names, gender, age group,
 * languages, experience level, fitting rationale and hints; OnDeactivate removes the same
 * handlers. A gender or age group edit is stored in Session.Client.Data and, only when the value
 * really differs, resets the transaction manager's data. Adding or removing a language in the
 * shortlist is forwarded to the client data.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using System;
using System.Linq;
using System.Resources;

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  /// Basic presenter for personal data
  /// </summary>
	internal partial class PersonalDataPagePresenter : BasePagePresenter
  {
    #region Properties
    public ILabel lblFirstName;
    public ILabel lblLastName;
    public ILabel lblGender;
    public ISelectOne cbxGender;
    public ILabel lblBirthDate;
    public ILabel lblAgeGroup;
    public ISelectOne cbxAgeGroup;
    public ISelectOneLanguage ddmLanguage;
    public ISelectOne socExperienceLevel;
    public ILabel lblExperienceLevelDescription;
    public ISelectOne socFittingRationale;
    public ILabel lblFittingRationaleDescription;
    public ILabel lblFittingHints;
    #endregion

    #region Methods

    protected override void DoInitialize()
    {
      base.DoInitialize();

      // Add possible fitting rationales to the corresponding select list
      foreach (var identifier in Session.Client.Data.FittingRationaleList)
      {
        // Runs once per initialization, so the rationale items are not rebuilt when the client
        // data changes later.
        socFittingRationale.Items.AddToken(identifier);
      }

      // Initialization of fitting rationale hints
      lblFittingHints.Text = null;
    }

    protected override void OnActivate()
    {
      base.OnActivate();

      // register event handlers
      Session.Client.NodeChanged += PersonalDataChanged;
      Session.Client.LanguagePropertiesChanged += Client_LanguagePropertiesChanged;
      // The gender combo box handler depends on item order: index 0 is female and index 1 is male,
      // as built in PersonalDataChanged.
      cbxGender.SelectionChanged += cbxGender_SelectionChanged;
      cbxAgeGroup.SelectionChanged += cbxAgeGroup_SelectionChanged;
      ddmLanguage.ItemAddedToShortlist += ddmLanguage_ItemAddedToShortlist;
      ddmLanguage.ItemRemovedFromShortList += ddmLanguage_ItemRemovedFromShortlist;
      socExperienceLevel.SelectionChanged += socExperienceLevel_SelectionChanged;
      socFittingRationale.SelectionChanged += socFittingRationale_SelectionChanged;
      ApplicationStrings.LanguageChanged += ApplicationStrings_LanguageChanged;

      // Call event handler once to initialize data
      PersonalDataChanged(this, EventArgs.Empty);
      // Both description helpers read SelectedItem.Token.Value, so the experience level and
      // rationale lists need a selected item with a token once PersonalDataChanged has set the
      // indexes.
      SetClientExperienceLevelDescriptionToken();
      SetFittingRationaleDescriptionToken();

      // Subscribed last, so any selection change raised while the language control is filled above
      // never reaches ChangeLanguage.
      ddmLanguage.SelectionChanged += ddmLanguage_SelectionChanged;
    }

    protected override void OnDeactivate()
    {
      base.OnDeactivate();

      // unregister event handlers
      Session.Client.NodeChanged -= PersonalDataChanged;
      Session.Client.LanguagePropertiesChanged -= Client_LanguagePropertiesChanged;
      cbxGender.SelectionChanged -= cbxGender_SelectionChanged;
      cbxAgeGroup.SelectionChanged -= cbxAgeGroup_SelectionChanged;
      ddmLanguage.SelectionChanged -= ddmLanguage_SelectionChanged;
      ddmLanguage.ItemAddedToShortlist -= ddmLanguage_ItemAddedToShortlist;
      ddmLanguage.ItemRemovedFromShortList -= ddmLanguage_ItemRemovedFromShortlist;
      socExperienceLevel.SelectionChanged -= socExperienceLevel_SelectionChanged;
      socFittingRationale.SelectionChanged -= socFittingRationale_SelectionChanged;
      ApplicationStrings.LanguageChanged -= ApplicationStrings_LanguageChanged;
    }

    private void ApplicationStrings_LanguageChanged(object sender, LanguageChangedEventArgs e)
    {
      // Names are wrapped in a plain "{0}" token so they display unchanged; rebuilding them on
      // every language switch keeps the labels' tokens current.
      lblFirstName.Token = new Localization.Token("{0}", Session.Client.Data.FirstName);
			lblLastName.Token = new Localization.Token("{0}", Session.Client.Data.LastName);
      // A null or empty birth date shows the not-applicable token instead of an empty label.
      lblBirthDate.Token = string.IsNullOrEmpty(Session.Client.Data.DateOfBirth) ? Tokens.LBL_NOT_APPLICABLE : new Localization.Token("{0}", Session.Client.Data.DateOfBirth);
    }

    private void PersonalDataChanged(object sender, EventArgs e)
    {
      // Reuses the language handler, which ignores its arguments, to refresh the name and birth
      // date labels.
      ApplicationStrings_LanguageChanged(null, null);

      // gender
      if (Session.Client.Data.CanSetGender)
      {
        // choice
        cbxGender.Items.Clear();
        // Items are cleared and re-added on every refresh; female must stay first and male second
        // to match the indexes below and in cbxGender_SelectionChanged.
        cbxGender.Items.AddToken(Tokens.LBL_FEMALE);
        cbxGender.Items.AddToken(Tokens.LBL_MALE);

        cbxGender.Visible = true;
        lblGender.Visible = false;

        switch (Session.Client.Data.Gender)
        {
          case Gender.Female: cbxGender.SelectedIndex = 0; cbxGender.SelectedItemId = Tokens.LBL_FEMALE.Id; break;
          case Gender.Male: cbxGender.SelectedIndex = 1; cbxGender.SelectedItemId = Tokens.LBL_MALE.Id; break;
          // An unset or other gender leaves the combo box with nothing selected.
          default: cbxGender.SelectedIndex = -1; break;
        }
      }
      else
      {
        //label
        cbxGender.Visible = false;
        lblGender.Visible = true;

        switch (Session.Client.Data.Gender)
        {
          case Gender.Female: lblGender.Token = Tokens.LBL_FEMALE; break;
          case Gender.Male: lblGender.Token = Tokens.LBL_MALE; break;
          // With no known gender the read-only label shows nothing.
          default: lblGender.Token = null; break;
        }
      }

      // treatment age group
      if (cbxAgeGroup.Items.Count == 0)
      {
        // Filled only while the combo box is empty, so the list is built on the first refresh and
        // kept afterwards.
        foreach (var identifier in Session.Client.Data.AgeGroupList)
        {
          cbxAgeGroup.Items.AddToken(identifier);
        }
      }
      // Setting the index may raise SelectionChanged; cbxAgeGroup_SelectionChanged then sees an
      // equal index and does nothing.
      cbxAgeGroup.SelectedIndex = Session.Client.Data.AgeGroupIndex;

      // dialog language
      if (ddmLanguage.Items.Count == 0)
      {
        // Only an empty language control is filled here; later list changes arrive through
        // Client_LanguagePropertiesChanged.
        InitializeLanguages();
      }

      //fitting experience level
      if (Session.Client.Data.ExperienceLevelList.Count > 0)
      {
        var experienceLevel = Session.Client.Data.ExperienceLevelList;

        // Only tokens of items that already exist are replaced; no items are added. With 5 levels
        // and 3 items, items 0 to 2 get levels 0 to 2 and the rest are ignored.
        for (int index = 0; index < Math.Min(experienceLevel.Count, socExperienceLevel.Items.Count); index++)
        {
          socExperienceLevel.Items[index].Token = experienceLevel[index];
        }
      }

      socExperienceLevel.SelectedIndex = Session.Client.Data.GetExperienceLevelIndex();
      // Hints are joined line by line: with hints A, B and C the result is
      // MergeWithNewLine(MergeWithNewLine(A, B), C); with no hints the seed null stays and the
      // label is cleared.
      socFittingRationale.SelectedIndex = Session.Client.Data.GetFittingRationaleIndex();

      // fitting rationale hints
      lblFittingHints.Token = Session.Client.Data.FittingHints.Aggregate(
        (Localization.Token?)null,
        (current, token) => !current.HasValue
        ? token
        : Localization.Token.MergeWithNewLine(current.Value, token));
    }

    private void Client_LanguagePropertiesChanged(object sender, EventArgs e)
    {
      InitializeLanguages();
    }

    private void InitializeLanguages()
    {
      IClientData clientData = Session.Client.Data;

      var languageList = clientData.GetLanguageList();

      if (languageList.Count >= 1) // do not initialize if language list is empty!
      {
        // Passes the short and full lists together with the first entry of the language list.
        ddmLanguage.Initialize(clientData.LanguageListShort, clientData.LanguageListFull, languageList[0]);
      }
    }

    private void cbxGender_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Any other index, e.g. -1 with nothing selected, leaves the stored gender as it was, and
      // the hearing aids are only reset when the selection differs from the stored gender.
      Gender gender;
      switch (cbxGender.SelectedIndex)
      {
        case 0: gender = Gender.Female; break;
        case 1: gender = Gender.Male; break;
        default: return;
      }

      if (Session.Client.Data.Gender == gender)
      {
        return;
      }
      // The new gender is stored before the reset, so the reload sees it.
      Session.Client.Data.Gender = gender;

      // reload hearing aids, so that they match the new age category
      Session.TransactionManager.Data.Reset();
    }

    private void cbxAgeGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var data = Session.Client.Data;

      // only apply changes and reload hearing aids in the case of indeed changed selections
      // workaround for bug VISPRO-4791
      if (cbxAgeGroup.SelectedIndex != data.AgeGroupIndex)
      {
        Context.ShowWaitCursor(true);
        // Stored before the reset so the reloaded hearing aids see the new age group.
        data.AgeGroupIndex = cbxAgeGroup.SelectedIndex;

        // reload hearing aids, so that they match the new age category
        Session.TransactionManager.Data.Reset();
      }
    }

    private void ddmLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The token of the item that raised the event is passed on, not read back from the control.
      ChangeLanguage(e.Item.Token.Value);
    }

    private void ddmLanguage_ItemRemovedFromShortlist(object sender, SelectionChangedEventArgs e)
    {
      Session.Client.Data.RemoveLanguageFromShortlist(e.Item.Token.Value);
    }

    private void ddmLanguage_ItemAddedToShortlist(object sender, SelectionChangedEventArgs e)
    {
      Session.Client.Data.AddLanguageToShortlist(e.Item.Token.Value);
    }

    private void SetClientExperienceLevelDescriptionToken()
    {
      // The description is looked up by suffixing the selected level's id; an id "X" looks up
      // "XTEXT".
      lblExperienceLevelDescription.Token = Tokens.FromId(socExperienceLevel.SelectedItem.Token.Value.Id + "TEXT");
    }

    private void SetFittingRationaleDescriptionToken()
    {
      // Same lookup scheme with a different suffix: an id "X" looks up "X_DESCRIPTION".
      lblFittingRationaleDescription.Token = Tokens.FromId(socFittingRationale.SelectedItem.Token.Value.Id + "_DESCRIPTION");
    }

    #endregion

    #region Variables
    private readonly Gate _gate = new Gate();
    #endregion // Variables

  
}
}

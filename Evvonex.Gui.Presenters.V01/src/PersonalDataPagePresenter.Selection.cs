using Evvonex.Gui.BLFacade;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	internal partial class PersonalDataPagePresenter
	{
		/// <summary>
		/// Stores the chosen experience level; a level the data refuses puts the selection back.
		/// </summary>
		private void socExperienceLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var data = Session.Client.Data;
			if (socExperienceLevel.SelectedIndex < 0 || socExperienceLevel.SelectedIndex == data.GetExperienceLevelIndex())
			{
				return;
			}

			Context.ShowWaitCursor(true);
			if (!data.SetExperienceLevelIndex(socExperienceLevel.SelectedIndex, PersonalDataEditingConflictResolution.Discard))
			{
				socExperienceLevel.SelectedIndex = data.GetExperienceLevelIndex();
			}
			SetClientExperienceLevelDescriptionToken();

			// reload hearing aids, so that they match the new experience level
			Session.TransactionManager.Data.Reset();
		}

		/// <summary>
		/// Stores the chosen fitting rationale; a rationale the data refuses puts the selection
		/// back.
		/// </summary>
		private void socFittingRationale_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var data = Session.Client.Data;
			if (socFittingRationale.SelectedIndex < 0 || socFittingRationale.SelectedIndex == data.GetFittingRationaleIndex())
			{
				return;
			}

			Context.ShowWaitCursor(true);
			if (!data.SetFittingRationaleIndex(socFittingRationale.SelectedIndex, PersonalDataEditingConflictResolution.Discard))
			{
				socFittingRationale.SelectedIndex = data.GetFittingRationaleIndex();
			}
			SetFittingRationaleDescriptionToken();

			Session.TransactionManager.Data.Reset();
		}

		/// <summary>
		/// Makes the language chosen in the drop-down the client's first (dialog) language.
		/// </summary>
		private void ChangeLanguage(Localization.Token language)
		{
			var data = Session.Client.Data;
			var languages = data.GetLanguageList();
			if (languages.Count == 0 || languages[0].Equals(language))
			{
				return;
			}
			languages[0] = language;
			data.SetLanguageList(languages, PersonalDataEditingConflictResolution.Discard);
		}
	}
}

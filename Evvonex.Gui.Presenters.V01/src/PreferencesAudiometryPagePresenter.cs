/*
 * Preferences page for ABR corrections. It shows a grid of frequency/value pairs loaded from the
 * user preferences store. User edits are clamped to 0–30 and checked for empty cells, and the
 * pairs are written back on apply. After each edit and after a reset, Validated reports whether
 * every cell holds a value.
 */
using System;
using System.Collections.Generic;

using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

using Constants = Evvonex.Gui.Common.Constants;

namespace Evvonex.Gui.Presenters.V01
{
    public class PreferencesAudiometryPagePresenter : BasePreferencesPagePresenter
    {
        #region UI-Controlls

        /// <summary>
        /// Labels get their tokens only when all three are present.
        /// </summary>
        public ILabel lblAbrCorrection;
        public ILabel lblAbrCorrectionFrequencyUnit;
        public ILabel lblAbrCorrectionValueUnit;

        #endregion UI-Controlls

        /// <summary>
        /// Raised with false while any grid cell is empty, and with true otherwise.
        /// </summary>
        public event System.EventHandler<RemValidatedEventArgs> Validated;

        private RemGridPresenter _grdAbrCorrection;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            _grdAbrCorrection = PresenterProvider.CreateAndInitializePresenter<RemGridPresenter>(this, "grdAbrCorrection");
            if (_grdAbrCorrection != null)
            {
                // Input is limited to two digits plus tab and backspace, so typed values range
                // from 0 to 99 before clamping.
                _grdAbrCorrection.MaxChars = 2;
                _grdAbrCorrection.ValidChars = "0123456789\t\b";
                // The store is disposed right after the grid is configured with its stored pairs.
                using (NoahUserPreferences preferences = FacadeV01.GetDisposableNoahUserPreferencesStore())
                {
                    _grdAbrCorrection.Configure(preferences.GetAbrCorrections());
                }
                if (lblAbrCorrection != null && lblAbrCorrectionFrequencyUnit != null && lblAbrCorrectionValueUnit != null)
                {
                    lblAbrCorrection.Token = Gui.Common.Tokens.LBL_ABR_CORRECTIONS;
                    lblAbrCorrectionFrequencyUnit.Token = Gui.Common.Tokens.LBL_UNIT_HZ;
                    lblAbrCorrectionValueUnit.Token = Gui.Common.Tokens.LBL_UNIT_DB;
                }
            }
        }


        /// <summary>
        /// Copies only the values, in list order, into the grid, so rows are matched by position,
        /// not by frequency. An empty list leaves the grid unchanged.
        /// </summary>
        public void InitializeAbrCorrectionData(NoahUserPreferences noahUserPreferences)
        {
            List<KeyValuePair<int, int>> abrCorrections = noahUserPreferences.GetAbrCorrections();

            if (abrCorrections.Count > 0)
            {
                IList<double?> lstValues = new List<double?>();

                foreach (KeyValuePair<int, int> keyval in abrCorrections)
                    lstValues.Add(keyval.Value);

                _grdAbrCorrection.Values = lstValues;
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Edits are observed only while the page is active.
            if (_grdAbrCorrection != null)
                _grdAbrCorrection.ValueChanged += PreferenceAudiometryPagePresenter_ValueChanged;
        }

        protected override void OnDeactivate()
        {
            if (_grdAbrCorrection != null)
                _grdAbrCorrection.ValueChanged -= PreferenceAudiometryPagePresenter_ValueChanged;

            base.OnDeactivate();
        }

        public override void ResetToDefault()
        {
            base.ResetToDefault();

            using (NoahUserPreferences defaultSettings = new NoahUserPreferences(NoahUserPreferences.PreferencesType.Default))
            {
                // Resets only the ABR category on a default-preferences instance, then loads it
                // into the grid and redraws the grid before the instance is disposed.
                defaultSettings.ResetToDefault("ID_PREFERENCE_CATEGORY_ABR_NHL_CORRECTION");

                this.InitializeAbrCorrectionData(defaultSettings);

                _grdAbrCorrection.Update();
            }

            // A reset is always reported as valid.
            if (this.Validated != null)
                this.Validated(this, new RemValidatedEventArgs(true));
        }

        public override void ApplyChanges()
        {
            base.ApplyChanges();

            // The base changes are applied even when there is no grid.
            if (_grdAbrCorrection == null)
                return;

            List<KeyValuePair<int, int>> lstAbrSettings = new List<KeyValuePair<int, int>>();

            // Pairs rows by index: frequency i with value i. An empty cell is saved as 0, and
            // fractions are cut off by the cast. Example: 1000 Hz with an empty cell is saved as
            // (1000, 0).
            for (int i = 0; i < _grdAbrCorrection.Frequencies.Count; i++)
            {
                lstAbrSettings.Add(new KeyValuePair<int, int>((int)_grdAbrCorrection.Frequencies[i],
                    (int)(_grdAbrCorrection.Values[i] ?? 0)));
            }

            using (NoahUserPreferences preferencesEditor = FacadeV01.GetDisposableNoahUserPreferencesEditor())
            {
                preferencesEditor.SetAbrCorrections(lstAbrSettings);
            }
        }

        protected override string BandSetKey
        {
            get { return "Preferences"; }
        }

        protected override string PageName
        {
            get { return "PreferencesRationaleAudiometry"; }
        }

        private void PreferenceAudiometryPagePresenter_ValueChanged(object sender, RemValueChangedEventArgs e)
        {
            bool valid = true;

            int? value = e.Value;

            // Clamped into 0–30: 45 becomes 30. Null stays null, because comparisons with null are
            // false.
            if (value < 0)
                value = 0;

            if (value > 30)
                value = 30;

            UpdateAbrCorrectionValue(e.Frequency, value);

            // Validity covers every cell, not only the edited one.
            IList<double?> lstValue = _grdAbrCorrection.Values;

            //check for null values -> not valid
            foreach (double? dValue in lstValue)
                if (!dValue.HasValue)
                    valid = false;

            if (this.Validated != null)
                this.Validated(this, new RemValidatedEventArgs(valid));
        }

        private void UpdateAbrCorrectionValue(double frequency, int? value)
        {
            // The row is found by exact frequency match, and the grid is redrawn after the change.
            int index = _grdAbrCorrection.Frequencies.IndexOf(frequency);
            _grdAbrCorrection.Values[index] = value;
            _grdAbrCorrection.Update();
        }
    }
}

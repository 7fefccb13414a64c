/*
 * Mirrors the business-layer preferences manager as a list of single-group bands, one band for
 * each preference that offers a value id list, and keeps both sides in step. When the GUI changes
 * a group's selection, the value is written to the BL preference. When the BL changes a value or
 * its availability, the change is copied back into the group. Each such update raises
 * PreferenceChanged. In viewer mode, a fixed set of preference ids is also mapped onto the static
 * RuntimePreferences: all of them once at first load, and each one again when it changes. Every
 * band's Tag holds the BL preference it was built from; that preference stays subscribed until
 * DisposeList unhooks and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Bl.Preferencesmanager;
using Evvonex.Bl.Result;
using Evvonex.Common;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <summary>
    /// A named list type for bands; it adds no members of its own.
    /// </summary>
    internal class BandList : List<IBand>
    {
    }

    internal class PreferencesData : BaseData, IPreferencesEditorDataInternal
    {
        #region Embedded classes

        /// <summary>
        /// Remembers the last selected tab index for each state id. The dictionary is static, so
        /// every instance shares it, and Clear on any instance empties it for all of them.
        /// </summary>
        private class LastTabImpl : ILastTab
        {
            private static readonly Dictionary<string, int> _dict = new Dictionary<string, int>();

            #region ILastTab Members

            public int this[string state]
            {
                get
                {
                    // A null state logs a warning and reads as -1, and so does a state that was
                    // never stored. The setter silently ignores a null state.
                    if (state == null)
                    {
                        Log.Warning("FrameStatePresenter.SelectedIndex: {0}.StateId is not set.", GetType().Name);
                        return -1; // -1 = unknown state
                    }
                    return !_dict.ContainsKey(state) ? -1 : _dict[state];
                }
                set
                {
                    if (state != null)
                    {
                        _dict[state] = value;
                    }
                }
            }

            public void Clear()
            {
                _dict.Clear();
            }

            #endregion ILastTab Members
        }

        #endregion Embedded classes

        #region Construction and disposing

        /// <summary>
        /// The editor flag selects which preferences type NoahUserPreferences opens. The band list
        /// is built at once through LoadPreferences.
        /// </summary>
        internal PreferencesData(V01.SessionNode session, bool isEditor)
            : base(session)
        {
            IsEditor = isEditor;
            _noahUserPreferences = new V01.NoahUserPreferences(
                                               IsEditor
                                                   ? NoahUserPreferences.PreferencesType.Editor
                                                   : NoahUserPreferences.PreferencesType.Client);
            LoadPreferences();
        }

        public override string ToString()
        {
            // The suffix tells editor and viewer instances apart in logs.
            return base.ToString() + (IsEditor ? "_Editor" : "_Viewer");
        }

        protected override void DoDisposeManagedResources()
        {
            // The bands and their BL preferences are disposed before the preferences object whose
            // manager produced them.
            DisposeList();
            DisposeSafely(ref _noahUserPreferences);

            base.DoDisposeManagedResources();
        }

        #endregion // Construction and disposing

        public bool IsEditor { get; private set; }

        /// <summary>
        /// Each call rebuilds the bands from the BL. Only the first viewer load that finds
        /// RuntimePreferences uninitialized sets the flag and maps the initial runtime values.
        /// Later loads and editor instances skip that step, so runtime values change afterwards
        /// only through MapToRuntimePreferences when a preference changes.
        /// </summary>
        public void LoadPreferences()
        {
            DisposeList();
            BuildList();
            if (!IsEditor && !RuntimePreferences.IsInitialized)
            {
                RuntimePreferences.IsInitialized = true;
                MapInitialRuntimePreferences();
            }
        }

        #region Preferences lower level

        private EventHandler<PreferenceChangedEventArgs> _preferenceChanged;
        private NoahUserPreferences _noahUserPreferences;

        private IList<ISingleGroupBand> _preferences;
        private StringCollection _categories;
        /// <summary>
        /// Each instance has its own LastTabImpl, but the indices it stores live in that class's
        /// static dictionary.
        /// </summary>
        private readonly ILastTab _lastTab = new LastTabImpl();

        /// <summary>
        /// The list is built lazily on first read, and built again after DisposeList has cleared
        /// it.
        /// </summary>
        public IList<ISingleGroupBand> Preferences
        {
            get
            {
                ThrowIfDisposed();
                if (_preferences == null)
                {
                    BuildList();
                }
                return _preferences;
            }
        }

        /// <summary>
        /// A linear search over the bands; it returns the first band whose Id matches, or null.
        /// </summary>
        public ISingleGroupBand GetPreferenceById(String id)
        {
            foreach (var p in Preferences)
            {
                if (p.Id == id)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Nothing happens for an id that has no band. Otherwise every preference in every category
        /// is fetched; only the one whose id matches is reset. Every fetched preference, matching
        /// or not, is disposed in the finally block. The band's selection takes the default value.
        /// PreferenceChanged and the signalled runtime mapping run only if the default differs from
        /// the previous value.
        /// </summary>
        public void ResetToDefault(String id)
        {
            ISingleGroupBand preference = GetPreferenceById(id);
            if (preference == null)
            {
                return;
            }
            StringCollection ids = _noahUserPreferences.BlPreferencesManager.GetCategoryIdList();
            foreach (string p in ids)
            {
                using (var category = _noahUserPreferences.BlPreferencesManager.GetCategory(p))
                {
                    foreach (var i in category.GetPreferenceIdList())
                    {
                        Evvonex.Bl.Preferencesmanager.IPreference pref = category.GetPreference(i);
                        try
                        {
                            if (pref != null && id == i)
                            {
                                String oldValue = pref.GetValue();
                                pref.SetToDefault();
                                preference.Group.SelectedItemId = pref.GetValue();
                                if (pref.GetValue() != oldValue)
                                {
                                    OnPreferenceChanged(id);
                                    MapToRuntimePreferences(pref, true);
                                }
                            }
                        }
                        finally
                        {
                            if (pref != null)
                            {
                                pref.Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A value change coming from the BL is copied into the matching band only when the band's
        /// selection differs. An unchanged value therefore raises no PreferenceChanged.
        /// </summary>
        private void BlPreference_ValueChanged(object sender,
                                               Evvonex.Bl.Preferencesmanager.IPreference.ValueChangedEventArgs e)
        {
            ThrowIfDisposed();
            var preference = sender as Evvonex.Bl.Preferencesmanager.IPreference;
            if (preference != null)
            {
                using (GetUpdater())
                {
                    string prefid = preference.GetId();
                    foreach (var o in Preferences)
                    {
                        if (prefid == o.Id && o.Group.SelectedItemId != preference.GetValue())
                        {
                            ((SingleGroupBand) o).Group.SelectedItemId = preference.GetValue();
                            OnPreferenceChanged(o.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On an availability change, each item of the matching band is enabled according to
        /// whether its value id is available, and the whole group follows IsAvailable.
        /// PreferenceChanged is raised even if nothing actually changed.
        /// </summary>
        private void BlPreference_AvailabilityChanged(object sender, Evvonex.Bl.Preferencesmanager.IPreference.AvailabilityChangedEventArgs e)
        {
            ThrowIfDisposed();
            var preference = sender as Evvonex.Bl.Preferencesmanager.IPreference;
            if (preference != null)
            {
                using (GetUpdater())
                {
                    string prefid = preference.GetId();
                    foreach (var o in Preferences)
                    {
                        if (prefid == o.Id)
                        {
                            foreach (Item item in o.Group.Items)
                            {
                                item.IsEnabled = preference.IsValueIdAvailable(item.Id);
                            }
                            ((SingleGroupBand)o).Group.IsEnabled = preference.IsAvailable();
                            OnPreferenceChanged(o.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Events that arrive after disposal are ignored. Otherwise the group's current selection
        /// is pushed to the BL preference with the same id.
        /// </summary>
        private void Group_StateChanged(Object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            var group = (Group) sender;

            SetBlValue(group.Id);
        }

        #endregion // Preferences lower level

        #region IPreferencesEditorData Members

        /// <summary>
        /// The category ids are read once and cached; neither LoadPreferences nor BuildList
        /// refreshes this cache.
        /// </summary>
        public StringCollection Categories
        {
            get
            {
                if (_categories == null)
                {
                    _categories = _noahUserPreferences.BlPreferencesManager.GetCategoryIdList();
                }
                return _categories;
            }
        }

        public bool HasNewProgrammingDevice
        {
            get { return _noahUserPreferences.BlPreferencesManager.HasNewProgrammingDevice(); }
        }

        public bool HasHcpContactDetails
        {
            get { return _noahUserPreferences.HasHcpContactDetails; }
        }

        public bool HasAutoFit
        {
            get { return _noahUserPreferences.HasAutoFit; }
        }

        public ILastTab LastTab
        {
            get { return _lastTab; }
        }

        /// <summary>
        /// Explicit accessors store the handlers in _preferenceChanged, which OnPreferenceChanged
        /// invokes.
        /// </summary>
        public event EventHandler<PreferenceChangedEventArgs> PreferenceChanged
        {
            add { _preferenceChanged += value; }
            remove { _preferenceChanged -= value; }
        }

        #endregion IPreferencesEditorData Members

        #region IPreferencesData Members

        /// <summary>
        /// Commits the pending BL values, then clears the NoahUserPreferences cache.
        /// </summary>
        public void ApplyChanges()
        {
            _noahUserPreferences.BlPreferencesManager.Apply();
            _noahUserPreferences.ClearCache();
        }

        #endregion // IPreferencesData Members

        /// <summary>
        /// Handlers receive the id of the preference that changed; nothing is raised when no
        /// handler is attached.
        /// </summary>
        protected void OnPreferenceChanged(string id)
        {
            if (_preferenceChanged != null)
            {
                _preferenceChanged(this, new PreferenceChangedEventArgs(id));
            }
        }

        /// <summary>
        /// Any existing bands are disposed first, and the manager is updated before its categories
        /// are read. Preferences without a value id list get no band and are disposed in the
        /// finally block. For those that get a band, the reference is set to null after the band
        /// takes it as its Tag, so DisposeSafely leaves it alive.
        /// </summary>
        private void BuildList()
        {
            ThrowIfDisposed();
            if (_preferences != null)
            {
                DisposeList();
            }

            _noahUserPreferences.BlPreferencesManager.Update();

            _preferences = new List<ISingleGroupBand>();
            foreach (var category in _noahUserPreferences.BlPreferencesManager.GetCategoryIdList())
            {
                using (IPreferenceCategory preferences = _noahUserPreferences.BlPreferencesManager.GetCategory(category))
                {
                    foreach (var id in preferences.GetPreferenceIdList())
                    {
                        Evvonex.Bl.Preferencesmanager.IPreference preference = preferences.GetPreference(id);
                        try
                        {
                            if (preference.HasValueIdList())
                            {
                                var items = new StringCollection();
                                foreach (var v in preference.GetValueIdList())
                                {
                                    items.Add(v);
                                }

                                // The initial selection is set in the object initializer, before
                                // StateChanged is subscribed below, so this first assignment never
                                // reaches Group_StateChanged.
                                var group = new SingleGroupBand(new Group(id, string.Empty, true, items, true, false, ""))
                                                {
                                                    Group =
                                                    {
                                                        SelectedItemId
                                                            = preference.GetValue()
                                                    }
                                                };
                                foreach (Item item in group.Group.Items)
                                {
                                    item.IsEnabled = preference.IsValueIdAvailable(item.Id);
                                }
                                group.Group.StateChanged += Group_StateChanged;
                                group.Group.IsEnabled = preference.IsAvailable();

                                if (preference.HasAction())
                                {
                                    group.Group.PreferenceAction = new PreferenceAction(preference);
                                }

                                _preferences.Add(group);
                                preference.ValueChanged += BlPreference_ValueChanged;
                                preference.AvailabilityChanged += BlPreference_AvailabilityChanged;
                                group.Tag = preference;
                                // Ownership now rests with the band's Tag; clearing the local
                                // keeps the finally block from disposing a preference that is
                                // still in use.
                                preference = null;
                            }
                        }
                        finally
                        {
                            DisposeSafely(ref preference);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes BuildList for each band: it unhooks the group handler and both BL handlers, then
        /// disposes the BL preference held in Tag. Every band built by BuildList has that Tag set.
        /// </summary>
        private void DisposeList()
        {
            if (_preferences != null)
            {
                foreach (var o in _preferences)
                {
                    ((SingleGroupBand) o).Group.StateChanged -= Group_StateChanged;
                    var pref = (Evvonex.Bl.Preferencesmanager.IPreference) o.Tag;
                    pref.ValueChanged -= BlPreference_ValueChanged;
                    pref.AvailabilityChanged -= BlPreference_AvailabilityChanged;
                    pref.Dispose();
                }
                _preferences = null;
            }
        }

        /// <summary>
        /// Every band whose group id matches and whose selection differs from the BL value is
        /// written to the BL. Only after all the writes are done is the cache cleared once. The
        /// written preferences are then mapped to runtime values with signalling, and finally
        /// PreferenceChanged is raised for each id. If nothing differs, none of these steps run.
        /// This method reads _preferences directly, not through the lazy property.
        /// </summary>
        private void SetBlValue(String preferenceId)
        {
            var preferenceIds = new StringCollection();
            var preferences = new List<Evvonex.Bl.Preferencesmanager.IPreference>();
            foreach (var band in _preferences)
            {
                if (preferenceId == band.Group.Id)
                {
                    var blPreference = (Evvonex.Bl.Preferencesmanager.IPreference) band.Tag;
                    var group = ((SingleGroupBand) band).Group;
                    if (group != null && group.SelectedItemId != blPreference.GetValue())
                    {
                        blPreference.SetValue(group.SelectedItemId);
                        preferenceIds.Add(group.Id);
                        preferences.Add(blPreference);
                    }
                }
            }
            if (preferenceIds.Count > 0)
            {
                _noahUserPreferences.ClearCache();
                foreach (Evvonex.Bl.Preferencesmanager.IPreference p in preferences)
                {
                    MapToRuntimePreferences(p, true);
                }
                foreach (String id in preferenceIds)
                {
                    OnPreferenceChanged(id);
                }
            }
        }

        /// <summary>
        /// UIMode is set to FineTuning first, because the UI mode case in MapToRuntimePreferences
        /// accepts a new mode only while that value is present. Categories are walked in BL order,
        /// each preference id is matched to its band, and the mapping runs with signal false, so no
        /// change events fire.
        /// </summary>
        private void MapInitialRuntimePreferences()
        {
            if (IsEditor)
            {
                return;
            }
            RuntimePreferences.UIMode = UIMode.FineTuning;

            foreach (String category in _noahUserPreferences.BlPreferencesManager.GetCategoryIdList())
            {
                using (IPreferenceCategory preferences = _noahUserPreferences.BlPreferencesManager.GetCategory(category))
                {
                    foreach (var id in preferences.GetPreferenceIdList())
                    {
                        foreach (var band in _preferences)
                        {
                            if (id == band.Group.Id)
                            {
                                var blPreference = band.Tag as Evvonex.Bl.Preferencesmanager.IPreference;
                                if (blPreference != null)
                                {
                                    MapToRuntimePreferences(blPreference, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only viewer instances touch RuntimePreferences. Ids that are not listed below are
        /// ignored.
        /// </summary>
        private void MapToRuntimePreferences(Evvonex.Bl.Preferencesmanager.IPreference blPreference, bool signal)
        {
            if (IsEditor)
            {
                return;
            }
            String prefId = blPreference.GetId();

            switch (prefId)
            {
                // Unrecognized response values fall back to InputResponse. The runtime value and
                // its event change only when the type differs from the current one; the event also
                // requires signal.
                case "ID_PREFERENCE_RESPONSE_TYPE":
                    String blValue = blPreference.GetValue();
                    var type = ResponseType.InputResponse;
                    switch (blValue)
                    {
                        case "ID_PREFERENCE_VALUE_INSERTION_GAIN":
                            type = ResponseType.InsertionGain;
                            break;
                        case "ID_PREFERENCE_VALUE_INSITU_GAIN":
                            type = ResponseType.InSituGain;
                            break;
                        case "ID_PREFERENCE_VALUE_INSITU_SPL":
                            type = ResponseType.InSituSPL;
                            break;
                        case "ID_PREFERENCE_VALUE_TWOCC_GAIN":
                            type = ResponseType.TwoCcGain;
                            break;
                        case "ID_PREFERENCE_VALUE_TWOCC_OUTPUT":
                            type = ResponseType.TwoCcSPL;
                            break;
                    }

                    if (RuntimePreferences.GraphResponseType != type)
                    {
                        RuntimePreferences.GraphResponseType = type;
                        if (signal)
                        {
                            RuntimePreferences.OnGraphResponseTypeChanged();
                        }
                    }
                    break;

                case "ID_PREFERENCE_DISPLAY_TARGET_CURVES":
                    {
                        // Only "ID_PREFERENCE_VALUE_ON" means true; any other value means false.
                        bool value = blPreference.GetValue() == "ID_PREFERENCE_VALUE_ON";

                        if (RuntimePreferences.DisplayTargetCurves != value)
                        {
                            RuntimePreferences.DisplayTargetCurves = value;
                            if (signal)
                            {
                                RuntimePreferences.OnDisplayTargetCurvesChanged();
                            }
                        }
                        break;
                    }

                case "ID_PREFERENCE_DISPLAY_SPLOGRAM":
                    {
                        // Same on/off rule as above. The change event fires only when the value
                        // differs and signal is set.
                        bool value = blPreference.GetValue() == "ID_PREFERENCE_VALUE_ON";
                        if (RuntimePreferences.DisplaySPLogram != value)
                        {
                            RuntimePreferences.DisplaySPLogram = value;
                            if (signal)
                            {
                                RuntimePreferences.OnDisplaySPLogramChanged();
                            }
                        }
                        break;
                    }
                // Unrecognized values give Amplification. This value is always assigned, and no
                // change event is raised, whatever signal says.
                case "ID_PREFERENCE_STARTUP_FINETUNING_SCREEN":
                    {
                        TuningType value = TuningType.Amplification;
                        switch (blPreference.GetValue())
                        {
                            case "ID_PREFERENCE_LEVEL1_BASIC":
                                value = TuningType.Level1Basic;
                                break;
                            case "ID_PREFERENCE_LEVEL2_INTERMEDIATE":
                                value = TuningType.Level2Intermediate;
                                break;
                            case "ID_PREFERENCE_LEVEL3_ADVANCED":
                                value = TuningType.Level3Advanced;
                                break;
                        }
                        RuntimePreferences.AmplificationTuningType = value;
                        break;
                    }
                // The mode is applied only while UIMode is still FineTuning. For example, the
                // initial mapping sets FineTuning, and a value of EASYFIT then gives EasyFit. A
                // later change to STANDARD finds EasyFit already set and leaves it as it is.
                // Unrecognized values give Standard.
                case "ID_PREFERENCE_UI_MODE":
                    {
                        var value = UIMode.Standard;
                        switch (blPreference.GetValue())
                        {
                            case "ID_PREFERENCE_VALUE_UI_MODE_STANDARD":
                                value = UIMode.Standard;
                                break;
                            case "ID_PREFERENCE_VALUE_UI_MODE_EASYFIT":
                                value = UIMode.EasyFit;
                                break;
                        }
                        if (RuntimePreferences.UIMode == UIMode.FineTuning)
                        {
                            RuntimePreferences.UIMode = value;
                            if (signal)
                            {
                                RuntimePreferences.OnUIModeChanged();
                            }
                        }
                    }
                    break;
            }
        }
    }
}

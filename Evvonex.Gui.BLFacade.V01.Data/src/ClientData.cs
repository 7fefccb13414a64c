/*
 * Adapts the business layer's private personal data editor for the GUI. It reads and writes a
 * client's gender, age group, languages, experience level and fitting rationale, turning enum
 * values and language ids into display tokens and list indexes. The editor is fetched on first use
 * and shared by every member, and its change events are forwarded as this object's change
 * notifications. Language tokens are cached in two mirror dictionaries that are built when first
 * needed and dropped whenever language properties change. Writes run inside a GetUpdater scope and
 * report failure either by exception or by a returned result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

using Evvonex.Audiology;
using Evvonex.Verification;
using Evvonex.Localization;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Bl.Base;
using Evvonex.Basetype;
using Gui=Evvonex.Gui.BLFacade;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class ClientData : BaseData, IClientData
    {

        #region Attributes

        /// <summary>
        /// Maps each business-layer language id to its display token. It is built together with
        /// _languagesByToken by InitializeLanguages and is null until first use or after a
        /// language-properties change.
        /// </summary>
        private IDictionary<string, Token> _languagesById;
        /// <summary>
        /// Reverse of _languagesById, used to turn a token chosen in the GUI back into the id the
        /// editor expects; a token resolves only if it came from the current cache.
        /// </summary>
        private IDictionary<Token, string> _languagesByToken;

        /// <summary>
        /// Backing field of BlPrivatePersonalDataEditor; read it through that property so the
        /// editor is fetched on first use.
        /// </summary>
        private IPrivatePersonalDataEditor _blPrivatePersonalDataEditor;

        #endregion

        #region Constructor

        /// <param name="session"></param>
        internal ClientData(SessionNode session)
            : base(session)
        {
            // The first access to BlPrivatePersonalDataEditor happens here and fetches the editor
            // from BlClientDataEditor. Four of the five events share one handler that raises
            // Changed; language property changes get their own handler because the cached language
            // tokens must be dropped first.
            BlPrivatePersonalDataEditor.AgeGroupChanged += new EventHandler(BlPrivatePersonalDataEditor_Changed);
            BlPrivatePersonalDataEditor.LanguagePropertiesChanged += new EventHandler(PrivatePersonalDataEditor_LanguagePropertiesChanged);
            BlPrivatePersonalDataEditor.ClientExperienceLevelChanged += new EventHandler(BlPrivatePersonalDataEditor_Changed);
            BlPrivatePersonalDataEditor.FittingRationaleChanged += new EventHandler(BlPrivatePersonalDataEditor_Changed);
            BlPrivatePersonalDataEditor.GenderChanged += new EventHandler(BlPrivatePersonalDataEditor_Changed);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Disposes all managed resources.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            // Handlers are detached before the editor is disposed. A new EventHandler built from
            // the same instance method compares equal to the subscribed delegate, so each -=
            // removes the handler added in the constructor.
            BlPrivatePersonalDataEditor.AgeGroupChanged -= new EventHandler(BlPrivatePersonalDataEditor_Changed);
            BlPrivatePersonalDataEditor.LanguagePropertiesChanged -= new EventHandler(PrivatePersonalDataEditor_LanguagePropertiesChanged);
            BlPrivatePersonalDataEditor.ClientExperienceLevelChanged -= new EventHandler(BlPrivatePersonalDataEditor_Changed);
            BlPrivatePersonalDataEditor.FittingRationaleChanged -= new EventHandler(BlPrivatePersonalDataEditor_Changed);
            BlPrivatePersonalDataEditor.GenderChanged -= new EventHandler(BlPrivatePersonalDataEditor_Changed);

            // The editor is released only after all handlers are removed, and the base class then
            // disposes its own resources.
            DisposeSafely(ref _blPrivatePersonalDataEditor);

            base.DoDisposeManagedResources();
        }

        #endregion

        #region IClientData

        public string FirstName
        {
            get
            {
                return this.BlPrivatePersonalDataEditor.GetFirstName();
            }
        }

        public string LastName
        {
            get
            {
                return this.BlPrivatePersonalDataEditor.GetLastName();
            }
        }

        public Evvonex.Gui.BLFacade.Gender Gender
        {
            get
            {
                return this.BlPrivatePersonalDataEditor.GetGender();
            }
            set
            {
                // Assigning the current value does nothing. Otherwise the setter throws
                // ApplicationException in two cases: when CanSetGender is false (succeeded stays
                // false and SetGender is never called), and when SetGender returns false.
                if (value != this.Gender)
                {
                    var succeeded = false;
                    if (this.CanSetGender)
                    {
                        // SetGender runs inside the GetUpdater scope, which is disposed as soon as
                        // the call returns, even if it throws.
                        using (this.GetUpdater())
                        {
                            succeeded = this.BlPrivatePersonalDataEditor.SetGender(value);
                        }
                    }
                    if (!succeeded)
                    {
                        throw new ApplicationException("ClientData.Gender.set(): failed!");
                    }
                }
            }
        }

        public bool CanSetGender
        {
            get
            {
                return this.BlPrivatePersonalDataEditor.CanSetGender();
            }
        }

        public string DateOfBirth
        {
            get
            {
                return Convert.Date(BlPrivatePersonalDataEditor.GetDateOfBirth());
            }
        }

        private IList<EAgeGroup> AgeGroups
        {
            get
            {
                // The cast works because Enum.GetValues returns an array of the enum type, and
                // arrays implement IList<T>. The values are ordered by underlying value, and that
                // order defines the indexes used by AgeGroupIndex and AgeGroupList.
                return (IList<EAgeGroup>)Enum.GetValues(typeof(EAgeGroup));
            }
        }

        public IList<Token> AgeGroupList
        {
            get
            {
                // Builds one token per age group in AgeGroups order, so a GUI selection index can
                // be passed straight to AgeGroupIndex.
                List<Token> ageGroups = new List<Token>();
                foreach (AgeGroup item in this.AgeGroups)
                {
                    ageGroups.Add(Evvonex.Gui.BLFacade.TranslationHelper.GetToken(Enum.GetName(typeof(AgeGroup), item)));
                }
                return ageGroups;
            }
        }

        public int AgeGroupIndex
        {
            get
            {
                // Returns -1 when the editor's age group is not among the enum values.
                return this.AgeGroups.IndexOf(this.BlPrivatePersonalDataEditor.GetAgeGroup());
            }
            set
            {
                // Only a changed index reaches the editor. The value indexes AgeGroups, so 2
                // selects the third value in underlying-value order, and an index outside that
                // range throws before SetAgeGroup is called. A false result from SetAgeGroup
                // throws ApplicationException inside the updater scope.
                if (value != this.AgeGroupIndex)
                {
                    using (this.GetUpdater())
                    {
                        if (!this.BlPrivatePersonalDataEditor.SetAgeGroup(this.AgeGroups[value]))
                        {
                            throw new ApplicationException("ClientData.AgeGroupIndex.set(): failed!");
                        }
                    }
                }
            }
        }

        public bool HasAgeGroupChangedSinceTheLastSessionOpening
        {
            get
            {
                return BlPrivatePersonalDataEditor.HasAgeGroupChangedSinceTheLastSessionOpening();
            }
        }

        public IList<Token> LanguageListShort
        {
            get
            {
                List<Token> ll = new List<Token>();
                // Each id in the editor's shortlist is converted through the cached LanguagesById
                // map, keeping the editor's order.
                foreach (string id in this.BlPrivatePersonalDataEditor.GetPreferredLanguageShortlist())
                {
                    ll.Add(this.LanguagesById[id]);
                }

                return ll;
            }
        }

        public ICollection<Token> LanguageListFull
        {
            get
            {
                // Returns the display token of every known language, including any bracketed
                // property suffix.
                return LanguagesByToken.Keys;
            }
        }

        public IDictionary<int, Token> GetLanguageList()
        {
            // Keys are positions: the first language gets key 0 because ll.Count is 0 at that
            // point, so three client languages give keys 0, 1 and 2 in the editor's order.
            // SetLanguageList compares against this same keying.
            Dictionary2<int, Token> ll = new Dictionary2<int, Token>();
            foreach (string id in BlPrivatePersonalDataEditor.GetClientLanguages())
            {
                ll.Add(ll.Count, this.LanguagesById[id]);
            }
            return ll;
        }

        public PersonalDataEditingConflict SetLanguageList(IDictionary<int, Token> newLanguageList, PersonalDataEditingConflictResolution resolution)
        {
            IDictionary<int, Token> oldLanguageList = GetLanguageList();

            // When both lists have the same count and each old position holds the same token
            // (compared with !=) in the new list, nothing is written and Resolved is returned. For
            // example, old {0: A, 1: B} against new {0: A, 1: B} returns at once, while new {0: B,
            // 1: A} goes on to the write.
            if (oldLanguageList.Count.Equals(newLanguageList.Count))
            {
                bool equal = true;

                foreach (KeyValuePair<int, Token> kv in oldLanguageList)
                {
                    if (kv.Value != newLanguageList[kv.Key])
                    {
                        equal = false;
                    }
                }

                // equal language list, no changes required
                if (equal)
                {
                    return PersonalDataEditingConflict.Resolved;
                }
            }

            // The new list's tokens are mapped back to ids in the order its Values enumerate. The
            // whole list then replaces the client languages in one SetClientLanguages call, and
            // the resulting conflict value is returned to the caller.
            StringCollection ll = new StringCollection();
            foreach (Token item in newLanguageList.Values)
            {
                ll.Add(this.LanguagesByToken[item]);
            }

            using (this.GetUpdater())
            {
                return BlPrivatePersonalDataEditor.SetClientLanguages(ll, resolution);
            }
        }

        public void AddLanguageToShortlist(Token item)
        {
            // The token must come from LanguageListFull or LanguageListShort, since only cached
            // tokens map back to an id. Unlike the setters, these shortlist calls run outside
            // GetUpdater.
            this.BlPrivatePersonalDataEditor.AddPreferredLanguageToShortlist(this.LanguagesByToken[item]);
        }

        public void RemoveLanguageFromShortlist(Token item)
        {
            this.BlPrivatePersonalDataEditor.RemovePreferredLanguageFromShortlist(this.LanguagesByToken[item]);
        }

        /// <summary>
        /// Raised after the language caches are cleared, so handlers that read language lists get
        /// rebuilt tokens.
        /// </summary>
        public event EventHandler LanguagePropertiesChanged;

        private IDictionary<string, Token> LanguagesById
        {
            get
            {
                // Every access goes through InitializeLanguages, so the maps are rebuilt on demand
                // after a reset.
                this.InitializeLanguages();
                return this._languagesById;
            }
        }

        private IDictionary<Token, string> LanguagesByToken
        {
            get
            {
                this.InitializeLanguages();
                return this._languagesByToken;
            }
        }

        private void InitializeLanguages()
        {
            // Both maps are rebuilt together if either is missing, keeping them mirrors because
            // lookups go both ways. Each id from GetAllLanguages becomes a token. When the id has
            // a non-empty Default language property, the token becomes the composite "{0} [{1}]":
            // the language token followed by the property token in brackets.
            if (this._languagesById == null || this._languagesByToken == null)
            {
                this._languagesById = new Dictionary2<string, Token>();
                this._languagesByToken = new Dictionary2<Token, string>();
                foreach (string id in this.BlPrivatePersonalDataEditor.GetAllLanguages())
                {
                    Token token = Evvonex.Gui.BLFacade.TranslationHelper.GetToken(id);
                    string propertyToken = this.BlPrivatePersonalDataEditor.GetLanguageProperty(id, ELanguagePropertyType.Default);

                    if (!string.IsNullOrEmpty(propertyToken))
                    {
                        token = new Token("{0} [{1}]", token, Evvonex.Gui.BLFacade.TranslationHelper.GetToken(propertyToken));
                    }

                    this._languagesById.Add(id, token);
                    this._languagesByToken.Add(token, id);
                }
            }
        }

        #endregion

        #region private event methods

        private void PrivatePersonalDataEditor_LanguagePropertiesChanged(object sender, EventArgs e)
        {
            // Clearing both maps first makes the next LanguagesById or LanguagesByToken access
            // rebuild them with the new properties. The event is then raised inside an updater
            // scope, and only if it has subscribers.
            this._languagesById = null;
            this._languagesByToken = null;
            using (this.GetUpdater())
            {
                if (this.LanguagePropertiesChanged != null)
                {
                    this.LanguagePropertiesChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region IClientRecord

        private IList<EExperienceLevel> ExperienceLevels
        {
            get
            {
                // Uses the same enum-array cast as AgeGroups. The positions used by
                // ExperienceLevelList, GetExperienceLevelIndex and SetExperienceLevelIndex all
                // refer to this order.
                return (IList<EExperienceLevel>)Enum.GetValues(typeof(EExperienceLevel));
            }
        }

        public IList<Token> ExperienceLevelList
        {
            get
            {
                List<Token> experiences = new List<Token>();
                foreach (EExperienceLevel item in this.ExperienceLevels)
                {
                    experiences.Add(Evvonex.Gui.BLFacade.TranslationHelper.GetToken(Enum.GetName(typeof(ExperienceLevel), item)));
                }
                return experiences;
            }
        }

        public int GetExperienceLevelIndex()
        {
            // Returns -1 when the editor's experience level is not among the enum values.
            return this.ExperienceLevels.IndexOf(this.BlPrivatePersonalDataEditor.GetClientExperienceLevel());
        }

        /// <summary>
        /// Returns true without calling the editor when the index is already current. Otherwise it
        /// returns true only when SetClientExperienceLevel reports Resolved; any other conflict
        /// gives false rather than an exception, unlike the Gender and AgeGroupIndex setters.
        /// </summary>
        public bool SetExperienceLevelIndex(int index, PersonalDataEditingConflictResolution resolution)
        {
            bool succeeded = true;
            if (index != this.GetExperienceLevelIndex())
            {
                EPersonalDataEditingConflict result;
                using (this.GetUpdater())
                {
                    result = this.BlPrivatePersonalDataEditor.SetClientExperienceLevel(this.ExperienceLevels[index], resolution);
                    succeeded = result == EPersonalDataEditingConflict.Resolved;
                }
            }
            return succeeded;
        }

        private IList<EFittingRationalId> FittingRationales
        {
            get
            {
                // Unlike the enum-based lists, this holds only the rationales the editor reports
                // as supported, queried by count and then by position on every access. Indexes
                // therefore follow the editor's current order.
                List<EFittingRationalId> results = new List<EFittingRationalId>();
                for (int i = 0, n = BlPrivatePersonalDataEditor.GetSupportedFittingRationaleCount(); i < n; i++)
                {
                    results.Add(BlPrivatePersonalDataEditor.GetSupportedFittingRationale(i));
                }
                return results;
            }
        }

        public IList<Token> FittingRationaleList
        {
            get
            {
                List<Token> rationales = new List<Token>();
                foreach (EFittingRationalId item in this.FittingRationales)
                {
                    rationales.Add(Evvonex.Gui.BLFacade.TranslationHelper.GetToken(Enum.GetName(typeof(FittingRationale), item)));
                }
                return rationales;
            }
        }

        public int GetFittingRationaleIndex()
        {
            // Returns -1 when the current rationale is not in the supported list.
            return this.FittingRationales.IndexOf(this.BlPrivatePersonalDataEditor.GetFittingRationale());
        }

        public bool SetFittingRationaleIndex(int index, PersonalDataEditingConflictResolution resolution)
        {
            bool succeeded = true;
            // Follows the same pattern as SetExperienceLevelIndex: an unchanged index returns
            // true, otherwise the result is true only on Resolved.
            if (index != this.GetFittingRationaleIndex())
            {
                EPersonalDataEditingConflict result;
                using (this.GetUpdater())
                {
                    result = this.BlPrivatePersonalDataEditor.SetFittingRationale(this.FittingRationales[index], resolution);
                    succeeded = result == EPersonalDataEditingConflict.Resolved;
                }
            }
            return succeeded;
        }

        public IList<Evvonex.Localization.Token> FittingHints
        {
            get
            {
                // Hints come from BlClientDataEditor rather than the private editor; each hint
                // string is turned into a token, in the order returned.
                return (from string hint in BlClientDataEditor.GetFittingHints()
                        select Evvonex.Gui.BLFacade.TranslationHelper.GetToken(hint)).ToList();
            }
        }

        private IPrivatePersonalDataEditor BlPrivatePersonalDataEditor
        {
            get
            {
                // Fetched once from BlClientDataEditor and then reused. Every other member goes
                // through this property, so the first access, from the constructor, creates it.
                if (_blPrivatePersonalDataEditor == null)
                {
                    _blPrivatePersonalDataEditor = BlClientDataEditor.GetPrivatePersonalDataEditor();
                }
                return _blPrivatePersonalDataEditor;
            }
        }

        /// <summary>
        /// Shared by the age group, experience level, fitting rationale and gender events; language
        /// property changes use their own handler.
        /// </summary>
        private void BlPrivatePersonalDataEditor_Changed(object sender, EventArgs e)
        {
            RaiseChanged();
        }
        #endregion
    }
}

/*
 * Adapts the business-layer lifestyle editor to the GUI. A category is chosen by index. Its
 * subcategories, and then the chosen subcategory's criteria, are exposed as single-group bands
 * whose StateChanged events write the user's choices back to the editor. The caches are rebuilt
 * top-down: SetSelectedCategory drops the category and bands, GetSubcategories rebuilds the
 * subcategory band, and GetSelectedCriterionList builds criterion bands only once that band
 * exists. Selection changes clear the cached resulting listening situation id and raise
 * ResultingClsChanged, while edits to the user's priority list clear the id list and raise
 * UserLifestylesChanged. MustAskForResolution must be read before Apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Localization;


namespace Evvonex.Gui.BLFacade.V01.Data
{
	/// <summary>
	/// Implementation of the LifestyleData
	/// </summary>
	internal class LifestyleData : BaseData, ILifestyleData
	{
		#region member variables

		/// <summary>
		/// Backing delegates for the custom event accessors below, which keep each handler
		/// registered at most once.
		/// </summary>
		private EventHandler _userLifestylesChanged = null;
		private EventHandler _resultingClsChanged = null;

		/// <summary>
		/// Consequence stored by MustAskForResolution; while it is a_NONE, Apply throws.
		/// </summary>
		private ELifestyleEditingConsequence _consequence = ELifestyleEditingConsequence.a_NONE;

		/// <summary>
		/// Created lazily through BlLifestyleEditor and disposed together with this object.
		/// </summary>
		private ILifestyleEditor _blLifestyleEditor = null;
		private StringCollection _categoryIdList = null;
		/// <summary>
		/// Index into CategoryIdList of the current category; starting at -1 means the first
		/// SetSelectedCategory call always reaches the editor.
		/// </summary>
		private int _lastCategoryIndex = -1;

		/// <summary>
		/// When null, GetSubcategories fetches the editor's selected category again and rebuilds
		/// the subcategory band.
		/// </summary>
		private ICategory _blCategory = null;
		private SingleGroupBand _subcategoriesBand = null;
		private ISubCategory _blSubcategory = null;
		/// <summary>
		/// When null, the next GetSelectedCriterionList call rebuilds the criterion bands.
		/// </summary>
		private List<ISingleGroupBand> _criterionBandList = null;

		private string _resultingClsId = null;

		/// <summary>
		/// Cached priority list of the user's listening situation ids; the index parameters of the
		/// user-lifestyle methods are positions in this list.
		/// </summary>
		private StringCollection _userClsIdList = null;

		#endregion

		#region construction / disposal

		internal LifestyleData(SessionNode session) : base(session)
		{
		}
		#endregion

		#region BaseData

		protected override void DoDisposeManagedResources()
		{
			TryDispose(ref _blLifestyleEditor);
			TryDispose(ref _blCategory);
			TryDispose(ref _blSubcategory);

			base.DoDisposeManagedResources();
		}
		#endregion

		#region ILifestyleData

		public bool IsAvailable { get { return BlClientDataEditor.HasLifestyleEditor(); } }

		public IList<Token> CategoryList
		{
			get
			{
				string text = "LifestyleData.CategoryList  <= ";
				var result = new List<Token>();
				foreach (string id in CategoryIdList)
				{
					Token token = TranslationHelper.GetToken(id);
					result.Add(token);
					text += token.Text + ", ";
				}

				Log.DebugDump(text);
				return result;
			}
		}
		/// <summary>
		/// Selecting the current index again returns true without calling the editor. Otherwise the
		/// cached category and bands are dropped so that GetSubcategories and
		/// GetSelectedCriterionList rebuild them for the new category.
		/// </summary>
		public bool SetSelectedCategory(int categoryIndex)
		{
			using (Performance.Logger logger = Performance.Log("LifestyleData.SetSelectedCategory( {0} )", categoryIndex))
			{
				if (categoryIndex == _lastCategoryIndex)
				{
					return true;
				}

				_lastCategoryIndex = categoryIndex;

				TryDispose(ref _blCategory);
				_subcategoriesBand = null;
				_criterionBandList = null;

				bool result = BlLifestyleEditor.SetSelectedCategory(CategoryIdList[categoryIndex]);
				// Listeners are notified and the caches cleared whatever the editor returned.
				OnResultingClsChanged();
				logger.Message += string.Format("  <= {0} ({1})", result, CategoryIdList[categoryIndex]);
				return result;
			}
		}

		public ISingleGroupBand GetSubcategories()
		{
			using (Performance.Log(Log.TraceLevel.Details, "LifestyleData.GetSubcategories()"))
			{
				// After a category switch, the new selected category is fetched and the old band
				// is unhooked, so its events no longer write into the new category.
				if (_blCategory == null)
				{
					_blCategory = BlLifestyleEditor.GetSelectedCategory();
					if (_subcategoriesBand != null)
					{
						_subcategoriesBand.Group.StateChanged -= SubcategoryBand_StateChanged;
						_subcategoriesBand = null;
					}
				}

				if (_subcategoriesBand == null)
				{
					// The group's id is the category id and its items are subcategory ids; reading
					// subcategoryIds[0] below requires at least one subcategory when none is
					// selected.
					StringCollection subcategoryIds = _blCategory.GetSubCategoryIdList();

					_subcategoriesBand = new SingleGroupBand(
						new Group(
							CategoryIdList[_lastCategoryIndex],
							string.Empty,
							false,
							subcategoryIds,
							true,
							false,
							string.Empty)
				);

					ISubCategory selectedSubcategory = _blCategory.GetSelectedSubCategory();
					try
					{
						// With no subcategory selected yet, the first one is selected in the
						// editor so the band always shows a selection.
						if (selectedSubcategory == null)
						{
							_blCategory.SetSelectedSubCategory(subcategoryIds[0]);

							selectedSubcategory = _blCategory.GetSelectedSubCategory();
						}

						_subcategoriesBand.Group.SelectedItemId = selectedSubcategory.GetId();

						// Hooked after the initial SelectedItemId is assigned, so that assignment
						// is not routed through SubcategoryBand_StateChanged.
						_subcategoriesBand.Group.StateChanged += SubcategoryBand_StateChanged;

						Log.DebugDump(_subcategoriesBand.Group.ToString());
					}
					finally
					{
						// This handle serves only to read the id; BuildCriterionBandList fetches
						// and keeps its own.
						TryDispose(ref selectedSubcategory);
					}
				}

				return _subcategoriesBand;
			}
		}

		/// <summary>
		/// Writes the user's subcategory choice to the category, then unhooks and discards the
		/// criterion bands, because they belong to the previous subcategory.
		/// </summary>
		private void SubcategoryBand_StateChanged(object sender, EventArgs e)
		{
			using (Performance.Logger logger = Performance.Log("LifestyleData.SubcategoryBand_StateChanged"))
			{
				string id = _subcategoriesBand.Group.SelectedItemId;
				bool result = _blCategory.SetSelectedSubCategory(id);

				CleanCriterionBandList();
				OnResultingClsChanged();

				logger.Message += string.Format("  [subcategory {0} set <= {1}]", id, result);
			}
		}

		/// <summary>
		/// Returns null until GetSubcategories has built the subcategory band; otherwise builds
		/// bands from the currently selected subcategory, which BuildCriterionBandList then owns.
		/// </summary>
		public List<ISingleGroupBand> GetSelectedCriterionList()
		{
			using (Performance.Log("LifestyleData.GetSelectedCriterionList()"))
			{
				if (_criterionBandList == null && _subcategoriesBand != null)
				{
					BuildCriterionBandList(_blCategory.GetSelectedSubCategory());
				}

				return _criterionBandList;
			}
		}

		public string ResultingClsId
		{
			get
			{
				if (_resultingClsId == null)
				{
					using (Performance.Logger logger = Performance.Log(Log.TraceLevel.Details, "LifestyleData.ResultingClsId()"))
					{
						_resultingClsId = BlLifestyleEditor.GetResultingListeningSituationId();
						logger.Message += string.Format("  <= {0}", _resultingClsId);
					}
				}

				return _resultingClsId;
			}
		}
		public Token ResultingClsDescription { get { return TranslationHelper.GetToken(ResultingClsId); } }

		#region user lifestyles

		/// <summary>
		/// Loaded on demand; OnUserLifestylesChanged clears it, so positions match the editor again
		/// after an add, delete or move.
		/// </summary>
		public StringCollection UserClsIdList
		{
			get
			{
				if (_userClsIdList == null)
				{
					_userClsIdList = BlLifestyleEditor.GetListeningSituationIdList();
				}

				return _userClsIdList;
			}
		}

		public int UserClsMaxCount { get { return BlLifestyleEditor.GetPriorityCount(); } }
		public int UserClsNoteMaxLength { get { return BlLifestyleEditor.GetMaxNoteLength(); } }

		public bool CanAddResultingCls { get { return BlLifestyleEditor.CanAddResultingListeningSituation(); } }
		public bool AddResultingCls()
		{
			using (Performance.Logger logger = Performance.Log("LifestyleData.AddResultingCls()"))
			{
				// Adds with an empty note; listeners are notified even when the add fails.
				bool result = BlLifestyleEditor.AddResultingListeningSituation(string.Empty);
				OnUserLifestylesChanged();
				logger.Message += "  <= " + result;
				return result;
			}
		}

		public string GetUserClsNote(int index)
		{
			string id = UserClsIdList[index];
			return BlLifestyleEditor.GetListeningSituationNote(id);
		}
		public bool SetUserClsNote(int index, string note)
		{
			string id = UserClsIdList[index];
			return BlLifestyleEditor.SetListeningSituationNote(id, note);
		}

		public Token GetUserClsDescription(int index)
		{
			string id = UserClsIdList[index];
			return TranslationHelper.GetToken(id);
		}

		/// <summary>
		/// Unlike the note methods, delete and move pass positions straight to the editor; the
		/// id-list cache is cleared afterwards.
		/// </summary>
		public bool DeleteUserCls(int index)
		{
			bool result = BlLifestyleEditor.DeleteListeningSituation(index);
			OnUserLifestylesChanged();
			return result;
		}
		public bool MoveUserCls(int sourceIndex, int destinationIndex)
		{
			bool result = BlLifestyleEditor.MovePriority(sourceIndex, destinationIndex);
			OnUserLifestylesChanged();
			return result;
		}
		#endregion

		#region resolution

		/// <summary>
		/// Reading this has side effects: it stores the editor's consequence for Apply and returns
		/// true only for a_RESULTING. An a_PROGRAM consequence is discarded at once inside an
		/// updater scope and reset to a_NONE, so a following Apply throws, as it also does after an
		/// a_NONE result.
		/// </summary>
		public bool MustAskForResolution
		{
			get
			{
				_consequence = BlLifestyleEditor.GetConsequence();

				bool result = (_consequence == ELifestyleEditingConsequence.a_RESULTING);
				Log.DebugDetails("LifestyleData.MustAskForInitialFit  <= {0}", result);

				if (_consequence == ELifestyleEditingConsequence.a_PROGRAM)
				{
					using(var up = GetUpdater())
					{
						BlLifestyleEditor.ApplyResolution(ELifestyleEditingResolution.a_DISCARD);
					}
					_consequence = ELifestyleEditingConsequence.a_NONE;
				}

				return result;
			}
		}

		/// <summary>
		/// The consequence is reset before the work is done, so a second Apply without a fresh
		/// MustAskForResolution query throws.
		/// </summary>
		public bool Apply(LifestyleEditingResolution resolution, ISession session)
		{
			if (_consequence == ELifestyleEditingConsequence.a_NONE)
			{
				throw new InvalidOperationException("LifestyleData: Must query MustAskForInitialFit before calling Apply()!");
			}

			_consequence = ELifestyleEditingConsequence.a_NONE;

			using (Performance.Logger logger = Performance.Log("LifestyleData.Apply( {0} )", resolution))
			{
				// from this point, BL's data have been updated
				using (GetUpdater())
				{
					// When saving during fine tuning, the program slot is made active before the
					// editor applies the resolution.
					if ((session.SessionState == SessionState.FINE_TUNING) &&
						(resolution == LifestyleEditingResolution.SAVE))
					{
						session.Fitting.Slots.Data.ActiveSlot = SlotId.PROGRAM;
					}

					bool result = BlLifestyleEditor.ApplyResolution(resolution);
					logger.Message += string.Format("  <= {0}", result);
					return result;
				}
			}
		}
		#endregion

		#region events

		/// <summary>
		/// Removing before adding means a handler subscribed repeatedly is still invoked only once.
		/// </summary>
		public event EventHandler UserLifestylesChanged
		{
			add { _userLifestylesChanged -= value; _userLifestylesChanged += value; }
			remove { _userLifestylesChanged -= value; }
		}

		public event EventHandler ResultingClsChanged
		{
			add { _resultingClsChanged -= value; _resultingClsChanged += value; }
			remove { _resultingClsChanged -= value; }
		}

		/// <summary>
		/// Clears the id list before invoking handlers, so handlers that read UserClsIdList get the
		/// editor's current list.
		/// </summary>
		protected virtual void OnUserLifestylesChanged()
		{
			_userClsIdList = null;

			using (Performance.GetScope("LifestyleData.OnUserLifestylesChanged()"))
			{
				if (_userLifestylesChanged != null)
				{
					_userLifestylesChanged(this, null);
				}
				RaiseChanged();
			}
		}

		/// <summary>
		/// Clearing the caches first gives handlers fresh values from ResultingClsId and
		/// GetSelectedCriterionList.
		/// </summary>
		protected virtual void OnResultingClsChanged()
		{
			using (Performance.GetScope("LifestyleData.OnResultingClsChanged()"))
			{
				_criterionBandList = null;
				_resultingClsId = null;

				if (_resultingClsChanged != null)
				{
					_resultingClsChanged(this, null);
				}
				RaiseChanged();
			}
		}
		#endregion
		#endregion

		#region private

		private ILifestyleEditor BlLifestyleEditor
		{
			get
			{
				if (_blLifestyleEditor == null)
				{
					_blLifestyleEditor = BlClientDataEditor.GetLifestyleEditor();
				}

				return _blLifestyleEditor;
			}
		}
		private StringCollection CategoryIdList
		{
			get
			{
				if (_categoryIdList == null)
				{
					_categoryIdList = BlLifestyleEditor.GetCategoryIdList();
				}

				return _categoryIdList;
			}
		}
		#region criteria

		/// <summary>
		/// Takes ownership of subcategory and disposes the one held before. Each criterion becomes
		/// a band whose group id is the subcategory id, two underscores and the criterion index;
		/// CriterionBand_StateChanged parses that id back.
		/// </summary>
		private void BuildCriterionBandList(ISubCategory subcategory)
		{
			TryDispose(ref _blSubcategory);

			_blSubcategory = subcategory;
			_criterionBandList = new List<ISingleGroupBand>();

			int count = subcategory.GetCriterionCount();
			for (int i = 0; i < count; ++i)
			{
				using (ICriterion criterion = subcategory.GetCriterion(i))
				{
					StringCollection ids = criterion.GetCriterionValueList();
					var tokens = new List<Token>();
					foreach (string id in ids)
					{
						tokens.Add(TranslationHelper.GetToken(id));
					}

					string groupId = _blSubcategory.GetId() + "__" + criterion.GetIndex();
					var singleGroupBand
						=
						new SingleGroupBand(new Group(groupId, string.Empty, false, ids, tokens, true, false, string.Empty))
						{
							Group =
							{
								SelectedItemId = criterion.GetSelectedCriterionValue()
							}
						};

					// Items[j] is paired with ids[j], so the group must keep the order of ids;
					// values the criterion reports as not selectable are disabled.
					for (int j = 0; j < singleGroupBand.Group.Items.Count; ++j)
					{
						singleGroupBand.Group.Items[j].IsEnabled = criterion.IsSelectable(ids[j]);
						Log.DebugDump("{0}.IsEnabled = {1}{2}", singleGroupBand.Group.Items[j].Id, singleGroupBand.Group.Items[j].IsEnabled, singleGroupBand.Group.Items[j].IsSelected ? ", selected" : "");
					}

					singleGroupBand.Group.StateChanged += CriterionBand_StateChanged;

					_criterionBandList.Add(singleGroupBand);
				}
			}
		}
		/// <summary>
		/// Recovers the criterion index from the group id. Example: subcategory id "S" with
		/// criterion 3 gives "S__3", and skipping the id's length plus two characters leaves "3".
		/// </summary>
		private void CriterionBand_StateChanged(object sender, EventArgs e)
		{
			using (Performance.Scope scope = Performance.GetScope("LifestyleData.CriterionBand_StateChanged()"))
			{
				var group = (IGroup)sender;
				int criterionIndex = Int32.Parse(group.Id.Substring(_blSubcategory.GetId().Length + 2));

				using (Performance.GetScope("_blSubcategory.GetCriterion( {0} ).SetSelectedCriterionValue( {1} )",
						criterionIndex, group.SelectedItemId))
				{
					using (ICriterion criterion = _blSubcategory.GetCriterion(criterionIndex))
					{
						criterion.SetSelectedCriterionValue(group.SelectedItemId);
					}
				}
				// A new criterion value can change the resulting listening situation, so the
				// caches are cleared and listeners told.
				OnResultingClsChanged();

				scope.Context += string.Format("  [SetSelectedCriterionValue({0})]", group.SelectedItemId);
			}
		}
		/// <summary>
		/// Unhooks every criterion band so discarded bands no longer write back, and does nothing
		/// when no list has been built.
		/// </summary>
		private void CleanCriterionBandList()
		{
			if (_criterionBandList != null)
			{
				foreach (SingleGroupBand criterionBand in _criterionBandList)
				{
					criterionBand.Group.StateChanged -= CriterionBand_StateChanged;
				}

				_criterionBandList = null;
				_resultingClsId = null;
			}
		}
		#endregion
		#endregion  // private
	}
}

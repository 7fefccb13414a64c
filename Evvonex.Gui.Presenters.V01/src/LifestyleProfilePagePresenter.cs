/*
 * Shows a lifestyle category as radio-button groups for its subcategories and criteria, and
 * displays the resulting Cls as an image and a description, with a button that adds it. On
 * activation it selects the category given by CategoryIndex in the lifestyle data, builds one set
 * of controls for the subcategory band and one for the criterion bands, shows the result and
 * subscribes to the node-changed event and the button's click. When the user picks an item, the
 * chosen id is written back into the matching business-logic group, the criteria set is refreshed
 * and the result is shown again. Deactivation removes both event subscriptions.
 */
namespace Evvonex.Gui.Presenters.V01 {
	using System;
	using System.Collections.Generic;
	using Evvonex.Common;
	using Evvonex.Gui.BLFacade.V01.Data;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Common.Dynamic;
	using Evvonex.Gui.Views;
	using Evvonex.Localization;
	using Evvonex.Vcl.Common;
	using Evvonex.Vcl.Common.Dynamic;
	using DynamicGroup = Evvonex.Gui.Common.Dynamic.Group;

	/// <summary>
	/// Presenter of the lifestyle profile page.
	/// </summary>
	public class LifestyleProfilePagePresenter : BasePagePresenter {
		/// <summary>
		/// Keys of the two sets of dynamic controls; OnDynamicControlChanged compares band.OwnerKey
		/// against them to tell which set the user changed.
		/// </summary>
		private const string _bandSetKey_Subcategories = "Subcategories";
		private const string _bandSetKey_Criteria = "Criteria";

		public IPicture pbxListeningSituation;
		public ILabel lblListeningSituation;
		public ITrigger btnAddLifestyleProfile;
		
		/// <summary>
		/// Must be set before the page is activated: OnActivate passes it to SetSelectedCategory,
		/// and DoInitializeAfterView resumes layout only when it is not 0.
		/// </summary>
		private int _categoryIndex;
		public int CategoryIndex {
			get { return this._categoryIndex; }
			set { this._categoryIndex = value; }
		}

		#region initialization

		protected override void DoInitialize() {
			base.DoInitialize();

			this.btnAddLifestyleProfile.Token = Tokens.BTN_LS_ADDGOAL;
		}

		protected override void OnActivate() {
			using (Log.GetIndenter("LifestyleProfilePagePresenter.OnActivate() CategoryIndex={0}", this.CategoryIndex)) {
				base.OnActivate();

				// Lifestyle control
				ILifestyleData control = Session.Client.Lifestyle.Data;
				// The category is selected first, so the subcategory band and criterion list read
				// below belong to this category.
				control.SetSelectedCategory(this.CategoryIndex);

				// Subcategories
				List<IBand> subcategoriesBands = new List<IBand>();
				// The single subcategory band is wrapped in a list because CreateDynamicControls
				// takes a list of bands.
				subcategoriesBands.Add(control.GetSubcategories());

				((IDynamicView)this.View).BeforeRefreshingDynamicControls(null, _bandSetKey_Subcategories);
				this.CreateDynamicControls(_bandSetKey_Subcategories, subcategoriesBands, "AllFamilies", "LifestyleSubcategories");
				((IDynamicView)this.View).AfterRefreshingDynamicControls(null, _bandSetKey_Subcategories);

				// Criteria
				((IDynamicView)this.View).BeforeRefreshingDynamicControls(null, _bandSetKey_Criteria);
				// The criteria set is deleted and then created again from the selected criterion
				// list of the category just selected.
				this.DeleteDynamicControls(_bandSetKey_Criteria);
				// Criteria are created with a null family name, while the subcategories use
				// "AllFamilies".
				this.CreateDynamicControls(_bandSetKey_Criteria, control.GetSelectedCriterionList(), null, "LifestyleCriteria");
				((IDynamicView)this.View).AfterRefreshingDynamicControls(null, _bandSetKey_Criteria);

				// Other
				this.UpdateResultingCls(control);

				// Events
				Session.Client.Lifestyle.NodeChanged += Lifestyle_NodeChanged;
				// Subscribed on every activation and removed in OnDeactivate, so the two must stay
				// paired. Removing with a new EventHandler works because delegates that have the
				// same target and method compare equal.
				btnAddLifestyleProfile.Click += new EventHandler(BtnAddLifestyleProfile_Click);
			}
		}

		protected override void OnDeactivate() {
			Session.Client.Lifestyle.NodeChanged -= Lifestyle_NodeChanged;
			btnAddLifestyleProfile.Click -= new EventHandler(BtnAddLifestyleProfile_Click);
			base.OnDeactivate();
		}

		/// <summary>
		/// Final initialization that is required right before the view is shown.
		/// </summary>
		/// <remarks>
		/// At this point the view exists and all controls are created and initialized,
		/// but nothing is shown at the screen yet. Override to implement any code that
		/// needs to run before the view is shown.
		/// </remarks>
		protected override void DoInitializeAfterView() {
			base.DoInitializeAfterView();

			// See documentation of the method ResumeLayoutRecursively()
			if (this.CategoryIndex != 0) {
				// Layout is resumed only for a category other than index 0.
				base.ResumeLayoutRecursively();
			}
		}

		#endregion initialization

		#region overridden methods

		protected override DynamicGroup GetGroupTemplate(Object bandSetKey, string hiFamilyName, string pageName, IBand businessLogicBand) {
			// Every band becomes a select-one radio-button group built from the business-logic
			// group. The cast assumes an ISingleGroupBand, so any other band type throws an
			// InvalidCastException here.
			return Presenter.CreateGroupTemplateFromBLGroup(((ISingleGroupBand)businessLogicBand).Group, false, "ISelectOne", "SelectOneController", "RadioButton");
		}
		
		protected override Evvonex.Gui.Common.Dynamic.Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, Object bandSetKey) {
			// Bands that are not ISingleGroupBand get no dynamic band, and null is returned.
			if (blBand is ISingleGroupBand) {
				SingleColumnBand band = new SingleColumnBand(blBand as ISingleGroupBand, group);
				return band;
			}
			return null;
		}

		protected override void OnDynamicControlChanged(IControl control, Evvonex.Gui.Common.Dynamic.Band band, Evvonex.Gui.Common.Dynamic.Group group) {
			ILifestyleData lifestyleData = this.Session.Client.Lifestyle.Data;
			if (lifestyleData != null) {
				// Changes raised while the controls are being created are not user input, so
				// nothing is written back to the lifestyle data then.
				if(!this.CreatingDynamicControls) {
					ISelectOne selectOne = control as ISelectOne;
					if(selectOne != null) {
						// User interaction
						if ((string)band.OwnerKey == _bandSetKey_Subcategories) {
							// The chosen item is stored in the subcategory group, and the criteria
							// set is then refreshed from the criterion list as it reads after that
							// change.
							lifestyleData.GetSubcategories().Group.SelectedItemId = selectOne.SelectedItemId;
							this.RefreshDynamicControls(_bandSetKey_Criteria, lifestyleData.GetSelectedCriterionList());
						} else if ((string)band.OwnerKey == _bandSetKey_Criteria) {
							IList<ISingleGroupBand> bandList = lifestyleData.GetSelectedCriterionList();
							if (bandList != null) {
							    foreach (ISingleGroupBand singleGroupBand in bandList) {
							        // The changed band is matched by id. Each band that matches
							        // stores the selection and triggers a refresh of the whole
							        // criteria set.
							        if (singleGroupBand.Id == band.Id) {
							            singleGroupBand.Group.SelectedItemId = selectOne.SelectedItemId;
							            this.RefreshDynamicControls(_bandSetKey_Criteria, lifestyleData.GetSelectedCriterionList());
							        }
							    }
							}
						}
					}
				}
				// The result is refreshed after every user change. During creation only the first
				// change refreshes it, because _firstTime is set back to true nowhere.
				if (!this.CreatingDynamicControls || this._firstTime) {
					this._firstTime = false;
					this.UpdateResultingCls(lifestyleData);
				}
			}
		}

		/// <summary>
		/// Starts true and is cleared by the first OnDynamicControlChanged call that reaches the
		/// result update.
		/// </summary>
		private bool _firstTime = true;

		/// <summary>
		/// A node change only refreshes whether the add button is enabled. The image and
		/// description stay unchanged.
		/// </summary>
		private void Lifestyle_NodeChanged(object sender, EventArgs e) {
			ILifestyleData lifestyleData = this.Session.Client.Lifestyle.Data;
			this.UpdateNavigationButtons(lifestyleData);
		}

		#endregion overridden methods

		private void BtnAddLifestyleProfile_Click(object sender, EventArgs e) {
			ILifestyleData lifestyleData = this.Session.Client.Lifestyle.Data;
			// The transaction data is reset after the Cls is added. The log reads ResultingClsId
			// after the add.
			lifestyleData.AddResultingCls();
			this.Session.TransactionManager.Data.Reset();
			Log.DetailedFlow("Added resulting Cls '{0}'", lifestyleData.ResultingClsId);
		}

		/// <summary>
		/// Update the enabled state of the button that adds the resulting Cls/Profile.
		/// </summary>
		private void UpdateNavigationButtons(ILifestyleData lifestyleData) {
			this.btnAddLifestyleProfile.Enabled = lifestyleData.CanAddResultingCls;
		}

		private void UpdateResultingCls(ILifestyleData lifestyleData) {
			string resultingClsId = lifestyleData.ResultingClsId;
			// The image file is looked up by the Cls id, and the label shows the data's
			// description token. The add button's state is then updated from the same data.
			string resultingClsImage = Context.SapphireResourceService.GetClsImageRelativeFileName(resultingClsId);
			this.pbxListeningSituation.ImageName = resultingClsImage;
			this.lblListeningSituation.Token = lifestyleData.ResultingClsDescription;
			this.UpdateNavigationButtons(lifestyleData);
		}
	}
}

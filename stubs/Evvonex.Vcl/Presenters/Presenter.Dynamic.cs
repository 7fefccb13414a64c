// Stand-in for the dynamic controls of Evvonex.Gui.Presenters.Presenter (GUI framework): bands of the
// business layer become rows of controls (a combo box, check box, label, button or check list per group) in
// the view's place named after the band set's key; a side's own group follows the name of its side, the right side
// first. A change of a control, or a click of a button, is reported through OnDynamicControlChanged, as is a choice's
// selection while the controls are made; RefreshDynamicControls sets the controls again from the business layer.
// A group that DynamicControls.xml beside the program gives a presenter class for its page
// (<Page name="..."><Group id="..." viewControlType="PresenterClass"/></Page>) is shown by a child
// presenter of that class (a custom control presenter) in the band's row.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;
using Group = Evvonex.Gui.Common.Dynamic.Group;
using Item = Evvonex.Gui.Common.Dynamic.Item;
using Control = System.Windows.Forms.Control;

namespace Evvonex.Gui.Presenters
{
	public abstract partial class Presenter
	{
		private int _updatingDynamicControls;
		private static Dictionary<string, string> _viewControlTypes;
		private readonly Dictionary<object, List<Presenter>> _customControlPresenters = new Dictionary<object, List<Presenter>>();

		public Dictionary<object, BandSet> BandSets { get; } = new Dictionary<object, BandSet>();

		/// <summary>True while dynamic controls are made or set from the business layer.</summary>
		public bool CreatingDynamicControls => _updatingDynamicControls > 0;

		/// <summary>A group template that shows a business-layer group with the control named.</summary>
		public static Group CreateGroupTemplateFromBLGroup(IGroup blGroup, bool isUndoable, string controlInterface, string groupTypeString, string viewControlType)
		{
			var group = new Group(null, blGroup) { IsUndoable = isUndoable, ControlInterface = controlInterface, GroupTypeString = groupTypeString, ViewControlType = viewControlType };
			return group;
		}

		protected virtual Group GetGroupTemplate(object bandSetKey, string hiFamilyName, string pageName, IBand blBand)
		{
			IGroup blGroup = (blBand as ISingleGroupBand)?.Group ?? (blBand as ISidesBand)?.Groups.Values.FirstOrDefault();
			if (blGroup == null) return new Group();
			string viewControlType = ViewControlTypeOf(pageName, blGroup.Id);
			if (viewControlType != null) return CreateGroupTemplateFromBLGroup(blGroup, false, "", "", viewControlType);
			bool onOff = blGroup.Items.Count == 2 && blGroup.Items[0].Id == "Off" && blGroup.Items[1].Id == "On";
			// an action (a group with nothing to choose and no information image) is a button that runs it;
			// an information entry (nothing to choose, with its information image) is a label that shows it
			bool action = blGroup.Items.Count == 0 && string.IsNullOrEmpty(blGroup.ImageId);
			bool information = blGroup.Items.Count == 0 && !action;
			return blGroup.IsMultiSelect ? CreateGroupTemplateFromBLGroup(blGroup, true, "ISelectMany", "SelectManyController", "")
				: onOff ? CreateGroupTemplateFromBLGroup(blGroup, true, "IBool", "BoolController", "")
				: action ? CreateGroupTemplateFromBLGroup(blGroup, false, "ITrigger", "TriggerController", "")
				: information ? CreateGroupTemplateFromBLGroup(blGroup, false, "ILabel", "Label", "")
				: CreateGroupTemplateFromBLGroup(blGroup, true, "ISelectOne", "SelectOneController", "");
		}

		protected virtual Band CreateBand(IBand blBand, Vcl.Common.Dynamic.Group groupTemplate, object bandSetKey)
		{
			if (blBand is ISidesBand sidesBand) return new SidesBand(sidesBand, groupTemplate);
			if (blBand is ISingleGroupBand singleGroupBand) return new SingleColumnBand(singleGroupBand, groupTemplate);
			return null;
		}

		protected virtual void OnDynamicControlChanged(IControl control, Band band, Group group) { }

		/// <summary>Writes the value of a changed control to the business-layer group of the same id among the bands.</summary>
		protected void OnDynamicControlChanged(IControl control, Band band, Group group, IEnumerable<ISingleGroupBand> blBands)
		{
			IGroup blGroup = blBands.Select(b => b.Group).FirstOrDefault(g => g != null && g.Id == group.Id);
			if (blGroup == null) return;
			string itemId = SelectedItemIdOf(control, group);
			if (itemId != null) blGroup.SelectedItemId = itemId;
		}

		/// <summary>Makes the bands (without controls) of the business-layer bands.</summary>
		public BandSet CreateBandSet(IEnumerable<IBand> blBands, object bandSetKey, string hiFamilyName, string pageName)
		{
			var bandSet = new BandSet(bandSetKey);
			foreach (IBand blBand in blBands ?? Enumerable.Empty<IBand>())
			{
				Band band = CreateBand(blBand, GetGroupTemplate(bandSetKey, hiFamilyName, pageName, blBand), bandSetKey);
				if (band == null) continue;
				band.OwnerKey = bandSetKey;
				bandSet.Add(band);
			}
			return bandSet;
		}

		protected void CreateDynamicControls(object bandSetKey, IEnumerable<IBand> blBands) => CreateDynamicControls(bandSetKey, blBands, "AllFamilies", null);

		/// <summary>Makes the controls of the bands in the view's place named after the key, replacing those of the key.</summary>
		protected void CreateDynamicControls(object bandSetKey, IEnumerable<IBand> blBands, string hiFamilyName, string pageName)
		{
			_updatingDynamicControls++;
			try
			{
				DeleteDynamicControls(bandSetKey);
				BandSet bandSet = CreateBandSet(blBands, bandSetKey, hiFamilyName, pageName);
				BandSets[bandSetKey] = bandSet;
				if (!HasView) return;
				Control host = View.GetHost(bandSetKey.ToString());
				host.SuspendLayout();
				foreach (Band band in bandSet)
				{
					// a group with nothing to choose, no name and no image is neither an action nor information: it shows nothing
					if (band.Groups.All(g => g.Items.Count == 0 && g.Name == null && string.IsNullOrEmpty(g.BLGroup?.ImageId))) continue;
					var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
					// a band of labels (information) shows its name in them alone
					if (band.Groups.Any(g => g.ControlInterface != "ILabel")) row.Controls.Add(new VclLabel { Text = band.Name?.Text ?? band.Id });
					// a side's own group (the sides uncoupled) shows which side it sets, the right side first as the windows list them
					foreach (Group group in band.Groups.OrderBy(g => SidesOf(band, g).HasLeft))
					{
						Sides sides = SidesOf(band, group);
						if (!sides.IsEmpty && !sides.HasBoth) row.Controls.Add(new VclLabel { Text = sides.ToString() });
						if (PresenterProvider.FindType(group.ViewControlType, typeof(Presenter)) != null) row.Controls.Add(CreateCustomControl(bandSetKey, group));
						else foreach (Control control in MakeControls(band, group)) row.Controls.Add(control);
					}
					host.Controls.Add(row);
				}
				host.ResumeLayout();
				// a choice made with a selection reports it while the controls are made (CreatingDynamicControls)
				foreach (Band band in bandSet)
					foreach (Group group in band.Groups)
					{
						SetControlFromBL(group);
						if (group.Control is ISelectOne choice && choice.SelectedIndex >= 0) OnDynamicControlChanged(group.Control, band, group);
					}
			}
			finally { _updatingDynamicControls--; }
		}

		/// <summary>Sets the controls of the key from the business-layer bands; makes them anew when the bands differ.</summary>
		protected void RefreshDynamicControls(object bandSetKey, IEnumerable<IBand> blBands)
		{
			var bands = (blBands ?? Enumerable.Empty<IBand>()).ToList();
			if (!BandSets.TryGetValue(bandSetKey, out BandSet bandSet) || bandSet.Count != bands.Count
				|| bandSet.Where((b, i) => b.Id != bands[i].Id).Any())
			{
				CreateDynamicControls(bandSetKey, bands);
				return;
			}
			_updatingDynamicControls++;
			try
			{
				for (int i = 0; i < bands.Count; i++)
				{
					Band fresh = CreateBand(bands[i], GetGroupTemplate(bandSetKey, null, null, bands[i]), bandSetKey);
					if (fresh == null) continue;
					if (fresh.Groups.Count != bandSet[i].Groups.Count) { CreateDynamicControls(bandSetKey, bands); return; }   // a side's own group or the coupled sides' one
					for (int g = 0; g < Math.Min(fresh.Groups.Count, bandSet[i].Groups.Count); g++)
					{
						Group shown = bandSet[i].Groups[g];
						shown.RefreshFrom(fresh.Groups[g]);
						SetControlFromBL(shown);
					}
				}
			}
			finally { _updatingDynamicControls--; }
		}

		protected void DeleteDynamicControls(object bandSetKey)
		{
			if (_customControlPresenters.TryGetValue(bandSetKey, out List<Presenter> customs)) customs.ForEach(p => p.Dispose());
			_customControlPresenters.Remove(bandSetKey);
			if (!BandSets.Remove(bandSetKey) || !HasView) return;
			Control host = View.GetHost(bandSetKey.ToString());
			foreach (Control control in host.Controls.Cast<Control>().ToArray()) control.Dispose();
			host.Controls.Clear();
		}

		/// <summary>The presenter class DynamicControls.xml gives for a group of a page; null when it gives none.</summary>
		private static string ViewControlTypeOf(string pageName, string groupId)
		{
			if (_viewControlTypes == null)
			{
				var types = new Dictionary<string, string>();
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DynamicControls.xml");
				if (File.Exists(path))
					foreach (XElement page in XDocument.Load(path).Root.Elements("Page"))
						foreach (XElement group in page.Elements("Group"))
							types[(string)page.Attribute("name") + "|" + (string)group.Attribute("id")] = (string)group.Attribute("viewControlType");
				_viewControlTypes = types;
			}
			return _viewControlTypes.TryGetValue(pageName + "|" + groupId, out string type) ? type : null;
		}

		/// <summary>Makes the custom control presenter a group's template names, as a child of this one (which prepares it), and gives its view.</summary>
		private Control CreateCustomControl(object bandSetKey, Group group)
		{
			var custom = PresenterProvider.CreatePresenter<Presenter>(group.ViewControlType, this, null);
			custom.Initialize();
			if (IsActive) custom.Activate();
			if (!_customControlPresenters.TryGetValue(bandSetKey, out List<Presenter> customs)) _customControlPresenters[bandSetKey] = customs = new List<Presenter>();
			customs.Add(custom);
			return custom.View.Control;
		}

		private IEnumerable<Control> MakeControls(Band band, Group group)
		{
			if (group.GroupTypeString == "SelectManyController" || group.ControlInterface == "ISelectMany")
			{
				foreach (Item item in group.Items)
				{
					var check = new VclCheckBox { Name = item.Id, Token = item.Name ?? new Token(item.Id) };
					item.Control = check;
					check.SelectionChanged += (s, e) => RaiseDynamicControlChanged(check, band, group);
					yield return check;
				}
				yield break;
			}
			Control control;
			switch (group.ControlInterface)
			{
				case "IBool":
					var check = new VclCheckBox { Name = group.Id, Token = group.Name };
					check.SelectionChanged += (s, e) => RaiseDynamicControlChanged(check, band, group);
					control = check;
					break;
				case "ILabel":
					control = new VclLabel { Name = group.Id };
					break;
				case "ITrigger":
					var button = new VclButton { Name = group.Id, Token = group.Name ?? new Token(group.Id) };
					button.Click += (s, e) => RaiseDynamicControlChanged(button, band, group);
					control = button;
					break;
				default:
					var combo = new VclComboBox { Name = group.Id };
					foreach (Item item in group.Items) combo.Items.Add(new Vcl.Common.Item(item.Id, item.Name ?? new Token(item.Id)));
					combo.SelectionChanged += (s, e) => RaiseDynamicControlChanged(combo, band, group);
					control = combo;
					break;
			}
			group.Control = (IControl)control;
			yield return control;
		}

		private static Sides SidesOf(Band band, Group group) => (band as SidesBand)?[group] ?? Sides.None;

		private void RaiseDynamicControlChanged(IControl control, Band band, Group group)
		{
			if (_updatingDynamicControls == 0) OnDynamicControlChanged(control, band, group);
		}

		private static void SetControlFromBL(Group group)
		{
			IGroup blGroup = group.BLGroup;
			if (blGroup == null) return;
			if (group.Control != null) group.Control.Enabled = blGroup.IsEnabled;
			string selected = blGroup.IsMultiSelect ? null : blGroup.SelectedItemId;
			switch (group.Control)
			{
				case VclComboBox combo:
					combo.SetSelectedIndexSilently(group.Items.FindIndex(i => i.Id == selected));
					break;
				case IBool check:
					check.SelectedInitial = group.Items.Count > 1 && group.Items[1].Id == selected;
					break;
				case ILabel label:
					Item item = group.Items.FirstOrDefault(i => i.Id == selected);
					label.Token = item == null ? group.Name : group.Name.HasValue ? Token.MergeWithColon(group.Name.Value, item.Name ?? new Token(item.Id)) : item.Name;
					break;
			}
			foreach (Item item in group.Items)
				if (item.Control is IBool itemCheck)
					itemCheck.SelectedInitial = blGroup.Items.Any(i => i.Id == item.Id && i.IsSelected);
		}

		private static string SelectedItemIdOf(IControl control, Group group)
		{
			if (control is ISelectOne selectOne) return selectOne.SelectedIndex >= 0 && selectOne.SelectedIndex < group.Items.Count ? group.Items[selectOne.SelectedIndex].Id : null;
			if (control is IBool check && group.Items.Count > 1) return group.Items[check.Selected ? 1 : 0].Id;
			return null;
		}
	}
}

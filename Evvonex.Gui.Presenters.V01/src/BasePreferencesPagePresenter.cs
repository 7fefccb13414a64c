/*
 * Base for preference pages whose dynamic controls are built from the bands of the session's
 * preferences editor, filtered by PageName and stored under BandSetKey. DoInitialize caches the
 * editor and builds the controls once. OnActivate rebuilds them on every activation after the
 * first and subscribes to the editor's NodeChanged, which OnDeactivate removes, so changes made
 * elsewhere also rebuild the page. Edits through a dynamic control are written to the preferences
 * data and also trigger a rebuild.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Presenters;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;

namespace Evvonex.Gui.Presenters.V01
{
	public abstract class BasePreferencesPagePresenter : BasePagePresenter
	{
		/// <summary>
		/// True only between DoInitialize and the first OnActivate, so the first activation reuses
		/// the controls just built instead of building them twice.
		/// </summary>
		private bool _isFirstUpdate;
		protected abstract string PageName { get; }
		protected abstract string BandSetKey { get; }
        private IPreferencesEditor _preferencesEditor;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _preferencesEditor = Session.Preferences.Editor;
            CreateDynamicControls();
            _isFirstUpdate = true;
        }

		protected override void OnActivate()
		{
			base.OnActivate();
			if (!_isFirstUpdate)
			{
				CreateDynamicControls();
			}
			_isFirstUpdate = false;
			_preferencesEditor.NodeChanged += Preferences_NodeChanged;
		}

		protected override void OnDeactivate()
		{
			_preferencesEditor.NodeChanged -= Preferences_NodeChanged;
			base.OnDeactivate();
		}

		public virtual void ApplyChanges()
		{
		}

		public virtual void ResetToDefault()
		{
		    // Groups of type "SelectManyController" are reset item by item through each item id;
		    // every other group is reset through its own id. The controls are rebuilt afterwards
		    // so they show the defaults.
		    foreach (var bandSet in BandSets.Values)
		    {
                foreach(var band in bandSet)
                {
                    foreach (var group in band.Groups)
                    {
                        if( group.GroupTypeString == "SelectManyController" )
                        {
                            foreach( var item in group.Items )
                            {
                                _preferencesEditor.Data.ResetToDefault(item.Id);
                            }
                        }
                        else
                        {
                            _preferencesEditor.Data.ResetToDefault(group.Id);
                        }
                    }
                }
		    }
			CreateDynamicControls();
		}

		protected override Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group groupTemplate, object bandSetKey)
		{
			// The BL band is passed with an as-cast, so a band that is not an ISingleGroupBand
			// reaches SingleColumnBand as null.
			return new SingleColumnBand(blBand as ISingleGroupBand, groupTemplate);
		}

		protected override void OnDynamicControlChanged(IControl control, Band band, Evvonex.Gui.Common.Dynamic.Group group)
		{
            // Changes raised while the controls are being built are ignored, so building the page
            // does not write values back and start another rebuild.
            if (!CreatingDynamicControls)
            {
                OnDynamicControlChanged(control, band, group, _preferencesEditor.Data.Preferences);
                CreateDynamicControls();
            }
		}

        private void CreateDynamicControls()
        {
            // The editor's bands are copied into a list so they can be filtered by the page
            // configuration for "AllFamilies" and this PageName before the controls are created.
            var blBands = new List<IBand>();
            foreach (var band in _preferencesEditor.Data.Preferences)
            {
                blBands.Add(band);
            }
            // It is possible to additionally filter the data source by using:
            blBands = DynamicPageConfiguration.FilterBandsByPageConfiguration("AllFamilies", blBands, this.PageName);
            base.CreateDynamicControls(BandSetKey, blBands, "AllFamilies", this.PageName);
        }

        private void Preferences_NodeChanged(object sender, EventArgs e)
        {
            CreateDynamicControls();
        }
    }
}

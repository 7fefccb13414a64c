using System;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// HITypeInfoSidePresenter to TypeInfo.
	/// </summary>
	public class HITypeInfoSidePresenter : BasePresenter, Evvonex.Common.ISideAware
	{
		#region Fields to UI

		public ILabel lblSerialNumber;
		public ILabel lblOption1;
		public ILabel lblOption2;
		public ILabel lblOption3;
		public ILabel lblOption4;
		#endregion

		private const int MaxOptions = 4;
		private Evvonex.Common.Side _side;
		
		#region BasePresenter
		/// <summary>
		/// Called when activating. From BasePresenter.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			Update();
		}

		/// <summary>
		/// Called when deactivating. From BasePresenter.
		/// </summary>
		protected override void OnDeactivate()
		{
			base.OnDeactivate();
		}

		/// <summary>Updated the View with the right information about SerialNumber and HI Options</summary>
		public void Update()
		{
			int index = 0; 
			// Shown as the serial number when the side is not available.
			string serialNumber = Tokens.SEPARATOR_NDASH.Text;
			IAcousticsData acoustics;
			
			// Side is cast to Sides, so the value of Side must match the wanted Sides member.
			if (Session.AvailableSides.Contains((Evvonex.Common.Sides)Side))
			{
				serialNumber = Session[Side].Instrument.Data.SerialNumber;
				acoustics = Session[Side].Acoustics.Data;
				foreach (string acousticID in acoustics.IdList)
				{
					// Options fill the labels in order. NameList is read by the same index as
					// IdList, so the two lists must line up.
					ILabel lbl = _labels[index];
					lbl.Token = Token.MergeWithColon(acoustics.NameList[index], acoustics.GetStates(acousticID)[acoustics.GetStateIndex(acousticID)]);
					lbl.Visible = true;
					index++;
				}
			}
			lblSerialNumber.Token = Token.MergeWithColon(Tokens.LBL_SERIAL_NO_HI, serialNumber);
		
			//hide the remaining lablels 
			for (; index < MaxOptions; index++)
			{
				// Labels past the last option are hidden, so all four are hidden when the side is
				// not available.
				_labels[index].Visible = false;
			}
		}

		/// <summary>The side e.g. left or right.</summary>
		public Evvonex.Common.Side Side 
		{ 
			get { return _side; }
			set { _side = value; }
		}

		#region BasePresenter
		/// <summary>Initializes the List of labels to show the acoustics.</summary>
		protected override void DoInitialize()
		{
			base.DoInitialize();

			// The order added here is the order in which Update fills the options.
			_labels.Add(lblOption1);
			_labels.Add(lblOption2);
			_labels.Add(lblOption3);
			_labels.Add(lblOption4);
		}

		/// <summary>
		/// Called to dispose all resources of the presenter or it's members. From BasePresenter.
		/// <i>Never call directly.</i>
		/// </summary>
		protected override void DoDisposeManagedResources()
		{
			_labels.Clear();
			base.DoDisposeManagedResources();
		}
		private System.Collections.Generic.List<ILabel> _labels = new System.Collections.Generic.List<ILabel>();
		#endregion
		#endregion
	}
}

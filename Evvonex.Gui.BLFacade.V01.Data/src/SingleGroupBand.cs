namespace Evvonex.Gui.BLFacade.V01.Data {
	using Evvonex.Lib.Common_V1;
	using Evvonex.Gui.Common;
	using Evvonex.Localization;
	using SG = System.Collections.Specialized;
	
	/// <summary>
	/// Information display for a single group band.<br/>
	/// In principle it is represented by a group.
	/// </summary>
	internal class SingleGroupBand: ISingleGroupBand
	{
		private readonly Group _group;
		
		public SingleGroupBand( Group group )
		{
			_group = group;
		}
		
		public override string ToString()
		{
			return base.ToString() + " " + Id;
		}
		#region IGroupBand ############################################################################################################################
		
		
		public string Id {
			get
			{
				return Group.Id;
			}
		}

		public Token? Name {
			get
			{
				return Group.Name;
			}
		}
		
		public object Tag { get; set; }
		#region ISingleGroupBand ######################################################################################################################
		
		
		IGroup ISingleGroupBand.Group {
			get
			{
				return _group;
			}
		}
		
		/// <summary>
		/// The group to work on.<br/>
		/// Be aware you must not save a reference in your code. Otherwise it is not guaranteed that the group is still alive when you access it!
		/// </summary>
		public Group Group {
			get
			{
				return _group;
			}
		}
		#endregion ISingleGroupBand ###################################################################################################################
		#endregion IGroupBand #########################################################################################################################
	}
	
	#region Helper classes #############################################################################################################################
	/// <summary>
	/// A Yes/No question.
	/// </summary>
	internal class BoolSingleGroupBand : SingleGroupBand {
		private static readonly SG.StringCollection _states = new SG.StringCollection() {"Off", "On" };
		public BoolSingleGroupBand( string id, string infoId, bool isEnabled, bool isChecked )
			: base( new Group( id, infoId, true, _states, isEnabled, false, "" ) )
		{
			IsChecked = isChecked;
		}
		
		internal bool IsChecked {
			get {
				// Any selected id other than "On" counts as unchecked.
				return Group.SelectedItemId == "On";
			}
			set {
				Group.SelectedItemId = value ? "On" : "Off";
			}
		}
	}
	#endregion Helper classes ##########################################################################################################################
}

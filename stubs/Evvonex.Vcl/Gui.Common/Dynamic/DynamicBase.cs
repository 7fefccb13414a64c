// Stand-in for Evvonex.Gui.Common.Dynamic.DynamicBase of the GUI framework: the base of a dynamic
// feature, a sides band that is its own group. A binaural feature is one group for both sides; a
// monaural one keeps a child per side in SideDynamics.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Common.Dynamic
{
	public abstract class DynamicBase : ISidesBand, IGroup, IDisposable
	{
		protected DynamicBase(string id, Side side)
		{
			Id = id;
			Side = side;
			Sides = side;
		}

		public string Id { get; }
		public Side Side { get; }
		public Sides Sides { get; protected set; }
		public bool IsBinaural => Sides.HasBoth;
		public Dictionary<Side, DynamicBase> SideDynamics { get; } = new Dictionary<Side, DynamicBase>();
		public bool IsDisposed { get; private set; }

		public virtual Token? Name => null;
		public virtual Token? Info { get; protected set; }
		public virtual bool IsEnabled => true;
		public virtual IList<IItem> Items => new List<IItem>();
		public virtual string SelectedItemId { get; set; }
		public virtual bool CanDoAction => false;
		public virtual bool DoAction() => false;
		public virtual bool SideCouplingVisible => false;
		public virtual bool SideCouplingEnabled => false;
		public virtual bool SideCouplingChecked { get; set; }

		public string ImageId => null;
		public bool IsMultiSelect => false;

		public IList<string> SelectedItemIds
		{
			get { return SelectedItemId == null ? new List<string>() : new List<string> { SelectedItemId }; }
			set { SelectedItemId = value?.FirstOrDefault(); }
		}

		/// <summary>This group under its sides, or the children under theirs.</summary>
		public IDictionary<Sides, IGroup> Groups
		{
			get
			{
				var groups = new Dictionary<Sides, IGroup>();
				if (SideDynamics.Count > 0)
					foreach (var pair in SideDynamics) groups[pair.Key] = pair.Value;
				else if (!Sides.IsEmpty)
					groups[Sides] = this;
				return groups;
			}
		}

		public IGroup this[Side side] => SideDynamics.TryGetValue(side, out DynamicBase child) ? child : Sides.Contains(side) ? this : null;

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			DoDispose();
		}

		protected virtual void DoDispose() { }

		/// <summary>One choice of a dynamic feature; it is selected when the feature's selected id is its id.</summary>
		public class DynamicItem : IItem
		{
			private readonly DynamicBase _dynamic;

			public DynamicItem(DynamicBase dynamic, string itemId)
			{
				_dynamic = dynamic;
				Id = itemId;
			}

			public string Id { get; }
			public virtual Token? Name => null;
			public virtual Token? Info => null;
			public virtual bool IsEnabled => true;

			public bool IsSelected
			{
				get { return _dynamic.SelectedItemId == Id; }
				set { if (value) _dynamic.SelectedItemId = Id; }
			}

			public bool IsSelectedInitial { set { IsSelected = value; } }
		}
	}
}

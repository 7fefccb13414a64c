/*
 * Holds a named set of selectable Items, either single-select or multi-select, plus an optional
 * enabled flag, image and action callback. The selection state lives in each Item. Items call back
 * into the group, and the group raises StateChanged whenever the selection changes. Single
 * selection is set through SelectedItemId, which quietly resets every item and notifies once.
 * Multi-selection is applied through SelectedItemIds as a diff of added and removed ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
  class Group : IGroup
  {
    #region Member

    private readonly string _id;
    private readonly bool _hasName;
    private readonly string _infoId;
    private Token? _info;
    private readonly bool _isMultiSelect;

    #endregion

    #region Events

    internal event EventHandler StateChanged;

    #endregion

    /// <summary>
    /// Shared initialization for all public constructors; it starts with an empty item list that
    /// the public overloads fill.
    /// </summary>
    protected Group(string id, string infoId, bool hasName, bool isEnabled, bool isMultiSelect, string imageId, ActionDelegate action)
    {
      _id = id;
      _infoId = infoId;
      _hasName = hasName;
      _isEnabled = isEnabled;
      _isMultiSelect = isMultiSelect;
      _imageId = imageId;
      _action = action;

      _items = new List<Item>();
    }

    public Group(string id, string infoId, bool hasName, StringCollection groupItems, bool isEnabled, bool isMultiSelect, string imageId)
      : this(id, infoId, hasName, isEnabled, isMultiSelect, imageId, null)
    {
      // Each item gets its index and the group's info id; a null collection leaves the group
      // empty.
      if (groupItems != null)
        for (int i = 0; i < groupItems.Count; i++)
          _items.Add(new Item(this, i, groupItems[i], infoId));
    }

    public Group(string id, string infoId, bool hasName, StringCollection groupItems, IList<Token> itemTokens, bool isEnabled, bool isMultiSelect, string imageId)
      : this(id, infoId, hasName, isEnabled, isMultiSelect, imageId, null)
    {
      if (groupItems != null && itemTokens != null)
      {
        // Ids and tokens are paired by position, so their counts must match.
        if (groupItems.Count != itemTokens.Count)
          throw new Exception("Inconsistent group parameters");

        for (int i = 0; i < groupItems.Count; i++)
          _items.Add(new Item(this, i, groupItems[i], itemTokens[i], null));
      }
    }

    /// <summary>
    /// An action-only group: never multi-select and without items.
    /// </summary>
    public Group(string id, string infoId, bool hasName, bool isEnabled, string imageId, ActionDelegate action)
      : this(id, infoId, hasName, isEnabled, false, imageId, action)
    {
    }

    internal void OnStateChanged()
    {
      if (StateChanged != null)
        StateChanged(this, EventArgs.Empty);
    }

    public override string ToString()
    {
      string res = base.ToString();
      res += " " + Id + ": ";
      foreach (Item i in Items)
      {
        res += i.Id + (i.Id == SelectedItemId ? "*" : "") + ", ";
      }

      return res;
    }

    #region IGroup

    public string Id
    {
      get { return _id; }
    }

    // by default, the name is read from _id if any (don't use _items.Count to support all-bool 'one out of many' settings, hence the _hasName boolean)
    private Token? _name = null;
    public Token? Name
    {
      get
      {
          if (_name != null)
            return _name;
          if (String.IsNullOrEmpty(_id) || !_hasName)
            return null;
          return TranslationHelper.GetToken(_id);
      }
      set { _name = value; }
    }

    private bool _isEnabled;
    public bool IsEnabled
    {
      get { return _isEnabled; }
      set { _isEnabled = value; }
    }

    private readonly string _imageId;
    public string ImageId
    {
      get { return _imageId; }
    }

    private List<IItem> _iitems;
    /// <summary>
    /// Builds the IItem view once from _items; items added to _items afterwards do not appear in
    /// it.
    /// </summary>
    IList<IItem> IGroup.Items
    {
      get
      {
        if (_iitems == null)
        {
          _iitems = new List<IItem>();
          foreach (var item in _items)
          {
            _iitems.Add(item);
          }
        }
        return _iitems;
      }
    }

    public Token? Info
    {
      get
      {
        // Caches the translated info token after the first read when an info id is present.
        if (_info != null)
          return _info;

        if (!String.IsNullOrEmpty(_infoId))
          _info = TranslationHelper.GetToken(_infoId);

        return _info;
      }
    }

    public bool IsMultiSelect
    {
      get
      {
        return _isMultiSelect;
      }
    }

    public string SelectedItemId
    {
      get
      {
        // Throws on multi-select groups; otherwise returns the first selected item, or null when
        // none is selected.
        if (IsMultiSelect)
          throw new Exception(String.Format("The group '{0}' is a Multiselect group and does not support single selections.", Id));

        foreach (IItem item in Items)
        {
          if (item.IsSelected)
            return item.Id;
        }
        return null;
      }

      set
      {
        if (value != SelectedItemId)
        {
          // IsSelectedInitial sets each flag without broadcasting, so this loop does not re-enter
          // the setter; exactly one item ends up selected, or none for an unknown or null id.
          foreach (IItem item in Items)
            item.IsSelectedInitial = value == item.Id;
          OnStateChanged();
        }
      }
    }

    public IList<string> SelectedItemIds
    {
      get
      {
        if (!IsMultiSelect)
          throw new Exception(String.Format("The group '{0}' does not support multiple selections.", Id));

        List<string> selectedItems = new List<string>();
        foreach (IItem item in Items)
        {
          if (item.IsSelected)
            selectedItems.Add(item.Id);
        }
        return selectedItems;
      }

      set
      {
        // Reading SelectedItemIds here throws for single-select groups, so this setter works only
        // on multi-select groups.
        var selectedItemIds = SelectedItemIds;
        // A null value is treated as clearing the whole selection.
        var newItemIds = value ?? new List<string>();

        List<string> added = new List<string>();
        List<string> removed = new List<string>();

        // For example, selected {a, b} and new {b, c} give added {c} and removed {a}; unchanged
        // ids are left alone.
        foreach (string itemId in newItemIds)
        {
          if (!selectedItemIds.Contains(itemId))
            added.Add(itemId);
        }

        foreach (string itemId in selectedItemIds)
        {
          if (!newItemIds.Contains(itemId))
            removed.Add(itemId);
        }

        // With no difference no item is touched and no event is raised.
        if (added.Count == 0 && removed.Count == 0)
          return;

        foreach (Item item in Items)
        {
          if (added.Contains(item.Id))
          {
            // In a multi-select group each changed item raises StateChanged itself, and one more
            // event follows after the loop.
            item.IsSelected = true;
          }
          else if (removed.Contains(item.Id))
          {
            item.IsSelected = false;
          }
        }

        OnStateChanged();
      }
    }

    public delegate bool ActionDelegate(string actionId);

    public bool CanDoAction
    {
      // The action is offered whenever the group is enabled, whether or not a delegate was given.
      get { return _isEnabled; }
    }

    private readonly ActionDelegate _action;

    public bool DoAction()
    {
      // Returns false when no action delegate was supplied; otherwise passes the group id to the
      // delegate.
      return _action != null && _action(_id);
    }

    public IPreferenceAction PreferenceAction
    {
      get; set;
    }

    private readonly List<Item> _items;
    public IList<Item> Items
    {
      get { return _items; }
    }

    #endregion

  }
}

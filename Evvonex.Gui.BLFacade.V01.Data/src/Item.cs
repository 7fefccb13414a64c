/*
 * A single selectable entry of a Group, with an id, an optional fixed name token, an info id and a
 * selected flag. Selection changes go through SetIsSelected, which follows the parent's selection
 * mode. In single-select groups, selecting with broadcast is routed through the parent so that the
 * other items are cleared.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
  class Item : IItem
  {
    #region Member

    private readonly Group _parent;
    private int _index;
    private readonly string _itemId;
    private readonly string _infoId;
    private Token? _itemName;
    private bool _isSelected;

    #endregion

    #region Constructor

    public Item(Group parent, int index, string itemId, string infoId)
    {
      // Items start enabled.
      IsEnabled = true;
      _parent = parent;
      _index = index;
      _itemId = itemId;
      _infoId = infoId;
    }

    public Item(Group parent, int index, string itemId, Token itemName, string infoId)
      : this(parent, index, itemId, infoId)
    {
      _itemName = itemName;
    }

    #endregion

    #region IItem

    public string Id
    {
      get { return _itemId; }
    }

    public Token? Name
    {
      // An explicitly given name token wins; otherwise the id is translated.
      get { return _itemName ?? TranslationHelper.GetToken(_itemId); }
    }

    public Token? Info
    {
      get
      {
        return string.IsNullOrEmpty(_infoId) ? (Token?) null : TranslationHelper.GetToken(_infoId);
      }
    }

    public bool IsEnabled { get; set; }

    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        SetIsSelected(value, broadcast: true);
      }
    }

    /// <summary>
    /// Used by Group to set flags without the re-entrant selection path.
    /// </summary>
    public bool IsSelectedInitial
    {
      set
      {
        SetIsSelected(value, broadcast: false);
      }
    }

    private void SetIsSelected(bool value, bool broadcast)
    {
      // In multi-select groups, only a real change is stored and reported to the parent.
      if (_parent.IsMultiSelect)
      {
        if (_isSelected != value)
        {
          _isSelected = value;
          _parent.OnStateChanged();
        }
      }
      else
      {
        if (value && broadcast)
        {
          // The parent's setter clears all items and selects this one through IsSelectedInitial.
          _parent.SelectedItemId = Id;
        }
        else
        {
          // Deselecting, or a non-broadcast set, only stores the flag and raises no event.
          _isSelected = value;
        }
      }
    }

    #endregion
  }
}

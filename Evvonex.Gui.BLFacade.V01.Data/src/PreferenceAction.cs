/*
 * Wraps a business-layer preference's action as a GUI preference action. The constructor copies
 * the action id, derives the name token from the id and reads the enabled flag, then subscribes to
 * the preference's enabled-changed and finished events. Start forwards to the business layer, and
 * completion is reported through Finished.
 */
using System;
using Evvonex.Bl.Preferencesmanager;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
  /// <summary>
  /// Wraps a business-layer preference action. IsEnabled is read here and refreshed on change, and business-layer
  /// events are relayed with this object as the sender.
  /// </summary>
  internal class PreferenceAction : IPreferenceAction
  {
    public PreferenceAction(IPreference blPreference)
    {
      _blPreference = blPreference;
      Id = _blPreference.GetActionId();
      // The display name is the translation of the action id.
      Name = TranslationHelper.GetToken(Id);
      IsEnabled = _blPreference.IsActionEnabled();

      _blPreference.ActionEnabledChanged += BlPreferenceOnActionEnabledChanged;
      _blPreference.ActionFinished += BlPreferenceOnActionFinished;
    }

    #region Members

    private readonly IPreference _blPreference;

    #endregion

    #region IPreferenceAction Members

    public string Id { get; private set; }

    public Token Name { get; private set; }

    public bool IsEnabled { get; private set; }

    public void Start()
    {
      _blPreference.StartAction();
    }

    #endregion

    #region IPreferenceAction Events

    public event EventHandler<EventArgs<bool>> EnabledChanged;

    public event EventHandler<EventArgs<bool>> Finished;

    #endregion

    #region Event Handler

    private void BlPreferenceOnActionEnabledChanged(object sender, IPreference.ActionEnabledChangedEventArgs actionEnabledChangedEventArgs)
    {
      // The flag is read again from the business layer, not taken from the event arguments; the
      // event still passes on the arguments' enabled value.
      IsEnabled = _blPreference.IsActionEnabled();
      if (EnabledChanged != null)
        EnabledChanged(this, (EventArgs<bool>) actionEnabledChangedEventArgs.Enabled);
    }

    private void BlPreferenceOnActionFinished(object sender, IPreference.ActionFinishedEventArgs actionFinishedEventArgs)
    {
      // Passes on the business layer's success flag as EventArgs<bool>.
      if (Finished != null)
        Finished(this, (EventArgs<bool>) actionFinishedEventArgs.Success);
    }

    #endregion
  }
}

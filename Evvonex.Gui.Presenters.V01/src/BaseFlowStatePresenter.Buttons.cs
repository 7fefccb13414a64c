namespace Evvonex.Gui.Presenters.V01 {
    using System;
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;

    public abstract partial class BaseFlowStatePresenter {
        /// <summary>
        ///     Maps a button to a flow action that has no callback of its own.
        /// </summary>
        protected void MapButton(bool activate, ITrigger button, Token? caption, Token? dialogResult, string action) {
            MapButton(activate, button, caption, dialogResult, action, null);
        }

        /// <summary>
        ///     Runs the mapping of the clicked button that is enabled now (the first one if none is
        ///     marked): its dialog result is kept, then its callback runs, or else its flow action.
        /// </summary>
        private void Button_Click(object sender, EventArgs e) {
            var button = sender as ITrigger;
            if (button == null || !_buttonMap.ContainsKey(button) || _flowController == null) {
                return;
            }

            ButtonProps props = null;
            foreach (var buttonProps in _buttonMap[button]) {
                if (buttonProps.Enabled) {
                    props = buttonProps;
                    break;
                }
            }
            if (props == null) {
                return;
            }

            if (props.DialogResult != null) {
                _dialogResult = props.DialogResult;
            }

            Context.ShowWaitCursor(true);
            if (props.Callback != null) {
                props.Callback();
            }
            else if (!String.IsNullOrEmpty(props.Action) && _flowController.ActionExists(props.Action)) {
                _flowController.ActionExecute(props.Action);
            }
        }
    }
}

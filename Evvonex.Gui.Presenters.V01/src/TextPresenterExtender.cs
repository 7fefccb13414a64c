/*
 * Adds an InitFrom extension that fills a text control from a StringField, copying the field's
 * length limit when it has one.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public static class TextPresenterExtender
	{
		public static void InitFrom(this IText text, StringField stringField)
		{
			// When the field has no limit, the control keeps whatever MaxLength it already had.
			if (stringField.HasMaxLength)
			{
				text.MaxLength = stringField.MaxLength;
			}
			text.Text = stringField.Value;
		}
	}
}

/*
 * Copies a business layer string field into a GUI string field: its maximum length always, and its
 * value unless only restrictions are requested. A value made only of base64 alphabet characters is
 * tried as base64 and replaced by its decoded text when that text ends in a NUL character.
 * InitFromDisposable wraps InitFrom and then disposes the source field.
 */
using System;
using System.Text.RegularExpressions;
using Evvonex.Common;


namespace Evvonex.Gui.BLFacade.V01.Data
{
    public static class BlStringFieldExtender
    {
        /// <summary>
        /// Disposes the business layer field after copying it, so the caller may pass a getter
        /// result inline. A null field only resets the GUI field and is not disposed.
        /// </summary>
        public static void InitFromDisposable(this Evvonex.Gui.Common.StringField stringField,
            Evvonex.Bl.Clientdataeditor.IStringField blStringField, bool initRestrictionsOnly)
        {
            // InitFrom copies the value before the field is disposed below, so the copy must come
            // first.
            stringField.InitFrom(blStringField, initRestrictionsOnly);
            if (blStringField != null)
            {
                blStringField.Dispose();
            }
        }


        public static void InitFrom(this Evvonex.Gui.Common.StringField stringField, Evvonex.Bl.Clientdataeditor.IStringField blStringField,
            bool initRestrictionsOnly)
        {
            if (blStringField == null)
            {
                // A missing business layer field clears the GUI field instead of keeping stale
                // content.
                stringField.Reset();
            }
            else
            {
                // The maximum size is the restriction, so it is copied even when
                // initRestrictionsOnly is true.
                stringField.MaxLength = blStringField.GetMaximumSize();
                if (!initRestrictionsOnly)
                {
                    string value = blStringField.GetValue();

                    // transitory solution for the database string encoding problem
                    //
                    if (!string.IsNullOrEmpty(value) && !Regex.IsMatch(value, @"[^0-9a-zA-Z/\+=]"))
                    {
                        // Code page 0 asks for the default encoding.
                        var encoding = System.Text.Encoding.GetEncoding(0);
                        try
                        {
                            // A candidate such as "Smith" has only letters, so it gets here, but
                            // its length 5 is not valid base64; the FormatException below is
                            // logged and "Smith" is kept unchanged. A value with a space, such as
                            // "New York", never enters this block.
                            byte[] rawBytes = System.Convert.FromBase64String(value);
                            string base64Decoded = encoding.GetString(rawBytes);
                            // Only decoded text ending in NUL replaces the value. Trim removes NUL
                            // characters from both ends. Decoded text without a trailing NUL
                            // leaves the original string in place.
                            if (base64Decoded[base64Decoded.Length - 1] == '\0')
                            {
                                // trim '\0' character
                                value = base64Decoded.Trim('\0');
                            }
                        }
                        catch (FormatException fe)
                        {
                            Log.Warning(fe, "BlStringFieldExtender.InitFrom() cannot decode string field content \"{0}\" -- " +
                                "this need not be an error.", value);
                        }
                        catch (ArgumentException ae)
                        {
                            // The encoding details are only gathered for the log message.
                            string encodingInfo = string.Format("{0}/{1}, {2}, {3}", encoding.CodePage,
                                encoding.WindowsCodePage, encoding.WebName, encoding.EncodingName);
                            Log.Warning(ae, "BlStringFieldExtender.InitFrom() cannot decode string field content " +
                                "\"{0}\" using the default encoding ({1}).", value, encodingInfo);
                        }
                    }
                    // end of transitory solution!
                    stringField.Value = value;
                }
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using TXTextControl;

namespace CalriTia
{
    /// <summary>
    /// the rich text to allow replate document field
    /// </summary>
    public class LetterHelper
    {
        /// <summary>
        /// Replaces every case-sensitive occurrence of key with value, recursing until Find returns
        /// no match after the last value put in.
        /// </summary>
        public static void ReplateField(TextControl rtf, object key, object value, int from = 0)
        {
            try
            {
                // A null value is treated as empty, which removes the placeholder.
                string val = (value ?? "").ToString();

                int start = rtf.Find(key.ToString(), from, FindOptions.MatchCase | FindOptions.NoMessageBox);

                if (start >= 0)
                {
                    rtf.Selection.Text = "";
                    // An RTF value is loaded as formatted text, except the fixed empty-document
                    // RTF, which would otherwise insert a blank paragraph.
                    if (val != "" && val != "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deftab1134{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\colortbl ;\\red0\\green0\\blue0;}\\uc1\\pard\\tx567\\tx1134\\tx1701\\tx2268\\tx2835\\tx3402\\tx3969\\tx4536\\tx5103\\tx5670\\tx6237\\tx6804\\tx7371\\lang1033\\f0\\fs17}" && val.StartsWith("{\\rtf1"))
                    {
                        rtf.Selection.Load(val, StringStreamType.RichTextFormat);
                    }
                    else
                        if (val != "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deftab1134{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\colortbl ;\\red0\\green0\\blue0;}\\uc1\\pard\\tx567\\tx1134\\tx1701\\tx2268\\tx2835\\tx3402\\tx3969\\tx4536\\tx5103\\tx5670\\tx6237\\tx6804\\tx7371\\lang1033\\f0\\fs17}")
                    {
                        rtf.Selection.Text = val;
                    }
                    else
                    {
                        rtf.Selection.Text = "";
                    }
                    // The search goes on after the value just put in, where the caret is, so a value
                    // containing its own key is left as it is.
                    ReplateField(rtf, key, value, rtf.Selection.Start);
                }
            }
            catch (Exception) { }
        }

        public static void ReplateFields(TextControl rtf, List<string> keys, Hashtable values)
        {
            try
            {
                foreach (string key in keys)
                {
                    if (values.Contains(key))
                    {
                        ReplateField(rtf, key, values[key]);
                    }
                    else
                    {
                        // A key with no value still has its placeholder removed.
                        ReplateField(rtf, key, "");
                    }
                }
            }
            catch (Exception) { }
        }
    }
}

/*
 * Extends an Infragistics text editor that holds semicolon-separated recipient addresses so each
 * address acts as one unit. Clicking selects the whole address at the caret, and Backspace or
 * Delete removes the whole address next to it. DetectEmailAdress finds the span between semicolons
 * and checks that it looks like user@host. Click handlers are attached to child controls as they
 * are added and detached as they are removed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace CalriTia
{
    public class RecipientCtrl : Infragistics.Win.UltraWinEditors.UltraTextEditor
    {
        public RecipientCtrl(): base()
        {
        }
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Click += new EventHandler(this.OnClickHandler);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            e.Control.Click -= new EventHandler(this.OnClickHandler);
        }

        private void OnClickHandler(object sender, System.EventArgs e)
        {
            // The selection becomes start up to the exclusive end; nothing changes when the text
            // at the caret is not an address.
            int start=-1, end=-1;
            if (this.DetectEmailAdress(this.Text, this.SelectionStart, out start, out end))
            {
                this.SelectionStart = start;
                this.SelectionLength = end - start;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
                        
            int start, end;
            // Backspace tests the character before the caret and Delete the one at it. When that
            // character lies in an address, the whole address is removed and the keypress is
            // suppressed so the default one-character delete does not also run.
            if (e.KeyCode == Keys.Back && this.SelectionStart>0 && DetectEmailAdress(this.Text, this.SelectionStart - 1, out start, out end))
            {
                this.Text = this.Text.Remove(start, end - start);
                this.SelectionStart = start;
                e.SuppressKeyPress= true;
            }

            if (e.KeyCode == Keys.Delete&& DetectEmailAdress(this.Text, this.SelectionStart, out start, out end))
            {
                this.Text = this.Text.Remove(start, end - start);
                this.SelectionStart = start;
                e.SuppressKeyPress = true;
            }
        }
                
        /// <summary>
        /// Detecta las direcciones de email del control
        /// </summary>
        private bool DetectEmailAdress(string emailstring, int selectionStart, out int start, out int end)
        {   
            // Walks left to the previous ';' or index 0, and right to the next ';' or the last
            // character. "a@b;c@d" at 5 gives start 3 and end 6, then 4 and 7 after the
            // adjustments below, so the substring is "c@d". At or past the end of the text it
            // returns false with start and end set to 0.
            int i=selectionStart;
            if (selectionStart < emailstring.Length)
            {
                while (i > 0)
                {
                    i--;
                    if (emailstring[i].Equals(';'))
                    {
                        break;
                    }
                } 

                start = i;
                i = selectionStart;
                if (emailstring[i] != ';')
                {

                    while (i < emailstring.Length - 1)
                    {
                        if (emailstring[i].Equals(';'))
                        {
                            break;
                        }
                        i++;
                    }
                    end = i;
                }
                else
                { 
                end=selectionStart;
                }

                if (start != end)
                {
                    // The separator itself is dropped from the front of the span.
                    if (emailstring[start].Equals(';')) { start++; }    
                }
                // End becomes exclusive, and a ';' stopped on is excluded.
                if (!emailstring[end].Equals(';')) { end++; }

                string direccion = emailstring.Substring(start, end - start);

                // Requires at least one non-'@' character, then '@', then at least one more
                // character; spaces and further '@' signs after the first are accepted.
                Regex regExpEmail = new Regex(@"^(?<user>[^@]+)@(?<host>.+)$");

                if (regExpEmail.Match(direccion).Success)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                start = 0;
                end = 0;
                return false;
            }
        }
    }
}

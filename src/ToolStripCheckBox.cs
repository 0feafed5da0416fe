/*
 * Lets a CheckBox be placed on a ToolStrip or StatusStrip by hosting either a new CheckBox or one
 * passed in.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace CalriTia
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.StatusStrip | ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripCheckBox : ToolStripControlHost
    {
        public ToolStripCheckBox()
            : base(new CheckBox())
        {
        }
        public ToolStripCheckBox(CheckBox cb)
            : base(cb)
        {
        }

        /// <summary>
        /// Content serialization makes the designer save the hosted CheckBox's own properties; the
        /// cast holds because both constructors pass a CheckBox.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBox MyCheckBox
        {
            get
            {
                return (CheckBox)Control;
            }
        }
    }
}

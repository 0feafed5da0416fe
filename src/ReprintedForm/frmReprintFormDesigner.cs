using System.Windows.Forms;
using Talmevik.Common;

namespace CalriTia.ReprintedForm
{
    public partial class frmReprintFormDesigner : Form
    {

    }
}

// Stand-in for Infragistics' button (Infragistics.Win.Misc.UltraButton): a plain WinForms button.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraButton : Button { }
}

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Talmevik.Common
{
    /// <summary>
    /// A print form as the designers see it. Width and Height are in hundredths of an inch.
    /// PropertyChanged names the changed property ("Width", "Height", "PaperSize", "Landscape",
    /// "HideBackground", "Font").
    /// </summary>
    public interface IPrintForm : INotifyPropertyChanged
    {
        int Width { get; }
        int Height { get; }
        Font Font { get; }
        Image Image { get; }
        bool HideBackground { get; }
        List<PrintFormItem> Items { get; set; }
        string Data { get; set; }
    }
}

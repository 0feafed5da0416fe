/*
 * Holds a list of images, adding nothing to List<Image> but an empty constructor.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CoolPrintPreview
{
	public class PageImageList : List<Image>
	{
		public PageImageList()
		{
		}
	}
}

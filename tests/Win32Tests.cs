/*
 * Checks RECT's move and resize setters, and the text that RECT and WINDOWPOS give from ToString.
 */
using Xunit;

namespace CalriTia.Tests
{
    public class Win32Tests
    {
        [Fact]
        public void RectMovesKeepingItsSizeAndWindowPosNamesItsFlags()
        {
            RECT rect = new RECT { left = 10, top = 20, right = 50, bottom = 80 };
            // Moving to (30,5) keeps width 40 and height 60, giving right 70 and bottom 65.
            // Setting Width and Height then moves only right and bottom.
            rect.Location = new POINT(30, 5);
            Assert.Equal("30:5:70:65", rect.ToString());
            rect.Width = 100;
            rect.Height = 10;
            Assert.Equal("30:5:130:15", rect.ToString());

            WINDOWPOS pos = new WINDOWPOS { x = 1, y = 2, cx = 3, cy = 4, flags = (uint)(SWP_Flags.SWP_NOSIZE | SWP_Flags.SWP_NOZORDER) };
            Assert.Equal("1:2:3:4:SWP_NOSIZE, SWP_NOZORDER", pos.ToString());
        }
    }
}

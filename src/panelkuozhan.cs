using System.Windows.Forms;
using System.Drawing;

namespace Colpanel
{
    /// <summary>
    /// 针对 Panel 对象的扩展。
    /// </summary>
    public static class panelkuozhan
    {
        /// <summary>
        /// 返回控件在 Panel 中的原始坐标。
        /// </summary>
        public static Point GetPanelLocation(this Control c)
        {
            // Throws if Tag is null or not a Point.
            return (Point)c.Tag;
        }
        /// <summary>
        /// 重新加载控件在 Panel 中的原始坐标。
        /// </summary>
        public static void SetPanelLocation(this Control c)
        {
            // Makes the current Location the new unscrolled origin. Call this only while the panel
            // is not scrolled.
            c.Tag = c.Location;
        }
        /// <summary>
        /// 针对 DotNetBar 横向滚动条的扩展，自动设置 Minimum，Maximum。
        /// </summary>
        public static void setscrollbarnum(this DevComponents.DotNetBar.ScrollBar.HScrollBarAdv bar, int num, int maxscrollvalue)
        {
            // With maxscrollvalue 1800, onenum is 20. num is capped at 1800 for the thumb
            // calculation. onenum rounds up and is at least 1, so thumbnum / onenum stays within
            // 0..90.
            int onenum = System.Math.Max(1, (maxscrollvalue + 89) / 90);
            int maximum = 0;
            int largechange = 0;

            bar.Minimum = 0;

            if (num == 0)
            {
                maximum = 10;
                largechange = 11;
            }
            else
            {
                int thumbnum;
                if (num > maxscrollvalue)
                    thumbnum = maxscrollvalue;
                else
                    thumbnum = num;
                // Chosen so that Maximum-LargeChange equals num, while the thumb shrinks as num
                // grows. For example, num 200 gives 200/20 = 10, a divisor of 100-85 = 15,
                // maximum = 1333 and largechange = 1133. At num 1800 the divisor reaches 95,
                // giving maximum = 1894 and largechange = 94.
                maximum = num * 100 / (100 - (95 - thumbnum / onenum));
                largechange = maximum - num;
            }

            bar.Maximum = maximum;
            bar.LargeChange = largechange;
            bar.SmallChange = 1;
        }
        /// <summary>
        /// 针对 DotNetBar 纵向滚动条的扩展，自动设置 Minimum，Maximum。
        /// </summary>
        public static void setscrollbarnum(this DevComponents.DotNetBar.VScrollBarAdv bar, int num, int maxscrollvalue)
        {
            // Same rule as the horizontal overload. onenum is 20 for 1800, and num is capped at
            // 1800 for the thumb size.
            int onenum = System.Math.Max(1, (maxscrollvalue + 89) / 90);
            int maximum=0;
            int largechange=0;
            bar.Minimum = 0;
            
            if (num == 0)
            {
                maximum = 10;
                largechange = 11;
            }
            else
            {
                int thumbnum;
                if (num > maxscrollvalue)
                    thumbnum = maxscrollvalue;
                else
                    thumbnum = num;
                // Maximum-LargeChange equals num. For example, num 200 gives Maximum 1333 and
                // LargeChange 1133.
                maximum = num * 100 / (100 - (95 - thumbnum / onenum));
                largechange = maximum - num;
            }

            bar.Maximum = maximum;
            bar.LargeChange = largechange;
            bar.SmallChange = 1;
        }
    }
}

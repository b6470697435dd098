// Stand-in for the DevComponents DotNetBar library, which no registry here serves. It holds only
// the three controls that Colpanel names, each a plain Windows Forms control that does the real
// work; nothing else of DotNetBar is written.
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>
    /// 面板，Colpanel 的基类。
    /// </summary>
    public class PanelEx : Panel
    {
    }
}

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 纵向滚动条。
    /// </summary>
    public class VScrollBarAdv : VScrollBar
    {
    }
}

namespace DevComponents.DotNetBar.ScrollBar
{
    /// <summary>
    /// 横向滚动条。
    /// </summary>
    public class HScrollBarAdv : HScrollBar
    {
    }
}

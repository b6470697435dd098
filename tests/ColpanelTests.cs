/*
 * xUnit tests place a WheelColpanel in a real Form and check bar visibility, bar geometry, scroll
 * range and child positions. Each test builds its panel through Show and then pumps the message
 * loop with Pump, so the panel's layout has run before any assertion. A Windows Forms timer
 * started in the constructor closes every other open form and counts it in boxes, so a message box
 * cannot block a test. Test parallelization is off, and xUnit makes a fresh instance, form and
 * panel for every test.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using Xunit;

// Windows Forms and its message loop are not for parallel tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Colpanel.Tests
{
    /// <summary>
    /// 让测试能转动鼠标滚轮的 Colpanel。
    /// </summary>
    class WheelColpanel : Colpanel
    {
        public void Wheel(int delta)
        {
            // Tests pass 120 or -120, one wheel notch. A positive delta is expected to lower the
            // bar value and a negative one to raise it.
            OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));
        }
    }

    public class ColpanelTests : IDisposable
    {
        private Form form = new Form();
        private WheelColpanel panel = new WheelColpanel();
        /// <summary>
        /// A Forms timer ticks on the UI thread, so it fires during the DoEvents calls in Pump.
        /// </summary>
        private System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
        private int boxes = 0;

        /// <summary>
        /// 关掉面板弹出的消息框并计数，出错时测试失败而不是卡住。
        /// </summary>
        public ColpanelTests()
        {
            closer.Interval = 50;
            closer.Tick += (s, e) =>
            {
                // Closing a form changes OpenForms, so the loop walks a copy instead of the live
                // collection.
                foreach (Form box in new System.Collections.ArrayList(Application.OpenForms))
                {
                    // boxes counts every closed form, and ChildWithOtherTagDataIsLeftOutOfLayout
                    // expects it to stay zero.
                    if (box != form) { box.Close(); boxes++; }
                }
            };
            closer.Start();
        }

        /// <summary>
        /// 一个 200x300 的 Colpanel 放在显示的 Form 中，加入子控件后初始化。
        /// </summary>
        private Control[] Show(params Rectangle[] children)
        {
            // The form is larger than the panel, so only the panel's 200-wide, 300-tall bounds
            // decide whether content overflows.
            form.ClientSize = new Size(600, 600);
            panel.Bounds = new Rectangle(0, 0, 200, 300);
            form.Controls.Add(panel);
            Control[] objs = new Control[children.Length];
            for (int i = 0; i < children.Length; i++)
            {
                objs[i] = new Label();
                objs[i].Bounds = children[i];
                panel.Controls.Add(objs[i]);
            }
            panel.panel_init();
            form.Show();
            Pump();
            return objs;
        }
        /// <summary>
        /// 让面板自己的 10 ms 定时器跑完一次布局。
        /// </summary>
        private static void Pump()
        {
            // Ten rounds of DoEvents with 15 ms sleeps give roughly 150 ms of message processing.
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(15);
            }
        }
        /// <summary>
        /// The tests treat Maximum minus LargeChange as the scroll range, which is how far the
        /// content reaches past the visible height or width.
        /// </summary>
        private int VRange { get { return panel.vScrollBarAdv1.Maximum - panel.vScrollBarAdv1.LargeChange; } }
        private int HRange { get { return panel.hScrollBarAdv1.Maximum - panel.hScrollBarAdv1.LargeChange; } }

        /// <summary>
        /// Disposing the form also disposes the panel and the labels it holds.
        /// </summary>
        public void Dispose()
        {
            closer.Dispose();
            form.Dispose();
        }

        [Fact]
        public void TallContentGetsVerticalBarThatScrollsChildren()
        {
            // The first label's bottom is 530, past the height of 300, so a vertical bar appears.
            // Its right edge is 60, inside the width of 200, so no horizontal bar appears.
            Control[] objs = Show(new Rectangle(10, 500, 50, 30), new Rectangle(10, 20, 50, 30));
            Assert.True(panel.vScrollBarAdv1.Visible);
            Assert.False(panel.hScrollBarAdv1.Visible);
            Assert.Equal(200 - panel.vScrollBarAdv1.Width, panel.vScrollBarAdv1.Left);
            Assert.Equal(530 - 300, VRange);

            // Scrolling by 200 is expected to move each label up by 200: 500 becomes 300 and 20
            // becomes -180.
            panel.vScrollBarAdv1.Value = 200;
            Pump();
            Assert.Equal(new Point(10, 300), objs[0].Location);
            Assert.Equal(new Point(10, -180), objs[1].Location);
        }

        [Fact]
        public void WideContentGetsHorizontalBarThatScrollsChildren()
        {
            Control[] objs = Show(new Rectangle(400, 10, 50, 30));
            Assert.True(panel.hScrollBarAdv1.Visible);
            Assert.False(panel.vScrollBarAdv1.Visible);
            // With no vertical bar, the horizontal bar sits along the bottom and spans the full
            // width of 200.
            Assert.Equal(300 - panel.hScrollBarAdv1.Height, panel.hScrollBarAdv1.Top);
            Assert.Equal(200, panel.hScrollBarAdv1.Width);
            Assert.Equal(450 - 200, HRange);

            // The label moves left by the value: 400 - 100 = 300.
            panel.hScrollBarAdv1.Value = 100;
            Pump();
            Assert.Equal(new Point(300, 10), objs[0].Location);
        }

        [Fact]
        public void EachBarTakesRoomFromTheOther()
        {
            // 内容高 290 < 300，但横向滚动条占去底部后纵向滚动条也要出现。
            Show(new Rectangle(10, 260, 400, 30));
            // The content is 410 wide, so the horizontal bar appears first. Its height then
            // shrinks the visible height below the content's 290.
            Assert.True(panel.hScrollBarAdv1.Visible);
            Assert.True(panel.vScrollBarAdv1.Visible);
            Assert.Equal(290 - (300 - panel.hScrollBarAdv1.Height), VRange);
            Assert.Equal(410 - (200 - panel.vScrollBarAdv1.Width), HRange);
            // The horizontal bar is shortened to leave the corner to the vertical bar.
            Assert.Equal(200 - panel.vScrollBarAdv1.Width, panel.hScrollBarAdv1.Width);
        }

        [Fact]
        public void WheelMovesATenthOfTheRangeWithinItsEnds()
        {
            // 内容高 500，范围 200，每格 20。
            Show(new Rectangle(10, 470, 50, 30));
            Assert.Equal(200, VRange);
            // At value 0, a wheel-up stays at 0. Later, 190 + 20 = 210 is clamped to 200, and 200
            // - 20 = 180.
            panel.Wheel(120);
            Assert.Equal(0, panel.vScrollBarAdv1.Value);
            panel.Wheel(-120);
            Assert.Equal(20, panel.vScrollBarAdv1.Value);
            panel.vScrollBarAdv1.Value = 190;
            panel.Wheel(-120);
            Assert.Equal(200, panel.vScrollBarAdv1.Value);
            panel.Wheel(120);
            Assert.Equal(180, panel.vScrollBarAdv1.Value);
        }

        [Fact]
        public void WheelMovesHorizontalBarOnlyWithoutVerticalBar()
        {
            Control[] objs = Show(new Rectangle(400, 10, 50, 30));
            // With only the horizontal bar present, one notch moves it by HRange / 10 = 250 / 10 =
            // 25.
            panel.Wheel(-120);
            int value = panel.hScrollBarAdv1.Value;
            Assert.Equal(HRange / 10, value);

            // 出现纵向滚动条后滚轮只移动它。
            objs[0].Top = 500;
            // The label's bottom is now 530, so a vertical bar appears. VRange then becomes 530
            // minus (300 minus the horizontal bar's height).
            Pump();
            panel.Wheel(-120);
            Assert.Equal(value, panel.hScrollBarAdv1.Value);
            Assert.Equal(VRange / 10, panel.vScrollBarAdv1.Value);
        }

        [Fact]
        public void AddingChildPastTheEdgeShowsBar()
        {
            Show(new Rectangle(10, 20, 50, 30));
            Assert.False(panel.vScrollBarAdv1.Visible);
            // This child is added after panel_init, and its bottom of 430 gives a range of 430 -
            // 300 = 130.
            panel.Controls.Add(new Label { Bounds = new Rectangle(10, 400, 50, 30) });
            Pump();
            Assert.True(panel.vScrollBarAdv1.Visible);
            Assert.Equal(130, VRange);
        }

        /// <summary>
        /// Each value is one way to bring the content back within the panel's height.
        /// </summary>
        public enum Undo { Remove, Shrink, Hide, EnlargePanel }

        [Theory]
        [InlineData(Undo.Remove)]
        [InlineData(Undo.Shrink)]
        [InlineData(Undo.Hide)]
        [InlineData(Undo.EnlargePanel)]
        public void UndoingOverflowHidesBarAndRestoresChildren(Undo undo)
        {
            // The second label's bottom is 350, which gives a range of 50. Scrolling by 50 moves
            // the first label from 20 to -30.
            Control[] objs = Show(new Rectangle(10, 20, 50, 30), new Rectangle(10, 200, 50, 150));
            panel.vScrollBarAdv1.Value = 50;
            Pump();
            Assert.Equal(new Point(10, -30), objs[0].Location);

            if (undo == Undo.Remove) panel.Controls.Remove(objs[1]);
            // A height of 20 puts the label's bottom at 220. Removing, hiding and a 400-high panel
            // likewise leave nothing past the visible height.
            if (undo == Undo.Shrink) objs[1].Height = 20;
            if (undo == Undo.Hide) objs[1].Visible = false;
            if (undo == Undo.EnlargePanel) panel.Height = 400;
            Pump();
            // Once nothing overflows, the bar is expected to hide, reset to 0, and return every
            // child to its unscrolled spot.
            Assert.False(panel.vScrollBarAdv1.Visible);
            Assert.Equal(0, panel.vScrollBarAdv1.Value);
            Assert.Equal(new Point(10, 20), objs[0].Location);
        }

        [Fact]
        public void ChildWithOtherTagDataIsLeftOutOfLayout()
        {
            Control[] objs = Show(new Rectangle(10, 20, 50, 30));
            // This label reaches 730, yet the range is expected to stay 530 - 300, set by objs[0]
            // alone. Its Tag must also stay unchanged.
            Label other = new Label { Bounds = new Rectangle(10, 600, 50, 30), Tag = "data" };
            panel.Controls.Add(other);
            other.Top = 700;
            objs[0].Top = 500;
            Pump();
            Assert.Equal(0, boxes);
            Assert.Equal("data", other.Tag);
            Assert.True(panel.vScrollBarAdv1.Visible);
            Assert.Equal(530 - 300, VRange);
        }

        [Fact]
        public void ObjrefstateFalsePausesLayoutUntilTrue()
        {
            Control[] objs = Show(new Rectangle(10, 20, 50, 30));
            // While this is false, moving a child past the edge is expected to leave the bar
            // hidden. Setting it true is expected to bring the bar back.
            panel.objrefstate = false;
            objs[0].Top = 500;
            Pump();
            Assert.False(panel.vScrollBarAdv1.Visible);
            panel.objrefstate = true;
            Pump();
            Assert.True(panel.vScrollBarAdv1.Visible);
        }

        [Fact]
        public void PanelLocationIsTheUnscrolledPosition()
        {
            Control[] objs = Show(new Rectangle(10, 500, 50, 30));
            panel.vScrollBarAdv1.Value = 200;
            Pump();
            // The child is physically at (10, 300), but GetPanelLocation is expected to report its
            // unscrolled (10, 500). After SetPanelLocation, the current position becomes the
            // stored one.
            Assert.Equal(new Point(10, 500), objs[0].GetPanelLocation());
            objs[0].SetPanelLocation();
            Assert.Equal(new Point(10, 300), objs[0].GetPanelLocation());
        }

        /// <summary>
        /// In every row but the first, Maximum minus LargeChange equals num, for example 1333 -
        /// 1133 = 200. For num 0 it is 10 - 11.
        /// </summary>
        [Theory]
        [InlineData(0, 1800, 10, 11)]
        [InlineData(200, 1800, 1333, 1133)]
        [InlineData(1800, 1800, 1894, 94)]
        [InlineData(3600, 1800, 3789, 189)]
        [InlineData(50, 50, 90, 40)]
        [InlineData(500, 500, 568, 68)]
        public void SetscrollbarnumSizesBothBarTypes(int num, int maxscrollvalue, int maximum, int largechange)
        {
            // This needs no Show, since only the bars' own Maximum and LargeChange are read.
            panel.vScrollBarAdv1.setscrollbarnum(num, maxscrollvalue);
            panel.hScrollBarAdv1.setscrollbarnum(num, maxscrollvalue);
            Assert.Equal(maximum, panel.vScrollBarAdv1.Maximum);
            Assert.Equal(largechange, panel.vScrollBarAdv1.LargeChange);
            Assert.Equal(maximum, panel.hScrollBarAdv1.Maximum);
            Assert.Equal(largechange, panel.hScrollBarAdv1.LargeChange);
        }
    }
}

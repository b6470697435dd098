/*
 * Scrolls the panel's child controls with two skinned scroll bars instead of the panel's
 * AutoScroll. Each child's unscrolled position is kept as a Point in its Tag. panel_init must be
 * called once the children are in place: it hooks child, panel and bar events, and those events
 * start a 10 ms timer. Each tick runs one layout pass, refall, which measures the content from the
 * Tags, sizes, shows or hides the bars, and moves each child to its Tag minus the bar values. The
 * flags scrollchange and Isobjchange are off while the pass runs, so the pass's own bar and
 * location changes neither restart it nor overwrite Tags.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace Colpanel
{
    public partial class Colpanel : PanelEx
    {
        /// <summary>
        /// DotNetBar 中带皮肤的横向滚动条。
        /// </summary>
        public DevComponents.DotNetBar.ScrollBar.HScrollBarAdv hScrollBarAdv1;
        /// <summary>
        /// DotNetBar 中带皮肤的纵向滚动条。
        /// </summary>
        public DevComponents.DotNetBar.VScrollBarAdv vScrollBarAdv1;

        /// <summary>
        /// 初始化 Colpanel 控件。
        /// </summary>
        public Colpanel()
        {
            InitializeComponent();
            // The bars start hidden at zero; refall alone decides later whether each one is shown.
            vScrollBarAdv1.Visible = false;
            hScrollBarAdv1.Visible = false;
            vScrollBarAdv1.Value = 0;
            hScrollBarAdv1.Value = 0;
        }
        /// <summary>
        /// 初始化操作。
        /// </summary>
        public void panel_init()//初始化
        {
            try
            {
                // A null timer also marks the panel as not yet initialised, so repeated calls
                // attach nothing twice.
                if (timershow == null)
                {
                    timershow = new Timer();
                    timershow.Enabled = false;
                    // The timer is only switched on by events and off again at the end of each
                    // tick, so changes made within the same interval are merged into one pass.
                    timershow.Interval = 10;
                    timershow.Tick += new EventHandler(timershow_Tick);
                    // AutoScroll is off so the panel's own scrolling cannot move children
                    // alongside the bars.
                    this.AutoScroll = false;
                    vScrollBarAdv1.ValueChanged += new EventHandler(scrollValueChanged);
                    hScrollBarAdv1.ValueChanged += new EventHandler(scrollValueChanged);
                    foreach (Control obj in this.Controls)
                    {
                        if (obj != vScrollBarAdv1 && obj != hScrollBarAdv1)
                        {

                            // Nothing has been scrolled yet, so the current Location is recorded
                            // as the child's unscrolled position.
                            obj.Tag = obj.Location;
                            obj.LocationChanged += new EventHandler(objLocationChanged);
                            obj.SizeChanged += new EventHandler(objChanged);
                            obj.VisibleChanged += new EventHandler(objChanged);
                            obj.Disposed += new EventHandler(objChanged);
                        }
                    }
                    // The timer is not started here, so the first pass waits for an event or for
                    // objrefstate to be set.
                    this.ControlAdded += new ControlEventHandler(thisControlAdded);
                    this.ControlRemoved += new ControlEventHandler(thisControlRemoved);
                    this.SizeChanged += new EventHandler(thisSizeChanged);
                    this.MouseWheel += new MouseEventHandler(thisMouseWheel);
                    thisobjrefstate = true;
                    Isobjchange = true;
                    scrollchange = true;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        void scrollValueChanged(object sender, EventArgs e)
        {
            // scrollchange is false while the layout pass runs. Value changes caused by its own
            // clamping therefore do not set refobj or re-arm the timer.
            if (scrollchange && timershow!=null)
            {
                refobj = true;
                timershow.Enabled = true;
            }
        }
        void thisControlRemoved(object sender, ControlEventArgs e)
        {
            // Each new EventHandler compares equal to the one added earlier for the same method
            // and instance, so these lines detach it.
            e.Control.LocationChanged -= new EventHandler(objLocationChanged);
            e.Control.SizeChanged -= new EventHandler(objChanged);
            e.Control.VisibleChanged -= new EventHandler(objChanged);
            e.Control.Disposed -= new EventHandler(objChanged);
            // Re-running the pass lets the content size be measured again without the removed
            // child.
            if (timershow != null)
                timershow.Enabled = true;
        }
        void thisControlAdded(object sender, ControlEventArgs e)
        {
            try
            {
                // A null Tag, or a Point Tag with both coordinates below 30000, takes the current
                // Location. Other Point Tags are kept, and a Tag of any other type makes refall
                // skip the child. For example, a child added at (10,500) while the vertical bar is
                // at 200 gets Tag (10,500) and is then placed at (10,300).
                if (e.Control.Tag == null)
                {
                    e.Control.Tag = e.Control.Location;
                }
                else if (e.Control.Tag is Point)
                {
                    Point thistag = (Point)e.Control.Tag;
                    if (thistag.X < 30000 && thistag.Y < 30000)
                        e.Control.Tag = e.Control.Location;
                }
                e.Control.LocationChanged += new EventHandler(objLocationChanged);
                e.Control.SizeChanged += new EventHandler(objChanged);
                e.Control.VisibleChanged += new EventHandler(objChanged);
                e.Control.Disposed += new EventHandler(objChanged);
                if (timershow != null)
                    timershow.Enabled = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        void thisSizeChanged(object sender, EventArgs e)
        {
            if (timershow != null)
                timershow.Enabled = true;
        }
        void thisMouseWheel(object sender, MouseEventArgs e)
        {
            // The vertical bar takes the wheel when it is visible, otherwise the horizontal one. A
            // step is a tenth of Maximum-LargeChange, which setscrollbarnum makes equal to the
            // hidden extent, so 200 hidden pixels give 20 per notch whatever the size of Delta.
            // The new Value fires scrollValueChanged, which schedules the pass.
            int value = 0;
            if (vScrollBarAdv1.Visible)
            {
                if (e.Delta > 0)
                {
                    value = vScrollBarAdv1.Value - (vScrollBarAdv1.Maximum-vScrollBarAdv1.LargeChange) / 10;
                }
                else if (e.Delta < 0)
                {
                    value = vScrollBarAdv1.Value + (vScrollBarAdv1.Maximum - vScrollBarAdv1.LargeChange) / 10;
                }
                if (value < 0) value = 0;
                if (value > (vScrollBarAdv1.Maximum - vScrollBarAdv1.LargeChange))
                    value = vScrollBarAdv1.Maximum - vScrollBarAdv1.LargeChange;
                if (vScrollBarAdv1.Value != value)
                    vScrollBarAdv1.Value = value;
            }
            else if (hScrollBarAdv1.Visible)
            {
                if (e.Delta > 0)
                {
                    value = hScrollBarAdv1.Value - (hScrollBarAdv1.Maximum - hScrollBarAdv1.LargeChange) / 10;
                }
                else if (e.Delta < 0)
                {
                    value = hScrollBarAdv1.Value + (hScrollBarAdv1.Maximum - hScrollBarAdv1.LargeChange) / 10;
                }
                if (value < 0) value = 0;
                if (value > (hScrollBarAdv1.Maximum - hScrollBarAdv1.LargeChange))
                    value = hScrollBarAdv1.Maximum - hScrollBarAdv1.LargeChange;
                if (hScrollBarAdv1.Value != value)
                    hScrollBarAdv1.Value = value;
            }
        }
        /// <summary>
        /// 设置或获取子控件改变时是否刷新当前 Panel。
        /// </summary>
        public bool objrefstate
        {
            get
            {
                return thisobjrefstate;
            }

            // Setting the property re-arms the timer, so turning it on applies at once; turning it
            // off only stops later passes.
            set
            {
                thisobjrefstate = value;
                if (timershow != null) timershow.Enabled = true;
            }
        }
        /// <summary>
        /// A move made outside the pass is recorded in Tag as the new position. The timer is not
        /// started here, so the move is laid out at the next pass.
        /// </summary>
        void objLocationChanged(object sender, EventArgs e)
        {
            if (timershow != null)
            {
                // Isobjchange is false while refall moves children, so those moves leave the Tags
                // alone.
                if (Isobjchange)
                {
                    Control obj = (Control)sender;
                    if (obj != vScrollBarAdv1 && obj != hScrollBarAdv1)//如果是滚动条不刷新
                    {
                        if (obj.Tag == null)
                        {
                            obj.Tag = obj.Location;
                        }
                        else if (obj.Tag is Point)
                        {
                            Point thistag = (Point)obj.Tag;
                            if (thistag.X < 30000 && thistag.Y < 30000)
                                obj.Tag = obj.Location;
                        }
                    }
                }
            }
        }
        void objChanged(object sender, EventArgs e)
        {
            if (timershow != null)
            {
                // Size, visibility and disposal changes schedule a pass, except for those the pass
                // causes itself.
                if (Isobjchange)
                {
                    timershow.Enabled = true;
                }
            }
        }
        /// <summary>
        /// thisobjrefstate decides whether a tick runs the pass; refobj asks the pass to reposition
        /// children and is set by bar moves and content size changes.
        /// </summary>
        private bool thisobjrefstate = false;
        private bool Isobjchange = false;
        private bool scrollchange = false;
        private bool refobj = false;
        private void refall()
        {
            scrollchange = false;
            // The bars are put back into this panel if they have been moved into another parent.
            if (vScrollBarAdv1.Parent != this)
                vScrollBarAdv1.Parent = this;
            if (hScrollBarAdv1.Parent != this)
                hScrollBarAdv1.Parent = this;
            int width=0, height=0, num;
            bool b_width = false, b_height = false;
            // The content extent is the largest right and bottom edge of the visible children,
            // taken from Tag. For example, Tags (0,0) at 100x50 and (20,300) at 80x40 give width
            // 100 and height 340.
            foreach (Control obj in this.Controls)
            {
                // Children without a position in Tag are left out of both the content size and
                // the repositioning.
                if (!(obj.Tag is Point)) continue;
                if (obj != vScrollBarAdv1 && obj != hScrollBarAdv1)//如果是滚动条不刷新
                {
                    if (obj.Visible)
                    {
                        Point thistag = (Point)obj.Tag;
                        if (height < thistag.Y + obj.Height)
                            height = thistag.Y + obj.Height;
                        if (width < thistag.X + obj.Width)
                            width = thistag.X + obj.Width;
                    }
                }
            }
            //判断有无滚动条
            if (height > this.Height) b_height = true;
            // A bar that appears takes space from the other direction, so the check is repeated
            // with that space removed. For example, a 200x330 panel with 210x320 content needs a
            // horizontal bar; with a 17-pixel bar, 320 > 313 then needs a vertical bar too.
            if (width > this.Width) b_width = true;
            if (height > (b_width ? this.Height - hScrollBarAdv1.Height : this.Height)) b_height = true;
            if (width > (b_height ? this.Width - vScrollBarAdv1.Width : this.Width)) b_width = true;
            //是否刷新滚动条
            if (height != objs_height || width != objs_width)
            {
                refobj = true;
                objs_height = height;
                objs_width = width;
            }
            
            if (b_height)
            {
                //设置滚动条
                num = height - (b_width ? this.Height-hScrollBarAdv1.Height : this.Height);
                vScrollBarAdv1.setscrollbarnum(num,1800);
                //设置位置
                vScrollBarAdv1.Top = 0;
                // The vertical bar spans the full right edge, while the horizontal bar is
                // shortened to leave that column free.
                vScrollBarAdv1.Left = this.Width - vScrollBarAdv1.Width;
                vScrollBarAdv1.Height = this.Height;
                //判断数据是否有效
                if (vScrollBarAdv1.Value > vScrollBarAdv1.Maximum - vScrollBarAdv1.LargeChange)
                    vScrollBarAdv1.Value = vScrollBarAdv1.Maximum - vScrollBarAdv1.LargeChange;
                if (vScrollBarAdv1.Value < 0)
                    vScrollBarAdv1.Value = 0;
                //显示
                if (!vScrollBarAdv1.Visible)
                    vScrollBarAdv1.Visible = true;
                // BringToFront keeps the bar above the children that scroll under it.
                vScrollBarAdv1.BringToFront();
            }
            else
            {
                if (vScrollBarAdv1.Visible)
                    vScrollBarAdv1.Visible = false;
                // A hidden bar is reset to zero so the children return to their Tag positions on
                // that axis.
                vScrollBarAdv1.Value = 0;
            }
            if (b_width)
            {
                //设置滚动条
                num = width - (b_height ? this.Width - vScrollBarAdv1.Width : this.Width);
                hScrollBarAdv1.setscrollbarnum(num,1800);
                //设置位置
                hScrollBarAdv1.Top = this.Height - hScrollBarAdv1.Height;
                hScrollBarAdv1.Left = 0;
                hScrollBarAdv1.Width = b_height ? this.Width - vScrollBarAdv1.Width : this.Width;
                //判断数据是否有效
                if (hScrollBarAdv1.Value > hScrollBarAdv1.Maximum - hScrollBarAdv1.LargeChange)
                    hScrollBarAdv1.Value = hScrollBarAdv1.Maximum - hScrollBarAdv1.LargeChange;
                if (hScrollBarAdv1.Value < 0)
                    hScrollBarAdv1.Value = 0;
                //显示
                if (!hScrollBarAdv1.Visible)
                    hScrollBarAdv1.Visible = true;
                hScrollBarAdv1.BringToFront();
            }
            else
            {
                if (hScrollBarAdv1.Visible)
                    hScrollBarAdv1.Visible = false;
                hScrollBarAdv1.Value = 0;
            }
            //刷新控件
            if (refobj)
            {
                // These Location writes would otherwise reach objLocationChanged and overwrite the
                // Tags with scrolled positions.
                Isobjchange = false;
                foreach (Control obj in this.Controls)
                {
                    if (!(obj.Tag is Point)) continue;
                    if (obj != vScrollBarAdv1 && obj != hScrollBarAdv1)//如果是滚动条不刷新
                    {
                        if (obj.Visible)
                        {
                            Point thistag = (Point)obj.Tag;
                            // For example, Tag (20,300) with the vertical bar at 150 and the
                            // horizontal bar at 0 gives (20,150).
                            Point thispoint = new Point(thistag.X - hScrollBarAdv1.Value, thistag.Y - vScrollBarAdv1.Value);
                            if (thispoint != obj.Location)
                                obj.Location = thispoint;
                        }
                    }
                }
                Isobjchange = true;
            }
            // Bar changes from the user schedule passes again from here on.
            scrollchange = true;
        }
        private int objs_width=0;
        private int objs_height=0;
        private Timer timershow=null;
        void timershow_Tick(object sender, EventArgs e)
        {
            try
            {
                // When objrefstate is false, a tick only switches the timer off.
                if (thisobjrefstate)
                    refall();
            }
            catch (Exception err)
            {
                // The timer is switched off before the message box, whose message loop would
                // otherwise run a failing pass again every 10 ms.
                timershow.Enabled = false;
                MessageBox.Show(err.Message);
            }
            // The timer stays off after each pass until an event re-arms it.
            timershow.Enabled = false;
        }
    }
}

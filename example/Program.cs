/*
 * Builds a 300x200 window that a single Colpanel fills and gives it eight diagonally placed
 * buttons. It calls panel_init once every button is in, then runs the message loop.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Colpanel.Example
{
    static class Program
    {
        /// <summary>
        /// 示例：一个 Form 中放一个 Colpanel，子控件比面板更高更宽。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "Colpanel";
            form.ClientSize = new Size(300, 200);
            Colpanel panel = new Colpanel();
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            // 子控件伸出面板的下边和右边，两个滚动条都会出现。
            for (int i = 0; i < 8; i++)
            {
                Button button = new Button();
                button.Text = "Button " + i;
                // Button i sits at (10 + 60i, 10 + 50i). Button 7 spans x 430 to 530 and y 360 to
                // 390, well past the 300x200 client area.
                button.Location = new Point(10 + i * 60, 10 + i * 50);
                button.Size = new Size(100, 30);
                panel.Controls.Add(button);
            }
            // This runs after all children are added and before the form is shown, the same order
            // the tests' Show helper uses.
            panel.panel_init();
            Application.Run(form);
        }
    }
}

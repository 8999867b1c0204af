/*
 * Wraps one content view in a bordered panel with a title bar that shows a title and a Close
 * label. A frame is built either empty or around a view, and LoadPanel can swap the view later.
 * Each time, the view gets the desktop and a back-link to this frame, which the desktop and the
 * view use to walk up the layout. Active and Deactive only recolor the title bar and set the flag
 * IsActive reports, and clicking Close hands the frame to the desktop for removal.
 */
using System.Windows.Forms;
using System.Drawing;

namespace rennevel
{
    public class Ko2FrameView : Ko2ContainerView
    {
        /// <summary>
        /// Shared by all frames and bumped once per frame, giving default titles View1, View2 and
        /// so on; it is never decremented, so numbers are not reused after a close.
        /// </summary>
        private static int count = 0;

        protected Panel m_titlebar;
        protected Label m_title;
        protected Panel m_frame;
        protected RenneVel m_desktop;
        protected Ko2View m_view;
        protected Label m_close;

        protected bool m_active = false;

        public Ko2FrameView(RenneVel desktop)
        {
            Initalize(desktop);
        }

        public Ko2FrameView(RenneVel desktop, Ko2View view)
        {
            Initalize(desktop);
            view.Dock = DockStyle.Fill;
            m_frame.Controls.Add(view);
            // An empty view name keeps the default numbered title.
            if (view.Name != "")
            {
                this.Title = view.Name;
            }
            view.Desktop = this.m_desktop;
            this.m_view = view;
            view.Holder = this;
        }

        private void Initalize(RenneVel desktop)
        {
            m_desktop = desktop;

            count++;

            Font font = new Font("Meiryo UI", 9);

            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Dock = DockStyle.Fill;

            // The fill panel is added before the top-docked title bar; Windows Forms docks the
            // later-added control first, so the bar takes its strip and the frame fills what is
            // left.
            m_frame = new Panel();
            m_frame.Dock = DockStyle.Fill;
            this.Controls.Add(m_frame);

            m_titlebar = new Panel();
            // The bar height follows the line height of the 9-point font so the labels fit.
            m_titlebar.Height  = (int)font.GetHeight();
            m_titlebar.BackColor = Color.Black;
            m_titlebar.Dock = DockStyle.Top;
            this.Controls.Add(m_titlebar);

            m_title = new Label();
            m_titlebar.Controls.Add(m_title);
            m_title.Text = "View" + count.ToString();
            m_title.ForeColor = Color.White;
            m_title.Dock = DockStyle.Left;
            m_title.Font = font;
            m_title.AutoSize = true;

            m_close = new Label();
            m_titlebar.Controls.Add(m_close);
            m_close.Text = "Close";
            m_close.ForeColor = Color.White;
            m_close.Dock = DockStyle.Right;
            m_close.Font = font;
            m_close.AutoSize = true;
            m_close.MouseClick += Ko2FrameClose_MouseClick;

            // New frames start in the inactive gray style; the desktop activates one explicitly.
            Deactive();
        }

        public void Active()
        {
            m_active = true;
            m_titlebar.BackColor = Color.Black;
            m_title.ForeColor = Color.White;
        }

        public void Deactive()
        {
            m_active = false;
            m_titlebar.BackColor = Color.Gray;
            m_title.ForeColor = Color.Black;
        }

        public bool IsActive()
        {
            return m_active;
        }

        private void Ko2FrameClose_MouseClick(object sender, MouseEventArgs e)
        {
            m_desktop.DeleteView(this);
        }

        /// <summary>
        /// A disabled label receives no mouse clicks, so this frame can no longer be closed with
        /// the Close label.
        /// </summary>
        public void DisableCloseButton()
        {
            m_close.Enabled = false;
        }

        /// <summary>
        /// Same wiring as the two-argument constructor, done after removing whatever the frame
        /// held.
        /// </summary>
        public void LoadPanel(Ko2View view)
        {
            m_frame.Controls.Clear();
            view.Dock = DockStyle.Fill;
            m_frame.Controls.Add(view);
            if (view.Name != "")
            {
                this.Title = view.Name;
            }
            view.Desktop = this.m_desktop;
            this.m_view = view;
            view.Holder = this;
        }

        public string Title
        {
            get
            {
                return m_title.Text;
            }
            set
            {
                m_title.Text = value;
            }
        }

        public Ko2View View
        {
            get
            {
                return m_view;
            }
        }
    }
}

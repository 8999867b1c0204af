/*
 * A 24-pixel panel holding one label that fills it; Message replaces the label text and cannot be
 * read back.
 */
using System.Windows.Forms;

namespace rennevel
{
    public class Ko2StatusBar : Panel
    {
        Label m_status = new Label();

        public Ko2StatusBar()
        {
            Height = 24;
            Font = new System.Drawing.Font("Meiryo UI", 9);

            m_status.Dock = DockStyle.Fill;

            Controls.Add(m_status);
        }

        public string Message
        {
            set
            {
                m_status.Text = value;
            }
        }
    }
}

/*
 * Shows one file by choosing a child view from its extension: text and log files go to a text
 * view, bitmap, JPEG, PNG and GIF files to an image view, and PDF and HTML files to a web view.
 * The three child views are made once in the constructor and swapped in and out of this control's
 * children; Controls.Clear removes them without disposing them, so each keeps its state between
 * files.
 */
using System.IO;
using System.Windows.Forms;


namespace rennevel
{
    public class Ko2FileView : Ko2View
    {
        private Ko2TextView m_textView;
        private Ko2ImageView m_imageView;
        private Ko2WebView m_webView;

        public Ko2FileView()
        {
            Name = "FileView";
            m_textView = new Ko2TextView();
            m_textView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_imageView = new Ko2ImageView();
            m_imageView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_webView = new Ko2WebView();
            m_webView.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        public void ViewFile(string file)
        {
            var info = new FileInfo(file);
            if (!info.Exists)
            {
                Desktop.Message("doesn't exist '" + file + "'.");
                return;
            }
            // An unlisted extension changes nothing, so the file viewed before stays on screen;
            // for listed ones, Desktop and Holder are passed down before each ViewFile call.
            switch (info.Extension.ToLower())
            {
            case ".txt": case ".log":
                this.Controls.Clear();
                this.Controls.Add(m_textView);
                m_textView.Desktop = Desktop;
                m_textView.Holder = Holder;
                m_textView.ViewFile(file);
                break;
            case ".bmp": case ".jpg": case ".png": case ".gif":
                this.Controls.Clear();
                this.Controls.Add(m_imageView);
                m_imageView.Desktop = Desktop;
                m_imageView.Holder = Holder;
                m_imageView.ViewFile(file);
                break;
            case ".pdf": case ".htm": case ".html":
                this.Controls.Clear();
                this.Controls.Add(m_webView);
                m_webView.Desktop = Desktop;
                m_webView.Holder = Holder;
                m_webView.ViewFile(file);
                break;
            default:
                break;
            }
        }
    }
}

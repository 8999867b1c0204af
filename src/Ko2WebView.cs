/*
 * Shows a file in a WebBrowser control by navigating to its file URI. The Reactor instance is the
 * browser's scripting object, so page script can call its TestFunc through window.external to show
 * a message box.
 */
using System.Windows.Forms;


namespace rennevel
{
    public class Ko2WebView : Ko2View
    {
        private WebBrowser m_browser;
        
        public Ko2WebView()
        {
            Name = "WebView";
            m_browser = new WebBrowser();
            m_browser.ObjectForScripting = new Reactor();
            m_browser.Dock = DockStyle.Fill;
            m_browser.Navigating += Ko2WebView_Navigating;
            this.Controls.Add(m_browser);
        }

        void Ko2WebView_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        void Invoke()
        {
            m_browser.Document.InvokeScript("sample", new string[]{"あいうえお", "さしすせそ"});
        }

        public void ViewFile(string file)
        {
            // A relative name is made full first, as a Uri takes only absolute paths.
            var uri = new System.Uri(System.IO.Path.GetFullPath(file));
            m_browser.Navigate(uri.AbsoluteUri);
        }

        public class Reactor 
        {
            public void TestFunc(string str)
            {
                MessageBox.Show(str, "戻り値", MessageBoxButtons.OK);
            }
        }
    }
}

/*
 * Provides a text view on a rich text box, which the console and folder views build on, plus a
 * table of colors for message kinds. AppendText writes a piece of text at the end of the box in
 * the color of its kind, then sets the color back to plain for whatever comes next. ViewFile
 * replaces the whole content with a file read as plain text. Ko2TextStyle holds the color for one
 * kind.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace rennevel
{
    public class Ko2TextStyle
    {
        public Color TextColor { get; set; }

        public Ko2TextStyle(Color text)
        {
            TextColor = text;
        }
    }

    public class Ko2TextView : Ko2View
    {
        public enum TextStyle
        {
            PLAIN, 
            WARNING, ERROR, FATAL,
            INFO, VERBOSE, TRACE
        }

        protected RichTextBox m_rtb;
        /// <summary>
        /// Every TextStyle value is added in the constructor, so a lookup by a defined value always
        /// finds a color.
        /// </summary>
        protected Dictionary<TextStyle, Ko2TextStyle> m_styles = new Dictionary<TextStyle, Ko2TextStyle>();

        public Ko2TextView()
        {            
            Name = "TextView";
            m_rtb = new RichTextBox();
            m_rtb.Dock = System.Windows.Forms.DockStyle.Fill;            
            m_rtb.Multiline = true;
            m_rtb.Font = new System.Drawing.Font("ＭＳ ゴシック", 9);
            m_rtb.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.Controls.Add(m_rtb);

            m_styles.Add(TextStyle.PLAIN, 
                         new Ko2TextStyle(Color.Black));
            m_styles.Add(TextStyle.WARNING, 
                         new Ko2TextStyle(Color.Orange));
            m_styles.Add(TextStyle.ERROR, 
                         new Ko2TextStyle(Color.Violet));
            m_styles.Add(TextStyle.FATAL, 
                         new Ko2TextStyle(Color.Brown));
            m_styles.Add(TextStyle.INFO, 
                         new Ko2TextStyle(Color.Green));
            m_styles.Add(TextStyle.VERBOSE, 
                         new Ko2TextStyle(Color.Blue));
            m_styles.Add(TextStyle.TRACE, 
                         new Ko2TextStyle(Color.DarkGray));

            m_rtb.MouseDown += Ko2TextView_MouseDown;
        }

        void Ko2TextView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Desktop.ChangeActiveFrame(Holder);
            // Mono's click alone gives no keyboard focus once a focused control or a dialog is
            // gone, so the box takes it here.
            m_rtb.Focus();
        }

        public RichTextBox GetRichTextBox()
        {
            return m_rtb;
        }

        public void AppendText(string text, TextStyle text_style)
        {
            var style = m_styles[text_style];
            // Selecting an empty range at the end puts the caret there, so setting SelectedText
            // appends instead of replacing a user's selection.
            m_rtb.Select(m_rtb.Text.Length, 0);
            m_rtb.SelectionLength = 0;
            m_rtb.SelectionColor = style.TextColor;
            m_rtb.SelectedText = text;
            // After the insert the caret is again at the end; setting the color to plain there
            // makes later typed text black rather than taking the message's color.
            m_rtb.Select(m_rtb.Text.Length, 0);
            m_rtb.SelectionLength = 0;
            m_rtb.SelectionColor = m_styles[TextStyle.PLAIN].TextColor;
        }

        public void ViewFile(string file)
        {
            m_rtb.LoadFile(file, RichTextBoxStreamType.PlainText);
        }
    }
}

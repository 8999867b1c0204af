/*
 * Shows a folder listing written into the text box by the dir operator, where each entry sits
 * between '<' and '>' or '[' and ']', and lets the user act on entries. A mouse press finds and
 * highlights the entry under the pointer; releasing without dragging opens it, while moving the
 * pointer far enough drags the entry's full path out as a string. Up and Down move the highlight
 * to the entry on the line above or below and open it at once. Opening a folder, "..", or the
 * "*Folder*" entry rebuilds the listing and updates Folder; any other entry goes to the file
 * browser.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace rennevel
{
    public class Ko2FolderView : Ko2TextView
    {
        public string Folder { get; set; }

        /// <summary>
        /// The entry now shown in blue; Find resets its color before marking a new one, and the
        /// arrow keys move from its Line.
        /// </summary>
        private TextRegion m_region = null;
        /// <summary>
        /// Pixels the pointer must move along both axes before a press turns into a drag.
        /// </summary>
        private int m_threshold = 5;
        private Point m_mouse = new Point();
        private bool m_dragging = false;
        /// <summary>
        /// Name of the entry found at the last mouse press, or null once it has been opened or
        /// dragged.
        /// </summary>
        private string m_selected = null;

        public Ko2FolderView()
        {
            Name = "Folder";
            m_rtb.MouseDown += Ko2FolderView_MouseDown;
            m_rtb.MouseMove += Ko2FolderView_MouseMove;
            m_rtb.MouseUp += Ko2FolderView_MouseUp;
            m_rtb.PreviewKeyDown += Ko2FolderView_PreviewKeyDown;
            m_rtb.KeyDown += Ko2FolderView_KeyDown;
        }

        public void HighLighting(int start, int length, Color color)
        {
            m_rtb.Select(start, length);
            m_rtb.SelectionColor = color;
        }

        public string Find(int line, int column)
        {
            if (m_region != null)
            {
                HighLighting(m_region.Start, m_region.Length, m_rtb.ForeColor);
            }
            var first = m_rtb.GetFirstCharIndexFromLine(line);
            // last is the index just before the next line starts, so the searches stay inside the
            // clicked line.
            var last = m_rtb.GetFirstCharIndexFromLine(line+1)-1;
            var index = column + first;
            var start = 0;
            var end = 0;
            // Walks left from the clicked character to the nearest opening bracket; inner spaces
            // are skipped, e.g. "< a.txt >" gives start at 'a'. A click past the end of the text
            // starts at its last character.
            for(int i = Math.Min(index, m_rtb.Text.Length-1); i >= first; --i)
            {
                if (m_rtb.Text[i] == '<' || 
                    m_rtb.Text[i] == '[')
                {
                    start = i+1;
                    while(m_rtb.Text[start]==' ') start++;
                    break;
                }
            }                
            // 0 marks not found: a found start is one past a bracket, so it is at least 1.
            if (start == 0)
            {
                return null;
            }
            // The closing bracket is sought rightward from the clicked character, then end steps
            // back over spaces, so in the same "< a.txt >" it stops on the last 't' and the entry
            // is "a.txt".
            for(int i = index; i <= last; ++i)
            {
                if (m_rtb.Text[i] == '>' ||
                    m_rtb.Text[i] == ']')
                {
                    end = i-1;
                    while(m_rtb.Text[end]==' ') end--;
                    break;
                }
            }    
            if (end == 0)
            {
                return null;
            }
            // Length is end-start+1 because end is the entry's last character, e.g. start 2 and
            // end 6 give 5 characters.
            var selected = m_rtb.Text.Substring(start, end-start+1);
            HighLighting(start, end-start+1, Color.Blue);
            m_region = new TextRegion();
            m_region.Start = start;
            m_region.Length = end-start+1;
            m_region.Line = line;
            return selected;
        }

        /// <summary>
        /// Like the other Find, but takes the first bracketed entry on the line, with no column;
        /// the arrow keys use it.
        /// </summary>
        public string Find(int line)
        {
            if (m_region != null)
            {
                HighLighting(m_region.Start, m_region.Length, m_rtb.ForeColor);
            }
            var first = m_rtb.GetFirstCharIndexFromLine(line);
            var last = m_rtb.GetFirstCharIndexFromLine(line+1)-1;
            var start = 0;
            var end = 0;
            for(int i = first; i <= last; ++i)
            {
                if (m_rtb.Text[i] == '<' || 
                    m_rtb.Text[i] == '[')
                {
                    start = i+1;
                    while(m_rtb.Text[start]==' ') start++;
                    break;
                }
            }                
            if (start == 0)
            {
                return null;
            }
            for(int i = start+1; i <= last; ++i)
            {
                if (m_rtb.Text[i] == '>' ||
                    m_rtb.Text[i] == ']')
                {
                    end = i-1;
                    while(m_rtb.Text[end]==' ') end--;
                    break;
                }
            }    
            if (end == 0)
            {
                return null;
            }
            var selected = m_rtb.Text.Substring(start, end-start+1);
            HighLighting(start, end-start+1, Color.Blue);
            m_region = new TextRegion();
            m_region.Start = start;
            m_region.Length = end-start+1;
            m_region.Line = line;
            return selected;
        }

        void Ko2FolderView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // With nothing highlighted every key is swallowed; otherwise only Up and Down act, and
            // all keys are still marked handled so the listing cannot be edited from the keyboard.
            if (m_region == null)
            {
                e.Handled = true;
                return;
            }
            switch(e.KeyCode)
            {
            case Keys.Up:
                {
                    var line = m_region.Line-1;
                    if (line >= 0)
                    {
                        var selected = Find(line);
                        // Moving the highlight also opens the entry, as a click would, so stepping
                        // onto a folder lists it.
                        if (selected != null) ClickAction(selected);
                    }
                }
                break;
            case Keys.Down:
                {
                    var line = m_region.Line+1;
                    if (line < m_rtb.Lines.Length)
                    {
                        var selected = Find(line);
                        if (selected != null) ClickAction(selected);
                    }
                }
                break;
            }
            e.Handled = true;
        }

        void Ko2FolderView_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            e.IsInputKey = true;     // DO NOT DELETE.
        }

        void Ko2FolderView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {            
            Desktop.ChangeActiveFrame(Holder);
            m_mouse.X = e.X;
            m_mouse.Y = e.Y;
            m_dragging = false;
            var index = m_rtb.GetCharIndexFromPosition(e.Location);
            var line = m_rtb.GetLineFromCharIndex(index);
            var column = index - m_rtb.GetFirstCharIndexFromLine(line);
            m_selected = Find(line, column);
        }

        void Ko2FolderView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_selected == null) return;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (!m_dragging)
                {
                    // Both axes must pass the threshold, so a purely horizontal or vertical move
                    // of any length never starts a drag.
                    m_dragging = 
                        (Math.Abs(e.X - m_mouse.X) > m_threshold &&
                         Math.Abs(e.Y - m_mouse.Y) > m_threshold);
                    if (m_dragging)
                    {
                        // The dragged string is the entry's full path joined with a backslash,
                        // which the console appends as a command argument; DoDragDrop returns only
                        // when the drag ends.
                        m_rtb.DoDragDrop(Folder.TrimEnd('\\', '/') + "\\" + m_selected, 
                                         DragDropEffects.All);
                        // Clearing the entry makes the following MouseUp do nothing, so a drag
                        // never also opens the entry.
                        m_selected = null;                    
                    }
                }
            }
        }

        void Ko2FolderView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_selected == null) return;
            if (!m_dragging)
            {
                ClickAction(m_selected);                
                m_selected = null;
            }
        }

        private void ChangeFolder(string path)
        {
            var op = new Ko2OperatorDir();
            op.Desktop = Desktop;
            op.ConsoleView = Desktop.ConsoleView;
            op.Requester = this;
            // The box is emptied before DirCommand writes the new listing into it, and Folder is
            // set only after, so ".." and later joins use the folder just listed.
            m_rtb.Text = "";
            op.DirCommand(path, m_rtb);
            this.Folder = path;
        }

        private void ClickAction(string selected)
        {
            // "*Folder*" is a fixed entry name that opens a folder dialog rooted at the desktop;
            // cancelling leaves the listing as it is.
            if (selected == "*Folder*")
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                dialog.RootFolder = System.Environment.SpecialFolder.Desktop;
                dialog.ShowNewFolderButton = true;
                if (dialog.ShowDialog(Desktop) == System.Windows.Forms.DialogResult.OK)
                {
                    ChangeFolder(dialog.SelectedPath);
                }
                dialog.Dispose();
            }
            else if (selected == "..")
            {
                // Drops the last path part after '\' or '/', e.g. "C:\a\b" gives "C:\a" and
                // "/a/b" gives "/a"; "C:\a" gives "C:" and "/a" gives "", which have no separator
                // and fall through to "\".
                var folder = Folder.Substring(0, Folder.LastIndexOfAny(new char[] { '\\', '/' }));
                if (folder.IndexOfAny(new char[] { '\\', '/' }) >= 0)
                {
                    ChangeFolder(folder);
                }
                else
                {
                    ChangeFolder("\\");
                }
            }
            else
            {
                // Entries are joined to Folder with one backslash, so at a root such as "\" or
                // "C:\" no doubled separator makes a network path; folders open in place and
                // anything else goes to the file browser.
                var path = Folder.TrimEnd('\\', '/') + "\\" + selected;
                if (System.IO.Directory.Exists(path))
                {
                    ChangeFolder(path);
                }
                else
                {
                    var op = new Ko2OperatorFileBrowse();
                    op.Desktop = Desktop;
                    op.ConsoleView = null;
                    op.Requester = this;
                    op.Browse(path);
                }
            }
        }

        /// <summary>
        /// Where the highlighted entry lies: its line and its character range in the box text.
        /// </summary>
        private class TextRegion
        {
            public int Line { get; set; }
            public int Start { get; set; }
            public int Length { get; set; }
        }
    }
}

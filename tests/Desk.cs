/*
 * Builds a throwaway folder holding a text file, a 4×3 PNG, an HTML file and an empty subfolder,
 * then shows a fresh main window over it. Tests inject input by invoking the controls' protected
 * On* handlers through reflection and then pumping the message queue. Read helpers walk the pane
 * tree from the one root split down to its frame leaves, or look panes up by name. xUnit makes a
 * new instance for each test, and Dispose closes the window, restores the working directory and
 * deletes the folder. Parallel tests are switched off for the assembly, since the window and the
 * working directory are process-wide state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace rennevel.Tests
{
    /// <summary>
    /// A shown main window over a temporary folder (a.txt, c.png, e.html, sub/), driven as the
    /// user's keys and clicks arrive: events are raised on the controls that would get them.
    /// </summary>
    public class Desk : IDisposable
    {
        protected RenneVel m_form = new RenneVel();
        protected string m_dir;
        /// <summary>
        /// Captured at construction so that Dispose can undo tests that change the process working
        /// directory.
        /// </summary>
        string m_cwd = Environment.CurrentDirectory;

        public Desk()
        {
            // The GUID in N form (32 hex digits, no dashes) keeps the folders of separate test
            // instances from colliding.
            m_dir = Path.Combine(Path.GetTempPath(), "rennevel" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(m_dir, "sub"));
            File.WriteAllText(Path.Combine(m_dir, "a.txt"), "hello");
            using (var bitmap = new Bitmap(4, 3))
            {
                bitmap.Save(Path.Combine(m_dir, "c.png"), ImageFormat.Png);
            }
            File.WriteAllText(Path.Combine(m_dir, "e.html"), "<html></html>");
            // Showing the window and pumping once creates the handles and lays out the panes
            // before any test step raises events.
            m_form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            m_form.Dispose();
            Environment.CurrentDirectory = m_cwd;
            // The recursive delete also removes sub/ and the three files, and it runs only after
            // the working directory has been moved away from this folder.
            Directory.Delete(m_dir, true);
        }

        public static void Raise(Control control, string method, EventArgs e)
        {
            // Looks up the protected Control method by name and by the exact runtime type of e, so
            // a KeyEventArgs picks OnKeyDown(KeyEventArgs). A name with no overload for that type
            // gives null, and the Invoke call then throws.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null,
                                      new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        protected RichTextBox ConsoleBox
        {
            get { return m_form.ConsoleView.GetRichTextBox(); }
        }

        protected Ko2SplitView Root
        {
            // Single throws unless the window holds exactly one split view among its direct
            // children.
            get { return m_form.Controls.OfType<Ko2SplitView>().Single(); }
        }

        protected string Status
        {
            // Reads the text of the status bar's first child control.
            get { return m_form.Controls.OfType<Ko2StatusBar>().Single().Controls[0].Text; }
        }

        /// <summary>
        /// Flattens the pane tree depth first, with children taken in m_views order, so Titles
        /// lists panes in tree order. Any node that is not a frame must be a split view, or the
        /// cast throws.
        /// </summary>
        protected List<Ko2FrameView> Frames(Ko2ContainerView node)
        {
            var frames = new List<Ko2FrameView>();
            if (node is Ko2FrameView)
            {
                frames.Add((Ko2FrameView)node);
            }
            else
            {
                foreach (var child in ((Ko2SplitView)node).m_views)
                {
                    frames.AddRange(Frames(child));
                }
            }
            return frames;
        }

        protected List<string> Titles()
        {
            return Frames(Root).Select(frame => frame.Title).ToList();
        }

        protected Label TitleBarLabel(Ko2FrameView frame, string text)
        {
            // Searches the labels of every direct child of the frame. First throws when no label
            // shows the text, so a missing title-bar button fails the test.
            return frame.Controls.Cast<Control>().SelectMany(bar => bar.Controls.OfType<Label>())
                        .First(label => label.Text == text);
        }

        /// <summary>
        /// Types a line at the end of the console and presses Return.
        /// </summary>
        protected void Type(string line)
        {
            ConsoleBox.AppendText(line);
            Raise(ConsoleBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Application.DoEvents();
        }

        /// <summary>
        /// Presses each key with Ctrl held.
        /// </summary>
        protected void Chord(params Keys[] keys)
        {
            foreach (var key in keys)
            {
                // Each key goes to the form rather than to a pane, and each carries the Control
                // modifier: Chord(Keys.W, Keys.N) sends C-W and then C-N.
                Raise(m_form, "OnKeyDown", new KeyEventArgs(Keys.Control | key));
            }
            // The queue is pumped once, after the whole chord has been sent.
            Application.DoEvents();
        }

        protected void Click(Control control, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            // Builds one click at (x, y) with no wheel delta, and reuses the same args for press
            // and release so that both land on one point.
            var e = new MouseEventArgs(button, 1, x, y, 0);
            Raise(control, "OnMouseDown", e);
            Raise(control, "OnMouseUp", e);
            Application.DoEvents();
        }

        protected void CloseFrame(Ko2FrameView frame)
        {
            // Raises a click on the title bar's Close label; the frame is found again through
            // TitleBarLabel, which throws if the frame has no such label.
            Raise(TitleBarLabel(frame, "Close"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Application.DoEvents();
        }

        protected Ko2FolderView Folder
        {
            // Gives null when no pane named Folder is open, because a null FindView result casts
            // without error.
            get { return (Ko2FolderView)m_form.FindView("Folder"); }
        }

        protected Ko2FileView FileView
        {
            get { return (Ko2FileView)m_form.FindView("FileView"); }
        }

        /// <summary>
        /// Clicks the first character of an entry's name in the Folder pane, e.g. "[ sub ]".
        /// </summary>
        protected void Pick(string entry)
        {
            var rtb = Folder.GetRichTextBox();
            // The +2 skips the two-character "[ " or "< " prefix, and the click then lands one
            // pixel inside the top-left corner of the name's first character.
            var point = rtb.GetPositionFromCharIndex(rtb.Text.IndexOf(entry) + 2);
            Click(rtb, point.X + 1, point.Y + 1);
        }
    }
}

/*
 * The main window hosts a tree of split views rooted in one horizontal split, a status bar, and a
 * console frame that cannot be closed. Key presses reach the form first and feed the key reactor.
 * The pending sequence is echoed on the status bar, and a bound action runs when a sequence
 * matches. NewView splits a container to open a frame and DeleteView closes one and collapses the
 * tree again; both reset the pending key sequence and lay out the split they changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace rennevel
{
    public class RenneVel : Form
    {
        Ko2SplitView m_root;
        Ko2KeyReactor m_reactor;
        Ko2StatusBar m_statusbar;

        public Ko2ConsoleView ConsoleView { get; set; }

        /// <summary>
        /// The frame whose title bar shows the active style; the area commands resize around it.
        /// </summary>
        Ko2FrameView m_activeFrame = null;

        public RenneVel()
        {
            Text = "rennevel, 0.0.2";
            Width = 800;
            Height = 600;
            Dock = DockStyle.Fill;

            m_root = new Ko2SplitViewH();
            // The status bar is added after the root, so it is docked first and the filling root
            // takes only the space above it.
            m_root.Dock = DockStyle.Fill;
            Controls.Add(m_root);

            m_statusbar = new Ko2StatusBar();
            m_statusbar.Dock = DockStyle.Bottom;
            Controls.Add(m_statusbar);

            ConsoleView = new Ko2ConsoleView();

            var panel0 = new Ko2FrameView(this, ConsoleView);
            // The console frame cannot be closed with the mouse.
            panel0.DisableCloseButton();

            m_root.Add(panel0);
            m_root.Positioning();

            ChangeActiveFrame(panel0);

            m_reactor = new Ko2KeyReactor();

            this.PreviewKeyDown += RenneVel_PreviewKeyDown;
            // KeyPreview lets the form's KeyDown see keys before the focused child control does.
            this.KeyPreview = true;
            this.KeyDown += RenneVel_KeyDown;

            Resize += RenneVel_Resize;

            SetupKeyEvent();
        }

        private void RenneVel_Resize(object sender, EventArgs e)
        {
            m_root.Positioning();
        }

        private void RenneVel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marking every key as an input key keeps keys such as the arrows from being used for
            // focus navigation, so they raise KeyDown.
            e.IsInputKey = true;
        }

        private void RenneVel_KeyDown(object sender, KeyEventArgs e)
        {
            var action = m_reactor.Add(e.KeyCode, e.Modifiers);

            // The status bar shows the gathered sequence, including the key just pressed, such as
            // "C-W C-N ", and a matched action can then overwrite it.
            var stack = m_reactor.Stack;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < stack.Count; i++)
            {
                sb.Append(KeyMap.Instance.KeyString(stack[i]));
                sb.Append(" ");
            }
            m_statusbar.Message = sb.ToString();
            if (action != null)
            {
                action.Action();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closes a frame assumed to sit alone in splitView1 under splitView0. When the remaining
        /// sibling holds a single child (a frame or a split), that child is lifted into
        /// splitView0, collapsing one nesting level; a sibling holding more children stays.
        /// </summary>
        public void DeleteView(Ko2FrameView frame)
        {
            // The frame's split must itself have a split parent. Example: when the root H holds
            // V[console] and V[frame], closing the frame drops its V. The remaining V holds only
            // the console, so the console moves straight into the root.
            var splitView1 = (Ko2SplitView)frame.Holder;
            var splitView0 = (Ko2SplitView)splitView1.Holder;
            
            splitView1.Remove(frame);
            frame.Dispose();

            splitView0.Remove(splitView1);
            splitView1.Dispose();

            // Reads the first remaining child of splitView0, so at least one sibling must be left.
            var container = (Ko2ContainerView)splitView0.Controls[0];
            if (container.Controls.Count == 1)
            {
                var lastFrameView = (Ko2ContainerView)container.Controls[0];

                splitView0.Remove(container);
                // Add reparents the child and resets splitView0's shares to equal, so disposing
                // the emptied container afterwards leaves the child alive.
                splitView0.Add(lastFrameView);

                container.Dispose();
            }

            splitView0.Positioning();

            m_reactor.Clear();
        }

        /// <summary>
        /// Splits split0 in two along the opposite direction: its current children move into one
        /// new split and the given frame into the other.
        /// </summary>
        public void NewView(Ko2SplitView split0, Ko2FrameView frame)
        {
            // The new splits run across split0's direction, so a horizontal parent gets vertical
            // children and the reverse. Example: root H[console] becomes H[V[console], V[frame]].
            Ko2SplitView splitView1, splitView2;
            if (split0.Direction == Ko2SplitView.Dir.Horizontal)
            {
                splitView1 = new Ko2SplitViewV();
                splitView2 = new Ko2SplitViewV();
            }
            else
            {
                splitView1 = new Ko2SplitViewH();
                splitView2 = new Ko2SplitViewH();
            }

            foreach (var container in split0.m_views.ToArray())
            {
                splitView1.Add(container);
            }
            splitView2.Add(frame);

            // Clear empties split0 so it holds only the two new splits, each at ratio 0.5.
            split0.Clear(); 
            split0.Add(splitView1);
            split0.Add(splitView2);

            split0.Positioning();

            m_reactor.Clear();
        }

        public void NewView(Ko2FrameView frame)
        {
            NewView(m_root, frame);
        }

        public void NewView()
        {
            // Opens an empty frame with the default numbered title; the Ctrl+W Ctrl+N binding
            // calls this overload.
            NewView(new Ko2FrameView(this));
        }

        public Ko2View FindView(string name)
        {
            return m_root.FindView(name);
        }
        /// <summary>
        /// Ctrl+G has already emptied the stack and pushed itself. This removes that entry too and
        /// replaces the echoed sequence with "Aborted.".
        /// </summary>
        private void ClearKeySequence()
        {
            m_reactor.Clear();
            m_statusbar.Message = "Aborted.";
        }

        /// <summary>
        /// Checks the chain from frame to parent split to grandparent split that the area commands
        /// need, and names the first missing link on the status bar. A frame placed directly in the
        /// root fails at the grandparent, since the root's Holder is never set.
        /// </summary>
        private bool CanGetSplitView(Ko2FrameView frameView)
        {
            if (frameView == null)
            {
                Message("No active frame.");
                return false;
            }
            if (frameView.Holder == null)
            {
                Message("No parent frame.");
                return false;
            }
            if (frameView.Holder.Holder == null)
            {
                Message("No grand-parent frame.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resizes the active frame's parent split inside the grandparent, not the frame within its
        /// own split. Example: two halves at 0.5 become 0.55 and 0.45.
        /// </summary>
        private void IncreaseArea()
        {
            if (CanGetSplitView(m_activeFrame) == false)
            {
                return;
            }

            var splitView = (Ko2SplitView)m_activeFrame.Holder.Holder;
            double ratio = splitView.GetRatio(m_activeFrame.Holder);

            ratio += 0.05;
            splitView.SetRatio(m_activeFrame.Holder, ratio);
            splitView.Positioning();
            m_reactor.Clear();
        }

        private void DecreaseArea()
        {
            if (CanGetSplitView(m_activeFrame) == false)
            {
                return;
            }

            var splitView = (Ko2SplitView)m_activeFrame.Holder.Holder;
            double ratio = splitView.GetRatio(m_activeFrame.Holder);

            ratio -= 0.05;
            splitView.SetRatio(m_activeFrame.Holder, ratio);
            splitView.Positioning();
            m_reactor.Clear();
        }

        /// <summary>
        /// Bindings: Ctrl+W Ctrl+N opens a view, Ctrl+G aborts, Ctrl+W Ctrl+P grows the active area
        /// and Ctrl+W Ctrl+O shrinks it.
        /// </summary>
        private void SetupKeyEvent()
        {
            m_reactor.Install(
                new Ko2KeyActivator()
                    .Add(Keys.W, Keys.Control)
                    .Add(Keys.N, Keys.Control)
                    .LoadAction(NewView)
            );
            m_reactor.Install(
                new Ko2KeyActivator()
                    .Add(Keys.G, Keys.Control)
                    .LoadAction(ClearKeySequence)
            );
            m_reactor.Install(
                new Ko2KeyActivator()
                    .Add(Keys.W, Keys.Control)
                    .Add(Keys.P, Keys.Control)
                    .LoadAction(IncreaseArea)
            );
            m_reactor.Install(
                new Ko2KeyActivator()
                    .Add(Keys.W, Keys.Control)
                    .Add(Keys.O, Keys.Control)
                    .LoadAction(DecreaseArea)
            );
        }

        /// <summary>
        /// frameView must be non-null; the previous frame, if any, first returns to the inactive
        /// style.
        /// </summary>
        public void ChangeActiveFrame(Ko2FrameView frameView)
        {
            if (m_activeFrame != null)
            {
                m_activeFrame.Deactive();
            }
            m_activeFrame = frameView;
            m_activeFrame.Active();
        }

        public void Message(string message)
        {
            m_statusbar.Message = message;
        }
    }
}

/*
 * Turns the last line of a text box into a command: on Return the line is split into words, the
 * first word picks an operator from a table built in the constructor, and that operator runs with
 * the whole word array. Each operator is given the desktop, the desktop's console view and this
 * view as requester just before each call, because the same instances are kept for the life of the
 * view. Strings dropped on the box, such as paths dragged from a folder view, are appended after a
 * space, so they become arguments of the command being typed. The nested classes are the clear,
 * view and help operators.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;


namespace rennevel
{
    public class Ko2ConsoleView : Ko2TextView
    {
        /// <summary>
        /// Keys are matched exactly as typed, so "Dir" or "DIR" is an unknown operator; each value
        /// is one instance reused for every call.
        /// </summary>
        Dictionary<string, Ko2Operator> m_ops = new Dictionary<string, Ko2Operator>();

        public Ko2ConsoleView()
        {
            Name = "Console";
            m_ops.Add("dir", new Ko2OperatorDir());
            m_ops.Add("clear", new Ko2ConsoleOperatorClear());
            m_ops.Add("view", new Ko2ConsoleOperatorView());
            m_ops.Add("help", new Ko2ConsoleOperatorHelp());

            m_rtb.Font = new System.Drawing.Font("ＭＳ ゴシック", 9);
            m_rtb.AllowDrop = true;

            m_rtb.MouseUp += Ko2ConsoleView_MouseUp;
            m_rtb.DragEnter += Ko2ConsoleView_DragEnter;
            m_rtb.DragDrop += Ko2ConsoleView_DragDrop;
            m_rtb.KeyDown += Ko2ConsoleView_KeyDown;
        }

        private void Ko2ConsoleView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Desktop.ChangeActiveFrame(Holder);
        }

        void Ko2ConsoleView_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            e.IsInputKey = true;     // DO NOT DELETE.
        }

        void Ko2ConsoleView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (m_rtb.Lines.Length == 0) return;
                // The command is the last line of the whole text, not the line holding the caret,
                // so pressing Return on an earlier line runs the last line again.
                string line = m_rtb.Lines[m_rtb.Lines.Length-1];
                if (line.Length == 0) return;
                Eval(line);
            }
        }

        void Ko2ConsoleView_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)))
            {
                string selected = (string)e.Data.GetData(typeof(string));
                // The space keeps the dropped text apart from what is already typed, e.g. "view"
                // plus a dropped "C:\a.txt" gives "view C:\a.txt".
                m_rtb.AppendText(" ");
                m_rtb.AppendText(selected);
                Desktop.ChangeActiveFrame(Holder);
            }
        }

        void Ko2ConsoleView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)))
            {
                // Only string data gets a drop effect; with None the box takes no drop and
                // DragDrop is not raised.
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private string[] Split(string line)
        {
            // Both the ASCII space and the ideographic full-width space separate words, and empty
            // entries are dropped, so "view   a.txt" gives two words and a path holding a space
            // becomes several.
            return line.Split(new string[]{" ", "　"}, StringSplitOptions.RemoveEmptyEntries);
        }

        protected void Eval(string line)
        {
            // The newline is added before any check, so a blank or unknown command still moves the
            // output to a new line.
            m_rtb.AppendText("\n");
            var args = Split(line);
            if (args.Length == 0) return;
            if (!m_ops.ContainsKey(args[0]))
            {
                this.AppendText("Error: unknown operator. '" + args[0] + "'.", TextStyle.ERROR);
                return;
            }
            Ko2Operator op = m_ops[args[0]];
            op.Desktop = this.Desktop;
            op.ConsoleView = Desktop.ConsoleView;
            op.Requester = this;
            op.Eval(args);
        }

        public class Ko2ConsoleOperatorClear : Ko2Operator
        {
            public Ko2ConsoleOperatorClear()
            {
            }
            public override void Eval(string[] args)
            {
                ConsoleView.GetRichTextBox().Text = "";
            }
        }

        public class Ko2ConsoleOperatorView : Ko2Operator
        {
            public Ko2ConsoleOperatorView()
            {
            }
            public override void Eval(string[] args)
            {
                string path = null;
                // With no argument a file dialog is shown; if it is cancelled, nothing is viewed.
                if (args.Length == 1) {
                    OpenFileDialog dialog = new OpenFileDialog();
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        path = dialog.FileName;
                    }
                    else
                    {
                        dialog.Dispose();
                        return;
                    }
                    dialog.Dispose();
                } else {
                    path = args[1];
                }
                Ko2OperatorFileBrowse op = new Ko2OperatorFileBrowse();
                op.Desktop = Desktop;
                op.ConsoleView = Desktop.ConsoleView;
                op.Requester = Desktop.ConsoleView;
                op.Browse(path);
            }
        }

        public class Ko2ConsoleOperatorHelp : Ko2Operator
        {
            public Ko2ConsoleOperatorHelp()
            {
            }
            public override void Eval(string[] args)
            {
                var sb = new System.Text.StringBuilder();
                sb.Append("Available Commands are:\n");
                sb.Append("  dir         - display folder/file list.\n");
                sb.Append("  clear       - clear console.\n");
                sb.Append("  view [file] - view file.\n");
                ConsoleView.AppendText(sb.ToString(), TextStyle.INFO);
            }
        }
    }
}

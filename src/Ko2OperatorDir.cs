/*
 * Implements the dir command, which lists a folder's subfolders and files as text in a rich text
 * box. Eval routes to Eval2, which reuses the desktop's view named "Folder" or opens a new frame
 * for one, clears it, records the folder's full path on it and lets DirCommand write the listing.
 * Eval1 is another parser that writes to the console by default and writes to a folder view only
 * when the argument list ends in "@dir".
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace rennevel
{
    public class Ko2OperatorDir : Ko2Operator
    {
        /// <summary>
        /// Folders are shown in square brackets and files in angle brackets, after a header, the
        /// full path and a fixed "[ .. ]" entry; only the top level is listed. The caret then goes
        /// back to the start so the view shows the top of the listing.
        /// </summary>
        public void DirCommand(string folder, RichTextBox rtb)
        {
            DirectoryInfo di = new DirectoryInfo(folder);

            StringBuilder sb = new StringBuilder();
            sb.Append("[ *Folder* ]\n");
            sb.Append(di.FullName + "\n\n");
            sb.Append("[ .. ]\n");

            var directories = di.EnumerateDirectories();
            foreach (var item in directories)
            {
                sb.Append("[ " + item.Name + " ]\n");
            }
            var files = di.EnumerateFiles("*", SearchOption.TopDirectoryOnly);
            foreach (var item in files)
            {
                sb.Append("< " + item.Name + " >\n");
            }
            rtb.AppendText(sb.ToString());
            rtb.Select(0, 0);
            rtb.ScrollToCaret();
        }

        public override void Eval(string[] args)
        {
            // dir [folder]
            Eval2(args);
        }

        /// <summary>
        /// args[0] is the command word, so a single element means a plain dir of the current
        /// folder.
        /// </summary>
        public void Eval1(string[] args)
        {
            string folder = ".";
            RichTextBox rtb = ConsoleView.GetRichTextBox();
            switch (args.Length)
            {
                case 1:
                    // dir
                    break;
                case 2:
                    if (args[1] == "@dir")
                    {
                        // dir @dir
                        Ko2View view = Desktop.FindView("folder");
                        Ko2FolderView folderView;
                        if (view != null)
                        {
                            folderView = (Ko2FolderView)view;
                        }
                        else
                        {
                            folderView = new Ko2FolderView();
                            var frameView = new Ko2FrameView(Desktop, folderView);
                            Desktop.NewView(frameView);
                        }
                        rtb = folderView.GetRichTextBox();
                    }
                    else
                    {
                        // dir folder
                        folder = args[1];
                    }
                    break;
                case 3:
                    if (args[2] == "@dir")
                    {
                        // dir folder @dir
                        folder = args[1];
                        Ko2View view = Desktop.FindView("folder");
                        Ko2FolderView folderView;
                        if (view != null)
                        {
                            folderView = (Ko2FolderView)view;
                        }
                        else
                        {
                            folderView = new Ko2FolderView();
                            var frameView = new Ko2FrameView(Desktop, folderView);
                            Desktop.NewView(frameView);
                        }
                        rtb = folderView.GetRichTextBox();
                    }
                    else
                    {
                        // After this message the switch still reaches DirCommand, which lists "."
                        // into the console; the default case ends the same way.
                        ConsoleView.GetRichTextBox().AppendText("Error: dir: invalid view name.\n");
                    }
                    break;
                default:
                    ConsoleView.GetRichTextBox().AppendText("Error: dir: invalid parameter.\n");
                    break;
            }

            DirCommand(folder, rtb);
        }

        public void Eval2(string[] args)
        {
            // Any argument count other than two falls back to the process's current directory.
            string folder = Environment.CurrentDirectory;
            if (args.Length == 2)
            {
                folder = args[1];
            }
            Ko2FolderView folderView;
            // Lookup is by exact view name, so only a view named "Folder" is reused; otherwise a
            // new frame is opened by splitting the desktop's root.
            Ko2View view = Desktop.FindView("Folder");
            RichTextBox rtb;
            if (view != null)
            {
                folderView = (Ko2FolderView)view;
            }
            else
            {
                folderView = new Ko2FolderView();
                var frameView = new Ko2FrameView(Desktop, folderView);
                Desktop.NewView(frameView);
            }
            rtb = folderView.GetRichTextBox();
            // Emptied first because DirCommand appends rather than replaces.
            rtb.Text = "";
            // The full path is kept, so ".." can drop its last part for a relative name too.
            folderView.Folder = new DirectoryInfo(folder).FullName;
            DirCommand(folder, rtb);
        }
    }
}

/*
 * Opens a named file in a file view, or reports on the status bar that the file does not exist.
 */
using System.Windows.Forms;
using System.IO;

namespace rennevel
{
    public class Ko2OperatorFileBrowse : Ko2Operator
    {
        public override void Eval(string[] args)
        {
            // Expects the path in args[1]; a shorter argument array throws.
            Browse(args[1]);
        }

        public void Browse(string fullname)
        {
            var fi = new FileInfo(fullname);
            if (fi.Exists == false)
            {
                Desktop.Message("doesn't exist '" + fullname + "'.");
                return;
            }

            // A view named "FileView" is reused. Otherwise a new one splits the split container
            // nearest the requesting view, so Requester must be set and hosted in a frame.
            Ko2View view = Desktop.FindView("FileView");
            Ko2FileView fileView;
            if (view != null)
            {
                fileView = (Ko2FileView)view;
            }
            else
            {
                fileView = new Ko2FileView();
                var frameView = new Ko2FrameView(Desktop, fileView);
                Desktop.NewView(Requester.FindNearestSplitContainer(), frameView);
            }
            fileView.ViewFile(fullname);
        }
    }
}

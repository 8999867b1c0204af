/*
 * Base for content panels hosted in a frame, linked to the desktop and to that frame.
 */
using System.Windows.Forms;

namespace rennevel
{
    public class Ko2View : Panel
    {

        public RenneVel Desktop { get; set; }

        public Ko2FrameView Holder { get; set; }

        /// <summary>
        /// Assumes the view sits in a frame whose Holder is a split; otherwise the null Holder or
        /// the cast throws.
        /// </summary>
        public Ko2SplitView FindNearestSplitContainer()
        {
            return (Ko2SplitView)Holder.Holder;
        }
    }
}

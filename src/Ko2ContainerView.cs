/*
 * Base panel for the layout tree; Holder links each node to its enclosing container.
 */
using System.Windows.Forms;

namespace rennevel
{
    public class Ko2ContainerView : Panel
    {
        public Ko2ContainerView Holder { get; set; }
    }
}

/*
 * Base for console commands: the caller sets desktop, console and requester, then calls Eval; the
 * default Eval does nothing.
 */
using System.Windows.Forms;

namespace rennevel
{
    public class Ko2Operator
    {
        public RenneVel Desktop { get; set; }

        public Ko2ConsoleView ConsoleView { get; set; }

        public Ko2View Requester { get; set; }

        public virtual void Eval(string[] args)
        {

        }
    }
}

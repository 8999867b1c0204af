/*
 * Matches multi-key chord sequences. Each activator stores a fixed list of key symbols and an
 * action. The reactor collects the symbols of incoming presses and returns the first activator
 * whose list equals everything collected so far. The stack is emptied only by Clear or by Ctrl+G,
 * so the installed actions call Clear themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace rennevel
{
    public class Ko2KeyActivator
    {
        public delegate void KeyAction();

        public KeyAction Action { get; set; }

        List<int> m_list = new List<int>();

        public Ko2KeyActivator()
        {

        }

        /// <summary>
        /// This builder step appends one chord and returns this so calls chain, as in Add(W,
        /// Control).Add(N, Control).
        /// </summary>
        public Ko2KeyActivator Add(Keys keycode, Keys modifier)
        {
            int sym = KeyMap.Instance.KeySym(keycode, modifier);

            m_list.Add(sym);
            return this;
        }

        public Ko2KeyActivator LoadAction(KeyAction action)
        {
            this.Action = action;
            return this;
        }

        /// <summary>
        /// True only when the length and each symbol match in order; a prefix of the sequence does
        /// not match.
        /// </summary>
        public bool Match(List<int> alist)
        {
            if (alist.Count != m_list.Count)
            {
                return false;
            }
            bool bMatch = true;
            for (int i = 0; i<alist.Count; i++)
            {
                if (alist[i] != m_list[i])
                {
                    bMatch = false;
                    break;
                }
            }
            return bMatch;
        }

    }

    public class Ko2KeyReactor
    {
        List<Ko2KeyActivator> m_activators = new List<Ko2KeyActivator>();
        List<int> m_stack = new List<int>();

        public void Install(Ko2KeyActivator activator)
        {
            m_activators.Add(activator);
        }

        /// <summary>
        /// Keys without Ctrl or Alt, and the bare Ctrl or Alt keys themselves, return null without
        /// touching the stack.
        /// </summary>
        public Ko2KeyActivator Add(Keys keycode, Keys modifier)
        {
            if (   ((modifier & Keys.Control) != Keys.Control)
                && ((modifier & Keys.Alt) != Keys.Alt))
            {
                // must be modified with Ctrl or Alt key.
                return null;
            }

            // skip modifier keystroke.
            if (keycode == Keys.ControlKey || keycode == Keys.Menu)
            {
                return null;
            }

            // clear with ctrl+g
            if ( ((modifier & Keys.Control) == Keys.Control) && (keycode == Keys.G) )
            {
                Clear();
            }

            // seek match action
            int sym = KeyMap.Instance.KeySym(keycode, modifier);
            m_stack.Add(sym);

            // Example: after Ctrl+W then Ctrl+N the stack is 0x10057, 0x1004E, and the activator
            // with that pair is returned.
            for (int i = 0; i < m_activators.Count; i++)
            {
                if (m_activators[i].Match(m_stack))
                {
                    return m_activators[i];
                }
            }
            return null;
        }

        public void Clear()
        {
            m_stack.Clear();
        }

        public List<int> Stack
        {
            get
            {
                return m_stack;
            }
        }
    }

}

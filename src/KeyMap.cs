/*
 * Translates Windows Forms key codes into integer key symbols and back into short display strings,
 * through one shared instance built when the type is first used. The low 16 bits of a symbol carry
 * a character code or an arrow code, and separate bits above them flag Alt or Control, so a whole
 * chord fits in one int that key sequences can compare with ==.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace rennevel
{
    public class KeyMap
    {
        /// <summary>
        /// Created once for the type; the private constructor keeps every caller on this instance.
        /// </summary>
        static KeyMap m_instance = new KeyMap();

        /// <summary>
        /// Bits 0–15 hold the base symbol, and Control and Alt use bits 16 and 17, outside the
        /// mask. Arrow codes start at 0x100, above every letter and digit character code, so they
        /// never collide with them.
        /// </summary>
        public const int KeySymMask    = 0x0000FFFF;
        public const int KeySymControl = 0x00010000;
        public const int KeySymAlt     = 0x00020000;
        public const int KeySymUp      = 0x100;
        public const int KeySymDown    = 0x200;
        public const int KeySymLeft    = 0x300;
        public const int KeySymRight   = 0x400;

        /// <summary>
        /// Covers only A–Z, the top-row digits and the four arrows; any other key has no entry.
        /// </summary>
        Dictionary<Keys, int> m_keymap = new Dictionary<Keys, int>();

        private KeyMap()
        {
            m_keymap.Add(Keys.A, 'A');
            m_keymap.Add(Keys.B, 'B');
            m_keymap.Add(Keys.C, 'C');
            m_keymap.Add(Keys.D, 'D');
            m_keymap.Add(Keys.E, 'E');
            m_keymap.Add(Keys.F, 'F');
            m_keymap.Add(Keys.G, 'G');
            m_keymap.Add(Keys.H, 'H');
            m_keymap.Add(Keys.I, 'I');
            m_keymap.Add(Keys.J, 'J');
            m_keymap.Add(Keys.K, 'K');
            m_keymap.Add(Keys.L, 'L');
            m_keymap.Add(Keys.M, 'M');
            m_keymap.Add(Keys.N, 'N');
            m_keymap.Add(Keys.O, 'O');
            m_keymap.Add(Keys.P, 'P');
            m_keymap.Add(Keys.Q, 'Q');
            m_keymap.Add(Keys.R, 'R');
            m_keymap.Add(Keys.S, 'S');
            m_keymap.Add(Keys.T, 'T');
            m_keymap.Add(Keys.U, 'U');
            m_keymap.Add(Keys.V, 'V');
            m_keymap.Add(Keys.W, 'W');
            m_keymap.Add(Keys.X, 'X');
            m_keymap.Add(Keys.Y, 'Y');
            m_keymap.Add(Keys.Z, 'Z');
            m_keymap.Add(Keys.D0, '0');
            m_keymap.Add(Keys.D1, '1');
            m_keymap.Add(Keys.D2, '2');
            m_keymap.Add(Keys.D3, '3');
            m_keymap.Add(Keys.D4, '4');
            m_keymap.Add(Keys.D5, '5');
            m_keymap.Add(Keys.D6, '6');
            m_keymap.Add(Keys.D7, '7');
            m_keymap.Add(Keys.D8, '8');
            m_keymap.Add(Keys.D9, '9');
            m_keymap.Add(Keys.Up, KeySymUp);
            m_keymap.Add(Keys.Down, KeySymDown);
            m_keymap.Add(Keys.Left, KeySymLeft);
            m_keymap.Add(Keys.Right, KeySymRight);
        }

        public static KeyMap Instance
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// Returns 0 for an unmapped key, with no modifier bits even if Ctrl or Alt was held. Alt
        /// wins over Control when both are down, so at most one flag is set. Example: Ctrl+W gives
        /// 'W' (0x57) | 0x10000 = 0x10057.
        /// </summary>
        public int KeySym(Keys keycode, Keys modifier)
        {
            int sym = 0;
            if (m_keymap.ContainsKey(keycode))
            {
                sym = m_keymap[keycode];

                if ((modifier & Keys.Alt) == Keys.Alt)
                {
                    // A-
                    sym |= KeySymAlt;
                }
                else if ((modifier & Keys.Control) == Keys.Control)
                {
                    // C-
                    sym |= KeySymControl;
                }
            }
            return sym;
        }

        /// <summary>
        /// Prefixes "C-" when the Control bit is set, then renders the low 16 bits as one
        /// character, so 0x10057 becomes "C-W".
        /// </summary>
        public string KeyString(int keysym)
        {
            StringBuilder sb = new StringBuilder();
            if ((keysym & KeySymControl) == KeySymControl)
            {
                sb.Append("C-");
            }
            sb.Append(new string(new char[] { (char)(keysym & KeySymMask) }));
            return sb.ToString();
        }
    }
}

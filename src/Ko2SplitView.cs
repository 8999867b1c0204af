/*
 * Lays out container views side by side (Ko2SplitViewH) or stacked (Ko2SplitViewV), giving each a
 * share of the client area from a parallel ratio array. Add reparents a child and resets all
 * shares to equal, and SetRatio moves one share while keeping the total. Positioning applies the
 * shares and then recurses into child splits, so one call on the root lays out the whole tree.
 * FindView walks the same tree downward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace rennevel
{
    public class Ko2SplitView : Ko2ContainerView
    {
        public enum Dir
        {
            Horizontal, Vertical
        }
        /// <summary>
        /// Index i is the share of m_views[i]; the shares are meant to sum to 1.
        /// </summary>
        public double[] m_ratios;

        protected Dir m_direction;
        public Dir Direction
        {
            get
            {
                return m_direction;
            }
        }

        /// <summary>
        /// Add, Remove and Clear keep this list in step with Controls; Positioning reads this list,
        /// not Controls.
        /// </summary>
        public List<Ko2ContainerView> m_views = new List<Ko2ContainerView>();

        public Ko2SplitView()
        {

        }

        /// <summary>
        /// Overridden empty so the split paints no background of its own; its children cover the
        /// area.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// Any earlier resizing is lost: with three views every share becomes 1/3.
        /// </summary>
        public void Add(Ko2ContainerView containerView)
        {
            containerView.Holder = this;
            m_views.Add(containerView);
            m_ratios = new double[m_views.Count];
            for (int i = 0; i < m_views.Count; i++)
            {
                m_ratios[i] = 1.0 / m_views.Count;
            }
            this.Controls.Add(containerView);
        }

        /// <summary>
        /// Shares are not recomputed here; the next Add resets them.
        /// </summary>
        public void Remove(Ko2ContainerView containerView)
        {
            m_views.Remove(containerView);
            this.Controls.Remove(containerView);
        }

        public void Clear()
        {
            m_views.Clear();
            this.Controls.Clear();
        }

        /// <summary>
        /// Depth-first search for a hosted view by Name; the first match in child order wins, null
        /// if none. Frames that host no view are passed over.
        /// </summary>
        public Ko2View FindView(string name)
        {
            // Traces the search to the console.
            Console.WriteLine("FindView(" + name + "), count=" + m_views.Count);
            for (int i = 0; i < m_views.Count; i++)
            {
                if (m_views[i] is Ko2SplitView)
                {
                    Console.WriteLine("FindView::Ko2SplitView");
                    var view = ((Ko2SplitView)m_views[i]).FindView(name);
                    if (view != null)
                    {
                        return view;
                    }
                }
                else if (m_views[i] is Ko2FrameView && ((Ko2FrameView)m_views[i]).View != null)
                {
                    Console.WriteLine("FindView::Ko2FrameView::Name=" + ((Ko2FrameView)m_views[i]).View.Name);
                    if (((Ko2FrameView)m_views[i]).View.Name == name)
                    {
                        return ((Ko2FrameView)m_views[i]).View;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the view its new share and spreads the difference evenly over the others, so the
        /// total stays the same. Example: with three views at 1/3, setting one to 0.4333 gives d =
        /// (0.3333 − 0.4333) / 2 = −0.05, and the others drop to 0.2833. With one view the divisor
        /// is 0, but d is never applied. Throws for a view this split does not hold.
        /// </summary>
        public void SetRatio(Ko2ContainerView containerView, double value)
        {
            for (int i = 0; i < m_views.Count; i++)
            {
                if (containerView == m_views[i])
                {
                    double d = (m_ratios[i] - value)/(m_views.Count - 1);
                    m_ratios[i] = value;
                    for (int j = 0; j < m_views.Count; j++)
                    {
                        if (containerView != m_views[j])
                        {
                            m_ratios[j] += d;
                        }
                    }
                    return;
                }
            }
            throw new Exception("GetRaio: unknown view.");
        }

        public double GetRatio(Ko2ContainerView containerView)
        {
            Console.WriteLine("GetRaio " + m_views.Count);
            for (int i = 0; i < m_views.Count; i++)
            {
                if (containerView == m_views[i])
                {
                    return m_ratios[i];
                }
            }
            throw new Exception("GetRaio: unknown view.");
        }

        /// <summary>
        /// The base split lays out nothing; the H and V subclasses do the work.
        /// </summary>
        public virtual void Positioning()
        {
        }
    }

    public class Ko2SplitViewH : Ko2SplitView
    {

        public Ko2SplitViewH()
        {
            m_direction = Dir.Horizontal;
        }

        /// <summary>
        /// Needs at least one view, since the width is divided by viewCount before the loop.
        /// </summary>
        public override void Positioning()
        {
            // calculate new ratio
            Rectangle rect = this.ClientRectangle;
            int maxWidth  = rect.Width;
            int maxHeight = rect.Height;
            int viewCount = m_views.Count;
            int remainingWidth  = maxWidth;
            int panelWidth  = maxWidth / viewCount;
            int panelHeight = maxHeight;
            int panelX = 0;
            int panelY = 0;
            int width  = maxWidth;
            int height = maxHeight;
            int i;

            Console.WriteLine("views = " + viewCount);
            // define all panel rectangle
            for (i = 0; i < viewCount - 1; i++)
            {
                // Each view except the last gets the floor of width × share, and the last takes
                // the remainder, so the widths add up exactly. Example: width 801 with shares 0.5
                // and 0.5 gives 400 and 401.
                panelWidth = (int)(maxWidth * m_ratios[i]);
                width = panelWidth;
                m_views[i].SetBounds(panelX, panelY, width, height);
                panelX += panelWidth;
                remainingWidth -= panelWidth;
            }
            m_views[i].SetBounds(panelX, panelY, remainingWidth, height);

            // update children
            for (i = 0; i < m_views.Count; i++)
            {
                // Children are sized first, so nested splits then lay themselves out within their
                // new bounds.
                if (m_views[i] is Ko2SplitView)
                {
                    ((Ko2SplitView)m_views[i]).Positioning();
                }
            }
        }
    }
    public class Ko2SplitViewV : Ko2SplitView
    {

        public Ko2SplitViewV()
        {
            m_direction = Dir.Vertical;
        }

        /// <summary>
        /// Same scheme applied to heights: each view except the last gets a floored share of the
        /// height, the last takes the rest, and then nested splits are laid out.
        /// </summary>
        public override void Positioning()
        {
            // calculate new ratio
            Rectangle rect = this.ClientRectangle;
            int maxWidth  = rect.Width;
            int maxHeight = rect.Height;
            int remainingHeight = maxHeight;
            int panelWidth  = maxWidth;
            int panelHeight = maxHeight / m_views.Count;
            int panelX = 0;
            int panelY = 0;
            int width  = maxWidth;
            int height = maxHeight;
            int i;

            // define all panel rectangle
            for (i = 0; i < m_views.Count - 1; i++)
            {
                panelHeight = (int)(maxHeight * m_ratios[i]);
                height = panelHeight;
                m_views[i].SetBounds(panelX, panelY, width, height);
                panelY += panelHeight;
                remainingHeight -= panelHeight;
            }
            m_views[i].SetBounds(panelX, panelY, width, remainingHeight);

            // update children
            for (i = 0; i < m_views.Count; i++)
            {
                if (m_views[i] is Ko2SplitView)
                {
                    ((Ko2SplitView)m_views[i]).Positioning();
                }
            }
        }
    }
}

/*
 * Checks the building blocks below the window without showing it. These are how KeyMap packs a key
 * and a modifier into one keysym and prints it, how activators and the reactor match chord
 * sequences, how split views share out space and ratios, and how panes and folder entries are
 * found. Each test builds its own objects, except for the shared KeyMap.Instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace rennevel.Tests
{
    /// <summary>
    /// The rules the jobs rest on: keysyms, chords, split shares and the folder entry search.
    /// </summary>
    public class RuleTests
    {
        static int Sym(Keys key, Keys modifier)
        {
            return KeyMap.Instance.KeySym(key, modifier);
        }

        [Fact]
        public void KeySym_PacksKeyAndOneModifierAndPrintsOnlyControl()
        {
            Assert.Equal('W' | KeyMap.KeySymControl, Sym(Keys.W, Keys.Control));
            // With both Control and Alt held, only Alt is packed into the keysym.
            Assert.Equal('W' | KeyMap.KeySymAlt, Sym(Keys.W, Keys.Control | Keys.Alt));
            Assert.Equal(KeyMap.KeySymUp, Sym(Keys.Up, Keys.None));
            // F1 with Control has no keysym and gives 0.
            Assert.Equal(0, Sym(Keys.F1, Keys.Control));
            Assert.Equal("C-W", KeyMap.Instance.KeyString(Sym(Keys.W, Keys.Control)));
            // Only Control is printed, as "C-"; an Alt keysym prints as the bare letter.
            Assert.Equal("W", KeyMap.Instance.KeyString(Sym(Keys.W, Keys.Alt)));
        }

        [Fact]
        public void Activator_MatchesOnlyTheWholeChord()
        {
            var activator = new Ko2KeyActivator().Add(Keys.W, Keys.Control).Add(Keys.N, Keys.Control);
            int w = Sym(Keys.W, Keys.Control), n = Sym(Keys.N, Keys.Control);
            Assert.True(activator.Match(new List<int> { w, n }));
            // The match must be exact: a prefix, the reversed order and an extra key all fail.
            Assert.False(activator.Match(new List<int> { w }));
            Assert.False(activator.Match(new List<int> { n, w }));
            Assert.False(activator.Match(new List<int> { w, n, n }));
        }

        [Fact]
        public void Reactor_StacksModifiedKeysAndCtrlGStartsAfresh()
        {
            var reactor = new Ko2KeyReactor();
            var first = new Ko2KeyActivator().Add(Keys.W, Keys.Control).Add(Keys.N, Keys.Control);
            reactor.Install(first);
            // A second activator for the same chord is installed, yet the first one installed is
            // the one returned.
            reactor.Install(new Ko2KeyActivator().Add(Keys.W, Keys.Control).Add(Keys.N, Keys.Control));
            var cancel = new Ko2KeyActivator().Add(Keys.G, Keys.Control);
            reactor.Install(cancel);

            Assert.Null(reactor.Add(Keys.A, Keys.None));
            // Neither an unmodified key nor the bare Control key is pushed onto the stack.
            Assert.Null(reactor.Add(Keys.ControlKey, Keys.Control));
            Assert.Empty(reactor.Stack);
            Assert.Null(reactor.Add(Keys.W, Keys.Control));
            Assert.Same(first, reactor.Add(Keys.N, Keys.Control));
            Assert.Same(cancel, reactor.Add(Keys.G, Keys.Control));
            // After C-G, only C-G remains on the stack.
            Assert.Equal(new List<int> { Sym(Keys.G, Keys.Control) }, reactor.Stack);
        }

        static Ko2SplitView Split(Ko2SplitView split, int width, int height, params Ko2ContainerView[] views)
        {
            // The bounds are set before any views are added.
            split.SetBounds(0, 0, width, height);
            foreach (var view in views)
            {
                split.Add(view);
            }
            return split;
        }

        [Fact]
        public void Split_SharesEquallyAndTheLastTakesTheRest()
        {
            var a = new Ko2ContainerView();
            var b = new Ko2ContainerView();
            var h = Split(new Ko2SplitViewH(), 801, 50, a, b);
            h.Positioning();
            // Splitting 801 two ways gives each view 801 / 2 = 400, and the last view takes the
            // rest, 801 − 400 = 401.
            Assert.Equal(new[] { 0, 400, 400, 401 }, new[] { a.Left, a.Width, b.Left, b.Width });
            var c = new Ko2ContainerView();
            var v = Split(new Ko2SplitViewV(), 50, 301, c, new Ko2ContainerView(), new Ko2ContainerView());
            v.Positioning();
            Assert.Equal(100, c.Height);
            // 301 / 3 gives 100 to each view, and the last one reaches the bottom edge at 301, so
            // it is 101 tall.
            Assert.Equal(301, v.m_views[2].Bottom);
        }

        [Fact]
        public void SetRatio_SpreadsTheDifferenceOverTheOthers()
        {
            var a = new Ko2ContainerView();
            var b = new Ko2ContainerView();
            var c = new Ko2ContainerView();
            var split = Split(new Ko2SplitViewH(), 90, 10, a, b, c);
            // Each view starts with a third. Raising a to 0.5 adds 1/6, and that 1/6 is taken
            // equally from b and c: 1/3 − 1/12 = 0.25 each.
            split.SetRatio(a, 0.5);
            Assert.Equal(0.5, split.GetRatio(a), 9);
            Assert.Equal(0.25, split.GetRatio(b), 9);
            Assert.Equal(0.25, split.GetRatio(c), 9);
            // A view that is not in the split throws, both for reading and for setting a ratio.
            Assert.Throws<Exception>(() => split.GetRatio(new Ko2ContainerView()));
            Assert.Throws<Exception>(() => split.SetRatio(new Ko2ContainerView(), 0.5));
        }

        [Fact]
        public void FindView_SearchesDepthFirstAndPassesOverEmptyFrames()
        {
            var inner = new Ko2TextView();
            inner.Name = "Same";
            var later = new Ko2TextView();
            later.Name = "Same";
            // A frame built without a view is passed over by the search.
            var nested = Split(new Ko2SplitViewV(), 10, 10, new Ko2FrameView(null), new Ko2FrameView(null, inner));
            var root = Split(new Ko2SplitViewH(), 10, 10, nested, new Ko2FrameView(null, later));
            // The nested split is searched depth first before the root's second child, so inner is
            // found ahead of later.
            Assert.Same(inner, root.FindView("Same"));
            Assert.Null(root.FindView("Other"));
        }

        [Fact]
        public void FolderFind_TakesTheBracketedEntryAroundTheColumn()
        {
            var folder = new Ko2FolderView();
            folder.GetRichTextBox().Text = "[ *Folder* ]\n/data\n\n[ .. ]\n< a b.txt >\n";
            Assert.Equal("a b.txt", folder.Find(4, 4));
            // A column on the bracket itself still gives the entry.
            Assert.Equal("..", folder.Find(3, 0));
            Assert.Null(folder.Find(1, 2));
            Assert.Null(folder.Find(2, 0));
            // The path line, the blank line and the empty line after the final newline give null.
            Assert.Null(folder.Find(5, 0));
            Assert.Null(folder.Find(5, 3));
            // The one-argument form takes only a line and gives that line's entry.
            Assert.Equal("a b.txt", folder.Find(4));
        }
    }
}

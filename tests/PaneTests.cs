/*
 * Drives pane management through Ctrl chords, clicks and the title-bar Close button, then checks
 * the pane tree's titles, sizes and active state. It also checks the image viewer's transform
 * under the wheel, a drag and a right click.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace rennevel.Tests
{
    /// <summary>
    /// The pane jobs: chords, activating and closing panes, and the image view's mouse.
    /// </summary>
    public class PaneTests : Desk
    {
        [Fact]
        public void NewPaneChord_AddsAnEmptyNumberedPane()
        {
            Chord(Keys.W, Keys.N);
            Assert.Equal("Console", Titles()[0]);
            // A new pane goes after the console and is titled View followed by digits, and the
            // status bar echoes the chord.
            Assert.Matches("^View[0-9]+$", Titles()[1]);
            Assert.Equal("C-W C-N ", Status);
        }

        [Fact]
        public void GrowAndShrinkChords_MoveFivePointsOfTheActivePane()
        {
            Chord(Keys.W, Keys.P);
            // With only the console open there is no grand-parent split to resize, and the status
            // bar says so.
            Assert.Equal("No grand-parent frame.", Status);
            // C-G clears that chord, so the chords that follow start anew.
            Chord(Keys.G);
            Type("dir " + m_dir);
            // A click below the listing makes Folder the active pane without opening anything, so
            // the chords resize Folder.
            Click(Folder.GetRichTextBox(), 5, Folder.Height - 5);
            var console = m_form.ConsoleView.Holder.Holder;
            var folder = Folder.Holder.Holder;
            int width = Root.ClientSize.Width;
            Chord(Keys.W, Keys.P);
            // After one grow, the folder is a tenth of the split's width wider than the console
            // (for example 550 and 450 at a width of 1000); ±2 allows for integer rounding.
            Assert.InRange(folder.Width - console.Width, width / 10 - 2, width / 10 + 2);
            Chord(Keys.W, Keys.O);
            Chord(Keys.W, Keys.O);
            // Two shrinks reverse that and then go past it, so the console ends a tenth wider.
            Assert.InRange(console.Width - folder.Width, width / 10 - 2, width / 10 + 2);
        }

        [Fact]
        public void CtrlG_AbortsTheChordTypedSoFar()
        {
            Chord(Keys.W);
            Assert.Equal("C-W ", Status);
            Chord(Keys.G);
            Assert.Equal("Aborted.", Status);
            Chord(Keys.W, Keys.N);
            // After the abort, C-W C-N still works and adds one pane.
            Assert.Equal(2, Titles().Count);
        }

        [Fact]
        public void ClickInAPane_MakesItTheOnlyActiveOne()
        {
            Type("dir " + m_dir);
            Click(Folder.GetRichTextBox(), 5, Folder.Height - 5);
            var frames = Frames(Root);
            Assert.Equal(new[] { false, true }, frames.Select(frame => frame.IsActive()));
            // The active pane's title is drawn white and the inactive pane's title black.
            Assert.Equal(Color.White, TitleBarLabel(frames[1], "Folder").ForeColor);
            Assert.Equal(Color.Black, TitleBarLabel(frames[0], "Console").ForeColor);
        }

        [Fact]
        public void Close_RemovesThePaneAndTheConsoleFillsTheWindow()
        {
            Type("dir " + m_dir);
            // Focus is placed in the pane about to be closed.
            Folder.GetRichTextBox().Focus();
            CloseFrame(Folder.Holder);
            Assert.Equal(new[] { "Console" }, Titles());
            Assert.Equal(Root.ClientSize.Width, m_form.ConsoleView.Holder.Width);
            Click(ConsoleBox, 5, 5);
            // Once the pane is closed, the console can take focus again with a click.
            Assert.True(ConsoleBox.Focused);
        }

        [Fact]
        public void DirAfterANewEmptyPane_OpensTheFolderPane()
        {
            Chord(Keys.W, Keys.N);
            var empty = Titles()[1];
            Type("dir " + m_dir);
            // The empty pane stays, and the folder pane is added as the third pane.
            Assert.Equal(new[] { "Console", empty, "Folder" }, Titles());
        }

        [Fact]
        public void CloseBesideNestedSplits_KeepsTheOtherPanesFillingTheWindow()
        {
            Chord(Keys.W, Keys.N);
            Chord(Keys.W, Keys.N);
            var last = Titles()[2];
            // Closes the middle pane of the three.
            CloseFrame(Frames(Root)[1]);
            Assert.Equal(new[] { "Console", last }, Titles());
            var frames = Frames(Root);
            Assert.Equal(Root.ClientSize.Height, frames[0].Height);
            // The two remaining panes sit side by side at full height, and their widths add up to
            // the client width.
            Assert.Equal(Root.ClientSize.Width, frames[0].Width + frames[1].Width);
            CloseFrame(frames[1]);
            Assert.Equal(new[] { "Console" }, Titles());
            // With one pane left, the console fills the whole client area.
            Assert.Equal(Root.ClientSize, m_form.ConsoleView.Holder.Size);

            Type("dir " + m_dir);
            Type("view " + m_dir + "/a.txt");
            CloseFrame(Folder.Holder);
            Assert.Equal(new[] { "Console", "FileView" }, Titles());
            frames = Frames(Root);
            Assert.Equal(Root.ClientSize.Width, frames[0].Width);
            // These two panes end up stacked: each spans the full width, and their heights add up
            // to the client height.
            Assert.Equal(Root.ClientSize.Height, frames[0].Height + frames[1].Height);
        }

        [Fact]
        public void ImageView_ZoomsAroundTheCursorPansAndResets()
        {
            Type("view " + m_dir + "/c.png");
            var image = (Ko2ImageView)FileView.Controls[0];
            var box = image.Controls[0].Controls[0];
            // Renders into a throwaway 8×8 bitmap and returns the six transform elements DrawImage
            // left on the Graphics: x scale, two shears, y scale, x offset and y offset.
            var matrix = new System.Func<float[]>(() =>
            {
                using (var bitmap = new Bitmap(8, 8))
                using (var g = Graphics.FromImage(bitmap))
                {
                    image.DrawImage(g);
                    return g.Transform.Elements;
                }
            });
            // One wheel notch (delta 120) at (10, 10) scales by 1.5 about the cursor. The offset
            // becomes 10 − 1.5 × 10 = −5, which keeps that point fixed.
            Raise(box, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120));
            Assert.Equal(new[] { 1.5f, 0, 0, 1.5f, -5, -5 }, matrix());
            var down = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);
            Raise(box, "OnMouseDown", down);
            // Dragging from (10, 10) to (30, 25) moves the view by (20, 15), so the offsets go
            // from (−5, −5) to (15, 10) at the same scale.
            Raise(box, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 30, 25, 0));
            Raise(box, "OnMouseUp", down);
            Assert.Equal(new[] { 1.5f, 0, 0, 1.5f, 15, 10 }, matrix());
            // A right click resets the transform to identity.
            Click(box, 1, 1, MouseButtons.Right);
            Assert.Equal(new[] { 1f, 0, 0, 1f, 0, 0 }, matrix());
            var shown = (Image)typeof(Ko2ImageView).GetField("m_image", BindingFlags.NonPublic | BindingFlags.Instance)
                                                   .GetValue(image);
            Type("view " + m_dir + "/c.png");
            // Viewing the file again must dispose the earlier Image, and GDI+ throws
            // ArgumentException when a disposed Image's properties are read.
            Assert.Throws<System.ArgumentException>(() => shown.Width);
        }
    }
}

/*
 * Runs each user-level job end to end on a fresh Desk: typing console commands, clicking and
 * keying in the Folder pane, and dropping a path on the console. It then checks pane titles, text,
 * colours and the status bar. ColorAt reads a colour by selecting a single character, so it sees
 * only the first occurrence of the text.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace rennevel.Tests
{
    /// <summary>
    /// One test a job of the program, as the user starts it and uses it.
    /// </summary>
    public class JobTests : Desk
    {
        static Color ColorAt(RichTextBox rtb, string text)
        {
            // Selecting one character at the first match makes SelectionColor report that
            // character's colour.
            rtb.Select(rtb.Text.IndexOf(text), 1);
            return rtb.SelectionColor;
        }

        [Fact]
        public void Start_ShowsTheConsolePaneWithItsCloseDisabled()
        {
            Assert.Equal("rennevel, 0.0.2", m_form.Text);
            // At start the tree must hold exactly one pane.
            var console = Frames(Root).Single();
            Assert.Equal("Console", console.Title);
            Assert.True(console.IsActive());
            Assert.False(TitleBarLabel(console, "Close").Enabled);
            Assert.Equal(DockStyle.Bottom, m_form.Controls.OfType<Ko2StatusBar>().Single().Dock);
        }

        [Fact]
        public void TitleBar_HoldsTheWholeTitle()
        {
            var title = TitleBarLabel(Frames(Root).Single(), "Console");
            // The label must be at least its preferred size in both directions, so the title is
            // never clipped.
            Assert.True(title.Width >= title.PreferredWidth && title.Height >= title.PreferredHeight);
        }

        [Fact]
        public void Help_ListsTheCommandsInGreen()
        {
            Type("help");
            Assert.Contains("  view [file] - view file.", ConsoleBox.Lines);
            Assert.Equal(Color.Green, ColorAt(ConsoleBox, "Available Commands are:"));
        }

        [Fact]
        public void Dir_ListsTheFolderInOneFolderPane()
        {
            Type("dir " + m_dir);
            // Running dir a second time must reuse the Folder pane instead of adding another one.
            Type("dir " + m_dir);
            Assert.Equal(new[] { "Console", "Folder" }, Titles());
            var lines = Folder.GetRichTextBox().Lines;
            // The listing opens with a header, the folder path, a blank line, the parent entry and
            // the subfolder, in that order.
            Assert.Equal(new[] { "[ *Folder* ]", m_dir, "", "[ .. ]", "[ sub ]" }, lines.Take(5));
            // The order of files in the listing is not fixed, so the non-empty lines after the
            // first five are sorted before comparing.
            Assert.Equal(new[] { "< a.txt >", "< c.png >", "< e.html >" }, lines.Skip(5).Where(l => l != "").OrderBy(l => l));
        }

        [Theory]
        [InlineData("a.txt", typeof(Ko2TextView))]
        [InlineData("c.png", typeof(Ko2ImageView))]
        [InlineData("e.html", typeof(Ko2WebView))]
        public void View_ShowsTheFileBesideTheConsoleByItsExtension(string name, System.Type viewer)
        {
            // Setting the working directory to the temp folder lets view find the bare file name;
            // Dispose puts it back.
            System.Environment.CurrentDirectory = m_dir;
            Type("view " + name);
            Assert.Equal(new[] { "Console", "FileView" }, Titles());
            Assert.IsType(viewer, FileView.Controls[0]);
        }

        [Fact]
        public void View_OfAMissingFileSaysSoInTheStatusBar()
        {
            Type("view nothing.txt");
            Assert.Equal("doesn't exist 'nothing.txt'.", Status);
            // A missing file opens no pane at all.
            Assert.Equal(new[] { "Console" }, Titles());
        }

        [Fact]
        public void Clear_EmptiesTheConsole()
        {
            Type("help");
            Type("clear");
            // Clear removes everything, including the help text printed before it.
            Assert.Equal("", ConsoleBox.Text);
        }

        [Fact]
        public void UnknownCommand_IsReportedInViolet()
        {
            Type("xyz");
            Assert.Equal("Error: unknown operator. 'xyz'.", ConsoleBox.Lines.Last());
            Assert.Equal(Color.Violet, ColorAt(ConsoleBox, "Error"));
        }

        [Fact]
        public void FolderPane_OpensFoldersFilesAndTheParent()
        {
            Type("dir " + m_dir);
            Pick("[ sub ]");
            Assert.Equal(Path.Combine(m_dir, "sub"), new DirectoryInfo(Folder.GetRichTextBox().Lines[1]).FullName);
            Pick("[ .. ]");
            Assert.Equal(m_dir, Folder.GetRichTextBox().Lines[1]);
            Pick("[ .. ]");
            // A second parent pick leaves the temp folder for its own parent.
            Assert.Equal(Path.GetDirectoryName(m_dir), Folder.GetRichTextBox().Lines[1]);
            Type("dir " + m_dir);
            Pick("< a.txt >");
            // Picking a file entry opens it in the FileView pane as a text view showing its
            // content.
            Assert.Equal("hello", ((Ko2TextView)FileView.Controls[0]).GetRichTextBox().Text);
            // Splitting a rooted path on '/' leaves an empty first part, so index 1 is the
            // top-level folder: "/tmp/x" gives "tmp".
            var top = m_dir.Split('/')[1];
            Type("dir /");
            Pick("[ " + top + " ]");
            Assert.Equal("/" + top, Folder.GetRichTextBox().Lines[1]);
            // Going up from the top-level folder to the root and back exercises a root listing and
            // the path built from it.
            Pick("[ .. ]");
            Pick("[ " + top + " ]");
            Assert.Equal("/" + top, Folder.GetRichTextBox().Lines[1]);
        }

        [Fact]
        public void FolderPane_ClickBelowTheListingPicksNothing()
        {
            Type("dir " + m_dir);
            var rtb = Folder.GetRichTextBox();
            Click(rtb, 5, rtb.Height - 5);
            // A click below the last line still activates the pane, but it opens no file and
            // leaves the shown folder as it was.
            Assert.True(Folder.Holder.IsActive());
            Assert.Null(FileView);
            Assert.Equal(m_dir, rtb.Lines[1]);
        }

        [Fact]
        public void FolderPane_UpAndDownWalkTheEntries()
        {
            Type("dir " + m_dir);
            var rtb = Folder.GetRichTextBox();
            Pick("< a.txt >");
            var line = rtb.GetLineFromCharIndex(rtb.Text.IndexOf("< a.txt >"));
            var next = line == 5 ? 6 : line - 1;
            var entry = rtb.Lines[next].Substring(2);
            Raise(rtb, "OnKeyDown", new KeyEventArgs(line == 5 ? Keys.Down : Keys.Up));
            Assert.Equal(Color.Blue, ColorAt(rtb, entry));
            Assert.Equal(rtb.ForeColor, ColorAt(rtb, "a.txt"));
            // The file view must no longer hold the text view that picking a.txt had opened.
            Assert.IsNotType<Ko2TextView>(FileView.Controls[0]);
        }

        [Fact]
        public void DroppedPath_IsAppendedToTheConsole()
        {
            ConsoleBox.Text = "view";
            // The data is stored under the string type's name, which is the format the console
            // reads a dropped path from.
            var data = new DataObject(typeof(string).FullName, m_dir + "\\a.txt");
            Raise(ConsoleBox, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
            // The dropped path is added after the existing text, separated by one space.
            Assert.Equal("view " + m_dir + "\\a.txt", ConsoleBox.Text);
        }
    }
}

/*
 * Drives the character editor and the film editor through their popups with clicks and typed text
 * from the statically imported EditorDriver helpers, then checks that a saved item loads back
 * unchanged and that the tool's log has no "*ERROR*" once it closes. Each test opens an EditorHost
 * for one tool and runs its body inside host.Run. Work on controls happens in OnGameThread blocks,
 * and file checks between blocks run outside them. The static field saved carries a value from one
 * block to a later one in the same test.
 */
using System;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Seltalia.MudTV.AseParser;
using Xunit;
using static Seltalia.Tests.Editors.EditorDriver;

namespace Seltalia.Tests.Editors
{
    public class EditorTests
    {
        /// <summary>
        /// Static and written by both tests: the character test stores the saved .person path here,
        /// and the film test stores actor 0's name; each test sets it before reading it.
        /// </summary>
        static string saved;

        [Fact]
        public void CharacterEditorRandomisesEditsSavesAndLoadsACharacter()
        {
            using (var host = new EditorHost(Tool.CharacterEditor))
            {
                host.Run(() =>
                {
                    OnGameThread(() =>
                    {
                        var popup = Popup<CharacterEditorPopup>();
                        Click(popup, "_random");
                        // Clicking the opposite gender's button makes the assertion prove a
                        // change, whichever gender the random roll gave.
                        bool male = popup.Person.isMale();
                        Click(popup, male ? "GendersFemale" : "GendersMale");
                        Assert.NotEqual(male, popup.Person.isMale());
                        // the head dial takes a press on its ring, under its disabled label: left is 180 degrees, right 0
                        var head = (CircularSlidebar)Named(popup, "_headSlider_Slider");
                        // The two presses are 32 pixels either side of the centre at mid height,
                        // the points on the ring's horizontal line.
                        Click(head, head.Width / 2 - 32, head.Height / 2);
                        Assert.Equal(180, head.Angle);
                        Click(head, head.Width / 2 + 32, head.Height / 2);
                        Assert.Equal(0, head.Angle);
                        Click(popup, "_nameLabel");
                        // The typed text is added to the end of the last name rather than
                        // replacing it, which is why the check after saving uses EndsWith.
                        Type("Son");
                        Click(popup, "_save");
                        Assert.IsType<FeedbackDialog>(Dialog);
                        Click(Dialog, "_OkButton");
                    });
                    // Path.Combine throws if XDG_CONFIG_HOME is unset.
                    string dir = OnGameThread(() => Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "MudTV", "content", "persons"));
                    // Single fails on zero or several .person files, so this folder must hold only
                    // this test's save.
                    saved = Directory.GetFiles(dir, "*.person").Single();
                    OnGameThread(() =>
                    {
                        var popup = Popup<CharacterEditorPopup>();
                        Assert.EndsWith("Son", popup.Person.LastName);
                        // The file is named "First Last.person" after the saved person.
                        Assert.Equal(popup.Person.FirstName + " " + popup.Person.LastName + ".person", Path.GetFileName(saved));
                        // Randomising first means only a working load can bring the saved person
                        // back.
                        Click(popup, "_random");
                        Click(popup, "_load");
                        var list = (TextListPanel)Named(Dialog, "_TextListPanel");
                        // Picks the first list entry, whose label begins with "1: ".
                        Click(All(list).OfType<Label>().First(l => l.Text.StartsWith("1: ")));
                        Click(Dialog, "_OkButton");
                        Assert.Null(Dialog);
                        // Saving the loaded person beside the original and comparing the text
                        // shows that a load followed by a save reproduces the file exactly.
                        string again = saved + ".again";
                        Assert.True(popup.Person.save(again));
                        Assert.Equal(File.ReadAllText(saved), File.ReadAllText(again));
                        Click(popup, "_CloseButton");
                        Assert.False(popup.Visible);
                    });
                });
                // The log is read only after Close returns true.
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(Path.Combine(host.UserFolder, "charactereditorlog.txt")));
            }
        }

        [Fact]
        public void FilmEditorSetsTitleAndGenreCastsAnActorPreviewsSavesAndLoadsAFilm()
        {
            using (var host = new EditorHost(Tool.FilmEditor))
            {
                host.Run(() =>
                {
                    OnGameThread(() =>
                    {
                        var popup = Popup<FilmEditorPopup>();
                        var telecast = (TelecastConfigPanel)Named(popup, "_TelecastPanel");
                        Click(telecast, "_mainIcons2");
                        Assert.Equal(TelecastType.Movie, telecast.Category);
                        Click(telecast, "_secondIcons11");
                        Assert.Equal(1, telecast.Genre);
                        var title = (TextBox)Named(telecast, "_name");
                        Click(title);
                        // Backspace is sent until the box is empty; if a key press stopped
                        // deleting, this loop would never end.
                        while (title.Text.Length > 0)
                            Seltalia.Tests.Game.GameDriver.Key(Proxy, System.Windows.Forms.Keys.Back);
                        Type("Night Shift");
                        Assert.Equal("Night Shift", telecast.Title);
                        // a click on the stars (disabled, over their panel) sets the quality by its place
                        Click(telecast, "_RegularStarsPanel");
                        Assert.Equal(3, telecast.Quality);
                        Click(popup, "_Actor0_pen");
                        // The character editor opened by the actor's pen is looked up by name from
                        // the GuiManager.
                        var editor = (CharacterEditorPopup)GuiManager.Singleton.GetControl("FilmEditor_charEditor");
                        Click(editor, "_random");
                        Click(editor, "_accept");
                        // Accepting returns control to the film popup, which is enabled again, and
                        // actor 0's row shows the edited person's full name.
                        Assert.True(popup.Enabled);
                        Assert.Equal(editor.Person.FirstName + " " + editor.Person.LastName, Named(popup, "_Actor0_name").Text);
                        Click(popup, "_Actor1_random");
                    });
                    // Between the two blocks, three frames pass, after which the preview is
                    // expected to be running.
                    Frames(3);
                    OnGameThread(() =>
                    {
                        var popup = Popup<FilmEditorPopup>();
                        var play = (SwitchButton)Named(popup, "_previewPanel_Start");
                        Assert.Equal((int)FilmState.Running, play.State);
                        Click(play);
                        Assert.Equal((int)FilmState.Paused, play.State);
                        // Kept so the name shown after loading can be compared with the name at
                        // saving time.
                        saved = Named(popup, "_Actor0_name").Text;
                        Click(popup, "_save");
                        Click(Dialog, "_OkButton");
                        Click((TelecastConfigPanel)Named(popup, "_TelecastPanel"), "_secondIcons12");
                        // Picking another genre clears the title, so the load below has to restore
                        // it.
                        Assert.NotEqual("Night Shift", ((TelecastConfigPanel)Named(popup, "_TelecastPanel")).Title);
                        Click(popup, "_load");
                        var list = (TextListPanel)Named(Dialog, "_TextListPanel");
                        // Single requires exactly one list entry labelled "1: Night Shift".
                        Click(All(list).OfType<Label>().Single(l => l.Text == "1: Night Shift"));
                        Click(Dialog, "_OkButton");
                        var telecast = (TelecastConfigPanel)Named(popup, "_TelecastPanel");
                        Assert.Equal("Night Shift", telecast.Title);
                        Assert.Equal(TelecastType.Movie, telecast.Category);
                        Assert.Equal(1, telecast.Genre);
                        Assert.Equal(3, telecast.Quality);
                        Assert.Equal(saved, Named(popup, "_Actor0_name").Text);
                        Click(popup, "_CloseButton");
                        Assert.False(popup.Visible);
                    });
                });
                // The film is saved under the user folder's content/producedfilm, named after its
                // title.
                Assert.True(File.Exists(Path.Combine(host.UserFolder, "content", "producedfilm", "Night Shift.producedfilm")));
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(Path.Combine(host.UserFolder, "filmeditorlog.txt")));
            }
        }
    }
}

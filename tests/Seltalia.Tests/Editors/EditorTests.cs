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
                        bool male = popup.Person.isMale();
                        Click(popup, male ? "GendersFemale" : "GendersMale");
                        Assert.NotEqual(male, popup.Person.isMale());
                        Click(popup, "_nameLabel");
                        GuiManager.Singleton.InputManager.TypeText("son");
                        Click(popup, "_save");
                        Assert.IsType<FeedbackDialog>(Dialog);
                        Click(Dialog, "_OkButton");
                    });
                    string dir = OnGameThread(() => Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "MudTV", "content", "persons"));
                    saved = Directory.GetFiles(dir, "*.person").Single();
                    OnGameThread(() =>
                    {
                        var popup = Popup<CharacterEditorPopup>();
                        Assert.EndsWith("son", popup.Person.LastName);
                        Assert.Equal(popup.Person.FirstName + " " + popup.Person.LastName + ".person", Path.GetFileName(saved));
                        Click(popup, "_random");
                        Click(popup, "_load");
                        var list = (TextListPanel)Named(Dialog, "_TextListPanel");
                        Click(All(list).OfType<Label>().First(l => l.Text.StartsWith("1: ")));
                        Click(Dialog, "_OkButton");
                        Assert.Null(Dialog);
                        string again = saved + ".again";
                        Assert.True(popup.Person.save(again));
                        Assert.Equal(File.ReadAllText(saved), File.ReadAllText(again));
                        Click(popup, "_CloseButton");
                        Assert.False(popup.Visible);
                    });
                });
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
                        while (title.Text.Length > 0)
                            GuiManager.Singleton.InputManager.InjectKeyPressed(new KeyEvent(ConsoleKey.Backspace, 0, '\b'));
                        GuiManager.Singleton.InputManager.TypeText("Night Shift");
                        Assert.Equal("Night Shift", telecast.Title);
                        Click(popup, "_Actor0_pen");
                        var editor = (CharacterEditorPopup)GuiManager.Singleton.GetControl("FilmEditor_charEditor");
                        Click(editor, "_random");
                        Click(editor, "_accept");
                        Assert.True(popup.Enabled);
                        Assert.Equal(editor.Person.FirstName + " " + editor.Person.LastName, Named(popup, "_Actor0_name").Text);
                        Click(popup, "_Actor1_random");
                    });
                    Frames(3);
                    OnGameThread(() =>
                    {
                        var popup = Popup<FilmEditorPopup>();
                        var play = (SwitchButton)Named(popup, "_previewPanel_Start");
                        Assert.Equal((int)FilmState.Running, play.State);
                        Click(play);
                        Assert.Equal((int)FilmState.Paused, play.State);
                        saved = Named(popup, "_Actor0_name").Text;
                        Click(popup, "_save");
                        Click(Dialog, "_OkButton");
                        Click((TelecastConfigPanel)Named(popup, "_TelecastPanel"), "_secondIcons12");
                        Assert.NotEqual("Night Shift", ((TelecastConfigPanel)Named(popup, "_TelecastPanel")).Title);
                        Click(popup, "_load");
                        var list = (TextListPanel)Named(Dialog, "_TextListPanel");
                        Click(All(list).OfType<Label>().Single(l => l.Text == "1: Night Shift"));
                        Click(Dialog, "_OkButton");
                        var telecast = (TelecastConfigPanel)Named(popup, "_TelecastPanel");
                        Assert.Equal("Night Shift", telecast.Title);
                        Assert.Equal(TelecastType.Movie, telecast.Category);
                        Assert.Equal(1, telecast.Genre);
                        Assert.Equal(saved, Named(popup, "_Actor0_name").Text);
                        Click(popup, "_CloseButton");
                        Assert.False(popup.Visible);
                    });
                });
                Assert.True(File.Exists(Path.Combine(host.UserFolder, "content", "producedfilm", "Night Shift.producedfilm")));
                Assert.True(host.Close());
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(Path.Combine(host.UserFolder, "filmeditorlog.txt")));
            }
        }
    }
}

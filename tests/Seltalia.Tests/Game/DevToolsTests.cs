/*
 * Tests the developer console and the particle editor in a game started with development enabled.
 * Key events reach the game by calling Control's protected key handlers on ClientMain.MainForm
 * through reflection. Results are read from a captured log and from the editor's private fields.
 * CaptureLog must run before Log, because log stays null until then. Key and Type run on the game
 * thread. Log advances two frames, flushes the log, and returns everything captured so far. Field
 * and Find reach private fields and nested WinForms controls.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mogre;
using ParticleEditor.Tabs;
using Seltalia.Crazytv;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.DevTools;
using Seltalia.MogreUtil.Application;
using Seltalia.Util.LogSystem;
using Xunit;

namespace Seltalia.Tests.Game
{
    /// <summary>
    /// The developer tools with "Development.enabled = true", driven by key events on the game's
    /// main form, which passes them to the console and the mode proxy.
    /// </summary>
    public class DevToolsTests
    {
        private const string DEVELOPMENT = "Development.enabled = true";
        /// <summary>
        /// Holds all Info output since CaptureLog, not only the newest lines, so checks on it use
        /// Contains or count occurrences.
        /// </summary>
        private static StringWriter log;

        private static void Raise(string method, object args)
        {
            // Matching the parameter type to args.GetType() picks the right overload, for example
            // OnKeyDown(KeyEventArgs); a name with no match leaves GetMethod returning null.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(ClientMain.MainForm, new[] { args });
        }

        private static void Key(Keys key)
        {
            GameDriver.OnGameThread(() =>
            {
                // A down and an up are sent together in one game-thread call, as one full key
                // stroke.
                Raise("OnKeyDown", new KeyEventArgs(key));
                Raise("OnKeyUp", new KeyEventArgs(key));
            });
        }

        private static void Type(string text)
        {
            GameDriver.OnGameThread(() =>
            {
                // Each character is sent only as a KeyPress; Return, Tab and function keys go
                // through Key instead.
                foreach (char c in text)
                    Raise("OnKeyPress", new KeyPressEventArgs(c));
            });
        }

        private static string Log()
        {
            // The two frames let the handlers of the keys just sent write their output before the
            // flush.
            GameDriver.Frames(2);
            return GameDriver.OnGameThread(() => { Logging.Flush(); return log.ToString(); });
        }

        private static void CaptureLog()
        {
            log = new StringWriter();
            GameDriver.OnGameThread(() => Logging.AddOutWriter("DevToolsTests", log, LogLevel.Info));
        }

        [Fact]
        public void ConsoleUnlocksRunsPythonInTheGameCompletesAndKeepsItsHistory()
        {
            string history;
            using (var host = new GameHost(null, DEVELOPMENT))
            {
                history = Path.Combine(host.ConfigHome, "SeltaliaCrazytv", "console_history.txt");
                host.Run(() =>
                {
                    CaptureLog();
                    Key(Keys.F1);   // locked: F1 goes to the mode
                    Assert.DoesNotContain("DevConsole", Log());
                    Type("con!");
                    Key(Keys.F1);
                    // Several Python statements on one line, separated by semicolons: they load
                    // the game assembly so that ClientMain can be reached from the console.
                    Type("import clr; clr.AddReference('SeltaliaCrazytv'); from Seltalia.Crazytv import ClientMain");
                    Key(Keys.Return);
                    Type("ClientMain.ModeProxy.CurrentMode");
                    Key(Keys.Return);
                    Assert.Contains("ModeMenu", Log());
                    Type("ClientMain.ModeProxy.CurrentMo");
                    Key(Keys.Tab);
                    Key(Keys.Return);
                    // Split returns one more piece than there are matches, so 3 pieces minus 1
                    // gives 2 echoes: the typed line and the line completed by Tab.
                    Assert.Equal(2, Log().Split(new[] { "DevConsole: >>> ClientMain.ModeProxy.CurrentMode" }, System.StringSplitOptions.None).Length - 1);
                    Type("1/0");
                    Key(Keys.Return);
                    Assert.Contains("ZeroDivisionError", Log());
                    // shown in the console's pane, and the game goes on
                    Assert.Contains("ZeroDivisionError", GameDriver.OnGameThread(() => Field<MQuickGUI.Label>(DevConsole.Instance, "label").getText()));
                    Assert.IsType<ModeMenu>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));
                    Key(Keys.F1);
                    GameDriver.Frames(3);
                });
                Assert.True(host.Close());
                // written on closing, before the game's domain goes
                Assert.Contains("ClientMain.ModeProxy.CurrentMode", File.ReadAllLines(history));
            }
        }
    
        private static T Field<T>(object o, string name)
        {
            // Reads a private instance field; if the name is missing, GetField returns null and
            // the call throws.
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                // Depth-first search: a child is checked, then its descendants, before the next
                // sibling; it returns null if nothing matches.
                T found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void ParticleEditorCreatesAnEffectFromATemplateEditsAndSavesItsScript()
        {
            using (var host = new GameHost(null, DEVELOPMENT))
            {
                host.Run(() =>
                {
                    Key(Keys.F12);
                    string saved = GameDriver.OnGameThread(() =>
                    {
                        Assert.IsType<ModeParticleEditor>(ClientMain.ModeProxy.CurrentMode);
                        var editor = Application.OpenForms.OfType<global::ParticleEditor.ParticleEditor>().Single();
                        Assert.True(editor.Visible);
                        var templates = Field<ToolStripMenuItem>(editor, "createEffectToolStripMenuItem").DropDownItems;
                        // Single requires exactly one "Steam" entry in the create-effect menu.
                        templates.Cast<ToolStripItem>().Single(i => i.Text == "Steam").PerformClick();
                        Assert.True(editor.partSysSelected);

                        var tabs = Field<TabControl>(editor, "ParticleConfig");
                        // The template gives one point emitter and one linear-force affector, in
                        // this order.
                        Assert.Equal(new[] { "E::Point", "A::LinearForce" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                        Field<TextBox>(Find<EmitterTab>(tabs), "emission_text").Text = "25";
                        // The force's Y field; the saved script should show it as the vector "0 3
                        // 0".
                        Field<TextBox>(Find<LinearForceAffectorTab>(tabs), "ForceY").Text = "3";
                        Field<TabControl>(editor, "tabControl1").SelectedIndex = 1; // "Effect Management", where Save is
                        Field<Button>(editor, "QuickSaveButton").PerformClick();
                        // The save folder is returned from the game thread so it can later be
                        // added as a resource location.
                        return editor.SaveDirectory;
                    });
                    GameDriver.Frames(2);
                    Key(Keys.F10);   // no game to go back to
                    Assert.IsType<ModeParticleEditor>(GameDriver.OnGameThread(() => ClientMain.ModeProxy.CurrentMode));

                    // loading the saved script gives the edited effect
                    GameDriver.OnGameThread(() =>
                    {
                        // Removing the loaded template lets the script in the saved folder define
                        // "Steam" again.
                        ParticleSystemManager.Singleton.RemoveTemplate("Steam");
                        ResourceGroupManager.Singleton.AddResourceLocation(saved, "FileSystem", "saved");
                        // Initialising the new "saved" group parses the scripts in that folder.
                        ResourceGroupManager.Singleton.InitialiseResourceGroup("saved");
                        ParticleSystem steam = ParticleSystemManager.Singleton.GetTemplate("Steam");
                        Assert.Equal("25", steam.GetEmitter(0).GetParameter("emission_rate"));
                        Assert.Equal("0 3 0", steam.GetAffector(0).GetParameter("force_vector"));
                        // The quota was not edited, so its value comes unchanged from the
                        // template.
                        Assert.Equal("50", steam.GetParameter("quota"));
                    });
                });
                Assert.True(host.Close());
                // The game's log is checked only after a successful Close.
                Assert.DoesNotContain("*ERROR*", File.ReadAllText(host.LogFile));
            }
        }
    }
}

/*
 * Drives the particle editor form against a live scene whose one particle system has a point
 * emitter, a Scaler and several other affectors. Private controls are reached through reflection
 * to mimic user edits, and the quota box and the Scaler tab's text box are checked to write into
 * the particle system's parameters at once. A quick save then writes a .particle script into a
 * temporary directory, named by the PSysToName_Callback hook, and the script is checked for the
 * edited values.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mogre;
using ParticleEditor.Tabs;
using Xunit;

namespace Seltalia.Tests.ParticleEditor
{
    public class ParticleEditorTests
    {
        /// <summary>
        /// Reads an instance field by name whether public or not; an unknown name makes GetField
        /// return null, so GetValue throws.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>
        /// Depth-first search of the control tree: each child is tested before its own children are
        /// searched, and the first control of type T wins, or null if none.
        /// </summary>
        static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T) return (T)c;
                T inner = Find<T>(c);
                if (inner != null) return inner;
            }
            return null;
        }

        [Fact]
        public void EditorEditsSystemAndSavesParticleScript()
        {
            // A GUID-named directory keeps runs apart; it is deleted only after every assert has
            // passed.
            string dir = Path.Combine(Path.GetTempPath(), "pe_test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SceneManager sm = new SceneManager("pe_test");
            Camera cam = sm.CreateCamera("cam");
            ParticleSystem ps = sm.CreateParticleSystem("smoke");
            ps.AddEmitter("Point");
            ps.AddAffector("Scaler");
            // one of each affector kind whose tab needs no file dialog, so every tab is built
            foreach (string t in new[] { "LinearForce", "ColourFader", "ColourFader2", "Rotator", "ColourInterpolator", "DeflectorPlane", "DirectionRandomiser" }) ps.AddAffector(t);
            sm.RootSceneNode.CreateChildSceneNode("smoke_node").AttachObject(ps);

            using (var editor = new global::ParticleEditor.ParticleEditor(sm, dir, cam))
            {
                // The returned name gives both the file name smoke_fx.particle and the header
                // "particle_system smoke_fx" checked below.
                editor.PSysToName_Callback = name => "smoke_fx";
                editor.Show();
                ListBox list = Field<ListBox>(editor, "activePSysList");
                Assert.Single(list.Items);
                list.SelectedIndex = 0;
                Assert.True(editor.partSysSelected);

                Field<TextBox>(editor, "quotaText").Text = "321";
                // The edit reaches the system's quota parameter directly, as the string "321".
                Assert.Equal("321", ps.GetParameter("quota"));

                // the affector tabs are built from the selected system
                editor.GetType().GetMethod("ReadEffectData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);
                ScalerAffectorTab scaler = Find<ScalerAffectorTab>(Field<TabControl>(editor, "ParticleConfig"));
                Assert.NotNull(scaler);
                Find<TextBox>(scaler).Text = "-4";
                // Affector 0 is the Scaler, added before the loop's affectors, so the edit lands
                // on its rate parameter.
                Assert.Equal("-4", ps.GetAffector(0).GetParameter("rate"));

                Field<TabControl>(editor, "tabControl1").SelectedIndex = 1; // "Effect Management" page
                // The script is read only after the using block has disposed the editor.
                Field<Button>(editor, "QuickSaveButton").PerformClick();
            }

            string script = File.ReadAllText(Path.Combine(dir, "smoke_fx.particle"));
            Assert.Contains("particle_system smoke_fx", script);
            // Parameters are written as name, tab, value, so quota 321 appears as "quota\t321".
            Assert.Contains("quota\t321", script);
            Assert.Contains("affector Scaler", script);
            Assert.Contains("rate\t-4", script);
            Directory.Delete(dir, true);
        }
    }
}

/*
 * Round-trips a two-marker manifest through the main window: the form must load it onto its panel,
 * take its black canvas colour and write it back when Save is clicked.
 */
using System.IO;
using Xunit;

namespace Delusion.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void OpensTheManifestOnThePanelAndSavesIt()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[attributes]\nname=Scene\ncolor=0|0|0|1|\n\n[content]\nSphere=0\nCube=1\n\n[Sphere0]\ncontent=0\nposition=10|0|0|0.0|\n\n[Cube1]\ncontent=1\nposition=-40|0|0|0.0|\n".Replace("\n", System.Environment.NewLine));
            PluginManager pluginManager = PluginManagerTests.LoadStandIns();

            using (var form = new MainForm(pluginManager, path))
            {
                Assert.Same(form.Manifest.Plugins, form.Panel.Plugins);
                Assert.Equal(2, form.Panel.Plugins.Count);
                Assert.All(form.Panel.Plugins, control => Assert.Same(form.Panel, control.Container));
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), form.Panel.BackColor.ToArgb());

                // The file is deleted first, so the read below can only find what Write produced
                // at the manifest's Path.
                File.Delete(path);
                form.SaveButton.PerformClick();
            }

            var saved = new Manifest();
            saved.Read(pluginManager, path);
            File.Delete(path);
            Assert.Equal(new[] { "Sphere", "Cube" }, saved.Plugins.ConvertAll(control => control.Name));
        }
    }
}

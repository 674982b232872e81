using System;
using System.IO;
using Xunit;

namespace Delusion.Tests
{
    public class PluginManagerTests
    {
        /// <summary>
        /// A PluginManager holding the stand-in plugins of stubs/: Sphere (ID 0), then Cube (ID 1)
        /// </summary>
        public static PluginManager LoadStandIns()
        {
            var pluginManager = new PluginManager();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
            pluginManager.Load(Path.Combine(folder, "libsphere.so"), Path.Combine(folder, "libcube.so"));
            return pluginManager;
        }

        [Fact]
        public void LoadGivesEachLibraryItsAttributesAndAnIdInLoadOrder()
        {
            // The stand-ins' attributes are read-only, so a load that wrote to them would crash.
            PluginManager pluginManager = LoadStandIns();
            // A library without the "Plugin" export is skipped.
            pluginManager.Load("libm.so.6");

            Assert.Equal(2, pluginManager.Plugins.Count);
            Plugin sphere = pluginManager.FindPlugin("Sphere"), cube = pluginManager.FindPlugin("Cube");
            Assert.Equal(new object[] { 0, "1.0", "Points on a sphere" }, new object[] { sphere.ID, sphere.Version, sphere.Description });
            Assert.Equal(new object[] { 1, "2.1", "Edges of a cube" }, new object[] { cube.ID, cube.Version, cube.Description });
            Assert.Null(pluginManager.FindPlugin("Torus"));
        }
    }
}

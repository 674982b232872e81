/*
 * Checks that Manifest.Write and Read round-trip the canvas name and colour and each marker's
 * plugin, colour, position, rotation, colour cycling and spin, and that writing needs a path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Media3D;
using Xunit;

namespace Delusion.Tests
{
    public class ManifestTests
    {
        [Fact]
        public void WriteThenReadGivesBackCanvasAndMarkers()
        {
            PluginManager pluginManager = PluginManagerTests.LoadStandIns();
            var manifest = new Manifest { Name = "Scene", Color = Color.FromArgb(255, 0, 128, 255) };
            // Cube is written first with no colour set; the read expects it back red and in the
            // same place in the list.
            manifest.Plugins.Add(new PluginControl(pluginManager.Plugins[1], null) { Position = new Vector3D(10, -20, 30), Rotation = new Vector3D(30, 90, 180) });
            // Sphere carries the other fields: a colour, cycling on and a spin about Y.
            manifest.Plugins.Add(new PluginControl(pluginManager.Plugins[0], null) { Color = Color.Blue, CycleColor = true, Spin = new Vector3D(0, 2, 0) });
            string path = Path.GetTempFileName();
            manifest.Write(path);

            var read = new Manifest();
            read.Read(pluginManager, path);
            File.Delete(path);

            Assert.Equal("Scene", read.Name);
            Assert.Equal(manifest.Color, read.Color);
            Assert.Equal(2, read.Plugins.Count);
            // Markers come back in the order written, not sorted by plugin ID.
            PluginControl cube = read.Plugins[0], sphere = read.Plugins[1];
            Assert.Same(pluginManager.Plugins[1], cube.Parent);
            Assert.Same(pluginManager.Plugins[0], sphere.Parent);
            Assert.Equal(Color.Red.ToArgb(), cube.Color.ToArgb());
            Assert.Equal(new Vector3D(10, -20, 30), cube.Position);
            // Written as radians, read back as degrees.
            Assert.Equal(30, cube.Rotation.X, 9);
            // Nine decimal places of tolerance absorb rounding in the degree and radian
            // conversion.
            Assert.Equal(90, cube.Rotation.Y, 9);
            Assert.Equal(180, cube.Rotation.Z, 9);
            Assert.False(cube.CycleColor);
            Assert.Equal(Color.Blue.ToArgb(), sphere.Color.ToArgb());
            Assert.True(sphere.CycleColor);
            Assert.Equal(new Vector3D(0, 2, 0), sphere.Spin);
        }

        [Fact]
        public void WriteWithoutPathThrows()
        {
            // xUnit's Throws matches the exact type, so Write with no Path set must throw a plain
            // Exception.
            Assert.Throws<Exception>(() => new Manifest().Write());
        }
    }
}

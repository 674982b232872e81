using System.Drawing;
using System.Windows.Media.Media3D;
using Xunit;

namespace Delusion.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void RulesOfRotationSnappingContrastAndProjection()
        {
            // Wrap turns each axis to the other end of the range.
            Assert.Equal(new Vector3D(0, 360, 90), Utils.Wrap(new Vector3D(370, -5, 90), 0, 360));
            // Snap sets components strictly within the distance of the axis to it.
            Assert.Equal(new Vector3D(0, 3, -3), Utils.Snap(new Vector3D(2.5, 3, -3), 0, 3));
            Assert.True(Utils.IsDark(Color.FromArgb(127, 127, 127)));
            Assert.False(Utils.IsDark(Color.FromArgb(128, 128, 128)));
            Assert.Equal(new PointF(200, 100), Utils.To2DF(new Point3D(100, 50, 400)));
        }
    }
}

// Stand-in for the part of WPF's System.Windows.Media.Media3D (PresentationCore) that src/ calls,
// which Mono lacks. Same semantics as WPF: value types, angles in degrees, row vectors, so each
// transform appended to a Matrix3D applies after the ones before it.
using System;

namespace System.Windows.Media.Media3D
{
    public struct Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3D operator +(Vector3D vector1, Vector3D vector2)
        {
            return new Vector3D(vector1.X + vector2.X, vector1.Y + vector2.Y, vector1.Z + vector2.Z);
        }
    }

    public struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Rotation by angleInDegrees about axis
        /// </summary>
        public Quaternion(Vector3D axis, double angleInDegrees)
        {
            double length = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double halfAngle = angleInDegrees * Math.PI / 360.0;
            double scale = Math.Sin(halfAngle) / length;
            X = axis.X * scale;
            Y = axis.Y * scale;
            Z = axis.Z * scale;
            W = Math.Cos(halfAngle);
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double W { get; }
    }

    /// <summary>
    /// Affine 4x4 matrix held as its first three columns (row i is m[i, 0..2]); the fourth
    /// column is always (0, 0, 0, 1).
    /// </summary>
    public struct Matrix3D
    {
        private double[,] m;

        public static Matrix3D Identity
        {
            get { return new Matrix3D { m = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 }, { 0, 0, 0 } } }; }
        }

        public void Rotate(Quaternion q)
        {
            // The transpose of the usual column-vector rotation matrix, as points are row vectors.
            Append(new double[,]
            {
                { 1 - 2 * (q.Y * q.Y + q.Z * q.Z), 2 * (q.X * q.Y + q.Z * q.W), 2 * (q.X * q.Z - q.Y * q.W) },
                { 2 * (q.X * q.Y - q.Z * q.W), 1 - 2 * (q.X * q.X + q.Z * q.Z), 2 * (q.Y * q.Z + q.X * q.W) },
                { 2 * (q.X * q.Z + q.Y * q.W), 2 * (q.Y * q.Z - q.X * q.W), 1 - 2 * (q.X * q.X + q.Y * q.Y) },
                { 0, 0, 0 }
            });
        }

        public void Scale(Vector3D scale)
        {
            Append(new double[,] { { scale.X, 0, 0 }, { 0, scale.Y, 0 }, { 0, 0, scale.Z }, { 0, 0, 0 } });
        }

        public void Translate(Vector3D offset)
        {
            Append(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 }, { offset.X, offset.Y, offset.Z } });
        }

        public void Transform(Point3D[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                Point3D p = points[i];
                points[i] = new Point3D(p.X * m[0, 0] + p.Y * m[1, 0] + p.Z * m[2, 0] + m[3, 0],
                                        p.X * m[0, 1] + p.Y * m[1, 1] + p.Z * m[2, 1] + m[3, 1],
                                        p.X * m[0, 2] + p.Y * m[1, 2] + p.Z * m[2, 2] + m[3, 2]);
            }
        }

        /// <summary>
        /// this = this * other; a new array, so copies of this matrix are left as they were
        /// </summary>
        private void Append(double[,] other)
        {
            var product = new double[4, 3];
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    product[row, column] = m[row, 0] * other[0, column] + m[row, 1] * other[1, column] + m[row, 2] * other[2, column] + (row == 3 ? other[3, column] : 0);
                }
            }
            m = product;
        }
    }
}

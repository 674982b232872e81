/*
 * Static helpers for the scene code: distances, Point3D/Vector3D conversion, per-component
 * wrapping and snapping, color operations, color byte/float and degree/radian conversion, random
 * numbers, and perspective projection through DisplayPanel's CameraPerspective and
 * CameraZPosition. The projection methods divide by Z as given; PluginControl.Draw shifts a world
 * position with PositionWithCameraZ before projecting it. Cycle keeps no state and steps a color
 * once per call, so its caller holds the time and the current color between frames.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Delusion
{
    public static class Utils
    {
        public static double Distance(PointF pointA, PointF pointB)
        {
            return Math.Sqrt((pointA.X - pointB.X) * (pointA.X - pointB.X) + (pointA.Y - pointB.Y) * (pointA.Y - pointB.Y));
        }

        public static double Distance(Point3D pointA, Point3D pointB)
        {
            return Math.Sqrt((pointA.X - pointB.X) * (pointA.X - pointB.X) + (pointA.Y - pointB.Y) * (pointA.Y - pointB.Y) + (pointA.Z - pointB.Z) * (pointA.Z - pointB.Z));
        }

        public static Vector3D P2V(Point3D point)
        {
            return new Vector3D(point.X, point.Y, point.Z);
        }

        public static Point3D V2P(Vector3D vector)
        {
            return new Point3D(vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// Wraps each component around the range; the result is a wrap, not a modulo, so 370 becomes
        /// the lower bound, not 10.
        /// </summary>
        public static Vector3D Wrap(Vector3D vector, double lowerRange, double upperRange)
        {
            if (vector.X > upperRange)
            {
                vector.X = lowerRange;
            }
            if (vector.X < lowerRange)
            {
                vector.X = upperRange;
            }
            if (vector.Y > upperRange)
            {
                vector.Y = lowerRange;
            }
            if (vector.Y < lowerRange)
            {
                vector.Y = upperRange;
            }
            if (vector.Z > upperRange)
            {
                vector.Z = lowerRange;
            }
            if (vector.Z < lowerRange)
            {
                vector.Z = upperRange;
            }
            return vector;
        }

        /// <summary>
        /// A component snaps only when strictly inside the open interval around axis: with axis 0
        /// and distance 3, 2.9 and -2.5 become 0 while 3.0 is kept.
        /// </summary>
        public static Vector3D Snap(Vector3D vector, double axis, double distance)
        {
            if (vector.X < axis + distance && vector.X > axis - distance)
            {
                vector = new Vector3D(axis, vector.Y, vector.Z);
            }
            if (vector.Y < axis + distance && vector.Y > axis - distance)
            {
                vector = new Vector3D(vector.X, axis, vector.Z);
            }
            if (vector.Z < axis + distance && vector.Z > axis - distance)
            {
                vector = new Vector3D(vector.X, vector.Y, axis);
            }
            return vector;
        }

        public static Color Invert(Color color)
        {
            // The bitwise NOT of a byte equals 255 minus it, so R = 10 becomes 245; the
            // three-argument FromArgb makes the result fully opaque whatever the input alpha was.
            return Color.FromArgb((byte)~color.R, (byte)~color.G, (byte)~color.B);
        }
        
        public static Color Cycle(Color color, float time, float speed)
        {
            float seperators = 6.0f;
            // tick is time's place within one period of length speed; a speed of 0 makes it NaN,
            // so no phase below matches and the color comes back unchanged.
            float tick = time % speed;
            float seperator = speed / seperators;
            // Each call moves one channel by this step, so a phase of speed / 6 calls shifts it by
            // at most about speed / 3, e.g. about 66 at speed 200; a channel reaches 0 or 255
            // within one phase only when speed is about 765 or more.
            float speedMultiplier = 2;

            // The six phases raise green, lower red, raise blue, lower green, raise red and lower
            // blue in turn, clamped at 0 and 255, so from red the hue passes yellow, green, cyan,
            // blue and magenta. With speed 200 each phase lasts about 33.3 ticks: time 250 gives
            // tick 50, the second phase, which lowers red by 2. Every FromArgb here drops the
            // alpha to 255.
            if (tick < seperator)
            {
                if (color.G < 255)
                {
                    color = Color.FromArgb(color.R, Math.Min(color.G + (int)speedMultiplier, 255), color.B);
                }
                else
                {
                    color = Color.FromArgb(color.R, 255, color.B);
                }
            }
            else if (tick < seperator * 2)
            {
                if (color.R > 0)
                {
                    color = Color.FromArgb(Math.Max(color.R - (int)speedMultiplier, 0), color.G, color.B);
                }
                else
                {
                    color = Color.FromArgb(0, color.G, color.B);
                }
            }
            else if (tick < seperator * 3)
            {
                if (color.B < 255)
                {
                    color = Color.FromArgb(color.R, color.G, Math.Min(color.B + (int)speedMultiplier, 255));
                }
                else
                {
                    color = Color.FromArgb(color.R, color.G, 255);
                }
            }
            else if (tick < seperator * 4)
            {
                if (color.G > 0)
                {
                    color = Color.FromArgb(color.R, Math.Max(color.G - (int)speedMultiplier, 0), color.B);
                }
                else
                {
                    color = Color.FromArgb(color.R, 0, color.B);
                }
            }
            else if (tick < seperator * 5)
            {
                if (color.R < 255)
                {
                    color = Color.FromArgb(Math.Min(color.R + (int)speedMultiplier, 255), color.G, color.B);
                }
                else
                {
                    color = Color.FromArgb(255, color.G, color.B);
                }
            }
            else if (tick < speed)
            {
                if (color.B > 0)
                {
                    color = Color.FromArgb(color.R, color.G, Math.Max(color.B - (int)speedMultiplier, 0));
                }
                else
                {
                    color = Color.FromArgb(color.R, color.G, 0);
                }
            }
            if (color.R > 255 || color.R < 0)
            {
                throw new Exception();
            }
            if (color.G > 255 || color.G < 0)
            {
                throw new Exception();
            }
            if (color.B > 255 || color.B < 0)
            {
                throw new Exception();
            }
            return color;
        }

        public static bool IsDark(Color color)
        {
            // Unweighted mean of the three channels against the midpoint, so (200, 50, 50)
            // averages 100 and counts as dark; alpha is ignored.
            float average = (color.R + color.G + color.B) / 3.0f;
            if (average < 127.5f)
            {
                return true;
            }
            return false;
        }

        public static Color Grayscale(Color color)
        {
            // Uses the brightest channel rather than an average, so (200, 50, 10) becomes (200,
            // 200, 200).
            byte max = color.R;
            if (color.G > max)
            {
                max = color.G;
            }
            if (color.B > max)
            {
                max = color.B;
            }
            return Color.FromArgb(max, max, max);
        }

        public static byte ToColorByte(float input)
        {
            // Maps 0 to 1 onto 0 to 255; the cast truncates, so 0.5 gives 127, and inputs outside
            // 0 to 1 are not clamped.
            return (byte)(255.0f * input);
        }

        public static byte ToColorByte(this string input)
        {
            // float.Parse uses the current culture and throws FormatException on text that is not
            // a number.
            return ToColorByte(float.Parse(input));
        }

        public static float ToColorFloat(this byte input)
        {
            return input / 255.0f;
        }

        public static float ToColorFloat(string input)
        {
            // byte.Parse throws OverflowException above 255 and FormatException on non-numeric
            // text.
            return ToColorFloat(byte.Parse(input));
        }

        public static double DegreeToRadians(double angle)
        {

            return (System.Math.PI * angle / 180.0);
        }

        public static Vector3D DegreeToRadians(this Vector3D vector)
        {
            return new Vector3D(DegreeToRadians(vector.X), DegreeToRadians(vector.Y), DegreeToRadians(vector.Z));
        }

        public static double RadiansToDegree(double angle)
        {

            return (angle * 180.0 / System.Math.PI);
        }

        public static Vector3D RadiansToDegree(this Vector3D vector)
        {
            return new Vector3D(RadiansToDegree(vector.X), RadiansToDegree(vector.Y), RadiansToDegree(vector.Z));
        }

        public static int RandomInt(int seed, int multiplier)
        {
            // A new generator seeded each call makes the result depend only on the arguments: the
            // same seed and multiplier always give the same value from 0 to multiplier - 1.
            Random random = new Random(seed);
            return random.Next(multiplier);
        }

        public static float RandomFloat(float multiplier)
        {
            Random random = new Random();
            // The result lies from 0 up to, but not including, multiplier.
            return (float)random.NextDouble() * multiplier;
        }

        public static Vector3D PositionWithCameraZ(Vector3D vector)
        {
            // Adds CameraZPosition to Z so that To2DF and To2D, which divide by Z as given, divide
            // by the depth in front of the camera.
            return new Vector3D(vector.X, vector.Y, vector.Z + DisplayPanel.CameraZPosition);
        }

        public static Point3D PositionWithCameraZ(Point3D point)
        {
            return new Point3D(point.X, point.Y, point.Z + DisplayPanel.CameraZPosition);
        }
        public static PointF To2DF(Point3D point)
        {
            // Perspective divide: coordinates scale by CameraPerspective / Z, so doubling Z halves
            // the distance from the screen origin, and a Z of 0 gives non-finite coordinates.
            return new PointF((float)(point.X * DisplayPanel.CameraPerspective / point.Z), (float)(point.Y * DisplayPanel.CameraPerspective / point.Z));
        }

        public static PointF To2DF(Vector3D vector)
        {
            return new PointF((float)(vector.X * DisplayPanel.CameraPerspective / vector.Z), (float)(vector.Y * DisplayPanel.CameraPerspective / vector.Z));
        }

        public static Point To2D(Point3D point)
        {
            // Same projection as To2DF, truncated toward zero to whole pixels.
            return new Point((int)(point.X * DisplayPanel.CameraPerspective / point.Z), (int)(point.Y * DisplayPanel.CameraPerspective / point.Z));
        }
        public static Point To2D(Vector3D vector)
        {
            return new Point((int)((float)vector.X * DisplayPanel.CameraPerspective / (float)vector.Z), (int)((float)vector.Y * DisplayPanel.CameraPerspective / (float)vector.Z));
        }
        public static Point3D To3D(Point point)
        {
            // Dividing by -16/9 multiplies X and Y by -0.5625, so (160, 90) becomes (-90,
            // -50.625), placed at depth CameraZPosition.
            return new Point3D(point.X / (-16.0f / 9.0f), point.Y / (-16.0f / 9.0f), DisplayPanel.CameraZPosition);
        }
    }
}

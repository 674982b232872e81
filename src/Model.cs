/*
 * Describes a wireframe shape as a vertex array plus facets that list vertex indices, and draws it
 * with a 2D Graphics by transforming and projecting the vertices. Draw copies the vertices and
 * rotates them around X, Y and Z by Rotation in degrees. It then scales them by Scale, moves them
 * by Position pushed back by DisplayPanel.CameraZPosition, projects each with Utils.To2DF and
 * shifts by Offset. Edges are drawn first as closed loops, with a glow when IsSelected, and then
 * each facet is filled with the model's Color.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Media3D;

namespace Delusion
{
    public class Model
    {
        public Model()
        {
            Facets = new List<Facet>();
            Position = new Vector3D();
            Rotation = new Vector3D();

            // Vertices 0 to 3 form a square of half-width 1, and 4 is an apex at Z 1.5. Vertices 7
            // to 10 form a square of half-width 2, 11 to 14 are points at ±4 on X and Y, and 5 and
            // 6 lie on the Z axis.
            AddVertices(new Point3D(-1, -1, 0), new Point3D(1, -1, 0), new Point3D(1, 1, 0), new Point3D(-1, 1, 0), new Point3D(0, 0, 1.5), new Point3D(0, 0, -2), new Point3D(0, 0, 1.5), new Point3D(-2, -2, 0), new Point3D(2, -2, 0), new Point3D(2, 2, 0), new Point3D(-2, 2, 0), new Point3D(-4, 0, 0), new Point3D(4, 0, 0), new Point3D(0, 4, 0), new Point3D(0, -4, 0));
            // The first three gray facets repeat index 4, so they close as triangles from the
            // small square to the apex, and the fourth is the square base. The red facet outlines
            // the large square, and the three two-index white facets become single segments along
            // X, Y and Z.
            AddFacets(new Facet(Color.Gray, 2, 3, 4, 4), new Facet(Color.Gray, 0, 3, 4, 4), new Facet(Color.Gray, 1, 2, 4, 4), new Facet(Color.Gray, 0, 1, 2, 3), new Facet(Color.Red, 7, 8, 9, 10), new Facet(Color.FromArgb(60, Color.White), 11, 12), new Facet(Color.FromArgb(60, Color.White), 13, 14), new Facet(Color.FromArgb(60, Color.White), 5, 6));
            
        }

        public Vector3D Position { get; set; }
        public Vector3D Rotation { get; set; }
        public Color Color { get; set; }
        /// <summary>
        /// Not set by the constructor, so it holds (0,0,0) until assigned. Draw scales by it, and a
        /// zero scale collapses every vertex onto the translated position.
        /// </summary>
        public Vector3D Scale { get; set; }
        public bool IsSelected { get; set; }

        public Point3D[] Vertices { get; set; }
        public List<Facet> Facets { get; set; }
        public PointF Offset { get; set; }

        public void AddVertices(params Point3D[] vertices)
        {
            // Replaces the vertex array rather than appending; facet indices must stay within its
            // length.
            Vertices = vertices;
        }

        public void AddFacets(params Facet[] facets)
        {
            for (int i = 0; i < facets.Length; i++)
            {
                Facets.Add(facets[i]);
            }
        }

        /// <summary>
        /// Averages all vertices. For the shape built in the constructor, X and Y sum to 0 and Z to
        /// 1, so the center is (0, 0, 1/15). An empty array gives NaN components.
        /// </summary>
        public Point3D GetCenter()
        {
            Point3D center = new Point3D(0, 0, 0);
            for (int i = 0; i < Vertices.Length; i++)
            {
                center = new Point3D(center.X + Vertices[i].X, center.Y + Vertices[i].Y, center.Z + Vertices[i].Z);
            }

            center.X /= Vertices.Length;
            center.Y /= Vertices.Length;
            center.Z /= Vertices.Length;

            return center;
        }

        public void Draw(Graphics graphics, Color color)
        {
            Matrix3D matrix = Matrix3D.Identity;

            // Transform rewrites the array in place, so working on a copy keeps Vertices
            // untransformed for the next draw.
            Point3D[] vertices = new Point3D[Vertices.Length];

            for (int j = 0; j < Vertices.Length; j++)
            {
                vertices[j] = new Point3D(Vertices[j].X, Vertices[j].Y, Vertices[j].Z);
            }

            // Each call appends, so a point is rotated about X, then Y, then Z, then scaled and
            // finally translated; the quaternion angle is in degrees.
            matrix.Rotate(new Quaternion(new Vector3D(1, 0, 0), Rotation.X));
            matrix.Rotate(new Quaternion(new Vector3D(0, 1, 0), Rotation.Y));
            matrix.Rotate(new Quaternion(new Vector3D(0, 0, 1), Rotation.Z));
            matrix.Scale(Scale);
            var translation = new Vector3D(Position.X, Position.Y, Position.Z + DisplayPanel.CameraZPosition);
            matrix.Translate(translation);
            matrix.Transform(vertices);

            foreach (Facet facet in Facets)
            {
                for (int j = 0; j < facet.Indices.Count; j++)
                {
                    int v2index = 0;
                    // The last index pairs with the first, closing the loop. Indices 2, 3, 4, 4
                    // give edges 2-3, 3-4, a zero-length 4-4, and 4-2.
                    if (j < facet.Indices.Count - 1)
                    {
                        v2index = j + 1;
                    }

                    PointF p1 = Utils.To2DF(vertices[facet.Indices[j]]), p2 = Utils.To2DF(vertices[facet.Indices[v2index]]);

                    // The glow is four ever wider, ever fainter strokes (5 to 40 pixels wide,
                    // alpha 40 down to 5) drawn under the normal 1.8-pixel line.
                    if (IsSelected)
                    {
                        using (var pen = new Pen(Color.FromArgb(40, color), 5f)) graphics.DrawLine(pen, new PointF(p1.X + Offset.X, p1.Y + Offset.Y), new PointF(p2.X + Offset.X, p2.Y + Offset.Y));
                        using (var pen = new Pen(Color.FromArgb(20, color), 10f)) graphics.DrawLine(pen, new PointF(p1.X + Offset.X, p1.Y + Offset.Y), new PointF(p2.X + Offset.X, p2.Y + Offset.Y));
                        using (var pen = new Pen(Color.FromArgb(10, color), 20f)) graphics.DrawLine(pen, new PointF(p1.X + Offset.X, p1.Y + Offset.Y), new PointF(p2.X + Offset.X, p2.Y + Offset.Y));
                        using (var pen = new Pen(Color.FromArgb(5, color), 40f)) graphics.DrawLine(pen, new PointF(p1.X + Offset.X, p1.Y + Offset.Y), new PointF(p2.X + Offset.X, p2.Y + Offset.Y));
                        
                    }

                    using (var pen = new Pen(color, 1.8f)) graphics.DrawLine(pen, new PointF(p1.X + Offset.X, p1.Y + Offset.Y), new PointF(p2.X + Offset.X, p2.Y + Offset.Y));
                }

            }

            foreach (Facet facet in Facets)
            {
                PointF[] points = new PointF[facet.Indices.Count];
                for (int j = 0; j < facet.Indices.Count; j++)
                {
                    int v2index = 0;
                    if (j < facet.Indices.Count - 1)
                    {
                        v2index = j + 1;
                    }

                    // Uses the shifted index like the edge loop, so the polygon starts at the
                    // facet's second vertex; the shape is the same.
                    PointF p = Utils.To2DF(vertices[facet.Indices[v2index]]);

                    points[j] = new PointF(p.X + Offset.X, p.Y + Offset.Y);
                }

                // Fills run after all edges and use the model's Color at alpha 150, so they partly
                // cover lines drawn beneath them.
                using (var brush = new SolidBrush(Color.FromArgb(150, Color))) graphics.FillPolygon(brush, points);
            }
        }
        
    }

    public class Facet
    {
        public Facet()
        {
            Indices = new List<int>();
        }

        public Facet(Color color, params int[] vertices)
        {
            Color = color;
            Indices = new List<int>();
            for (int i = 0; i < vertices.Length; i++)
            {
                Indices.Add(vertices[i]);
            }
        }

        /// <summary>
        /// Keeps the given list itself, so later changes by the caller show up in Indices.
        /// </summary>
        public Facet(List<int> vertices)
        {
            Indices = vertices;
        }

        public List<int> Indices { get; set; }
        public Color Color { get; set; }
    }
}

/*
 * Wraps a plugin's Model as a selectable, draggable scene object whose transform, color and
 * selection forward into the Model, and whose Name forwards into the parent Plugin. InBounds and
 * SetLocation undo the perspective projection to map a screen point into world space. Each Draw
 * call counts as one frame: it applies spin, snapping and optional color cycling, then draws the
 * model in white or black to contrast with the container's background, with a label when selected.
 */
using System.Drawing;
using System.Windows.Media.Media3D;

namespace Delusion
{
    public class PluginControl
    {
        Model Model;
        /// <summary>
        /// Frame counter passed to Utils.Cycle; it grows by one per Draw call and is only set back
        /// to 0 by the constructor.
        /// </summary>
        float Clock;
        public PluginControl(Plugin parentInstance, DisplayPanel container)
        {
            Parent = parentInstance;
            Container = container;
            // Model must exist before the assignments below, because Position, Rotation, Scale and
            // Color forward into it and would throw NullReferenceException on a null Model.
            Model = new Model();
            Position = new Vector3D(0, 0, 0);
            Rotation = new Vector3D(0, 0, 0);
            Scale = new Vector3D(15, 15, 15);
            Spin = new Vector3D(0, 0, 0);
            Color = Color.Red;
            Clock = 0;
            CycleSpeed = 200;
        }
        public Plugin Parent { get; set; }
        public PointF Offset { get; set; }
        public Point DragOffset { get; set; }
        public string Name { get => Parent.Name; set => Parent.Name = value; }
        public Vector3D Position { get => Model.Position; set => Model.Position = value; }
        public Vector3D Rotation { get => Model.Rotation; set => Model.Rotation = value; }
        public Vector3D Scale { get => Model.Scale; set => Model.Scale = value; }
        public DisplayPanel Container { get; set; }
        public bool IsSelected { get => Model.IsSelected; set => Model.IsSelected = value; }
        public Vector3D Spin { get; set; }
        public bool CycleColor { get; set; }
        public int CycleSpeed { get; set; }
        public Color Color { get => Model.Color; set => Model.Color = value; }
        public bool InBounds(Point location)
        {
            // 2D location
            Point3D centerOfModel = Model.GetCenter();
            // Inverts the perspective projection at the model's own depth by dividing by
            // CameraPerspective / (Z + CameraZPosition); e.g. if that depth is twice
            // CameraPerspective, a click at x = 100 maps to world x = 200.
            Point3D point = new Point3D(location.X / (DisplayPanel.CameraPerspective / (Position.Z + DisplayPanel.CameraZPosition)), location.Y / (DisplayPanel.CameraPerspective / (Position.Z + DisplayPanel.CameraZPosition)), Position.Z);
            Point3D modelPosition = new Point3D(Position.X + centerOfModel.X, Position.Y + centerOfModel.Y, Position.Z + centerOfModel.Z);
            // The radius of 40 is in world units, so it covers fewer screen pixels the farther the
            // model is from the camera; the Z difference here equals the model center's Z.
            if (Utils.Distance(modelPosition, point) < 40)
            {
                return true;
            }
            return false;
        }
        public void SetLocation(Point location)
        {
            // Same inverse mapping as InBounds; Z is kept, so dragging moves the model only in X
            // and Y.
            Position = new Vector3D(location.X / (DisplayPanel.CameraPerspective / (Position.Z + DisplayPanel.CameraZPosition)), location.Y / (DisplayPanel.CameraPerspective / (Position.Z + DisplayPanel.CameraZPosition)), Position.Z);
        }
        public void Draw(Graphics graphics)
        {
            // Clock, spin and color cycling advance once per Draw call, so their speed follows the
            // repaint rate.
            Clock++;
            Model.Offset = Offset;
            Rotation += Spin;
            Rotation = Utils.Wrap(Rotation, 0, 360);
            // Any coordinate strictly between -3 and 3 becomes 0, and stays 0 on later frames
            // until it is set at least 3 units away.
            Position = Utils.Snap(Position, 0, 3.0);
            if (CycleColor)
            {
                Color = Utils.Cycle(Color, Clock, CycleSpeed);
            }
            if (IsSelected)
            {
                if (Utils.IsDark(Container.BackColor))
                {
                    Model.Draw(graphics, Color.White);
                }
                else
                {
                    Model.Draw(graphics, Color.Black);
                }
                // display instance name
                PointF label2d = Utils.To2DF(Utils.PositionWithCameraZ(Position));
                PointF labelOffset = new PointF(label2d.X + Offset.X + 20, label2d.Y + Offset.Y + 20);
                Brush brush = Brushes.Black;
                if (Utils.IsDark(Container.BackColor))
                {
                    brush = Brushes.White;
                }
                using (var font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular)) graphics.DrawString(Name + "\n" + "Position: " + Position.X + ", " + Position.Y + ", " + Position.Z + "\n" + "Rotation: " + Rotation.X + ", " + Rotation.Y + ", " + Rotation.Z, font, brush, labelOffset);

                return;
            }
            if (Utils.IsDark(Container.BackColor))
            {
                Model.Draw(graphics, Color.White);
            }
            else
            {
                Model.Draw(graphics, Color.Black);
            }
        }
    }
}

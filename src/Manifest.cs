/*
 * Saves and loads a project as plain text made of bracketed sections holding key=value lines, with
 * ';' starting a comment. Generate turns Name, Color and Plugins into Output. That output holds an
 * attributes section, a content section naming each distinct parent Plugin with its index, and one
 * section per PluginControl that refers to its parent by that index. Write runs Generate and
 * writes a comment header plus Output, and Read reverses it, using the PluginManager to turn
 * content names back into Plugin objects. Colors are stored as normalized R|G|B|A| channels and
 * vectors as X|Y|Z|0.0|. Rotations are stored in radians, while the controls hold degrees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Media.Media3D;
using Brush = System.Drawing.Brush;

namespace Delusion
{
    /// <summary>
    /// Vis Project Manifest
    /// </summary>
    public class Manifest
    {
        public Manifest()
        {
            Plugins = new List<PluginControl>();
        }

        /// <summary>
        /// File Path of the Manifest file
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Project Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Canvas Color
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// String Containing Unparsed Output Data
        /// </summary>
        public string Output { get; set; }
        /// <summary>
        /// List of all the Plugins in the Manifest
        /// </summary>
        public List<PluginControl> Plugins { get; set; }

        /// <summary>
        /// Writes the Manifest to its File Path
        /// </summary>
        public void Write()
        {
            // An empty string makes the other overload reuse Path, so Path must already be set.
            Write(string.Empty);
        }

        /// <summary>
        /// Reads a Manifest from a File
        /// </summary>
        /// <param name="readPath">The Path of the Manifest</param>
        public void Read(PluginManager pluginManager, string readPath)
        {
            string buffer = string.Empty;
            var decorator = '#';
            StreamReader reader = new StreamReader(readPath);
            Plugins = new List<PluginControl>();
            var plugins = new List<Plugin>();
            //Read out the contents of the Manifest file
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                //Ignore text after a comment line
                for (int j = 0; j < line.Length; j++)
                {
                    // Everything from the first ';' on a line is dropped, including a ';' inside a
                    // value.
                    if (line[j] == ';') break;
                    buffer += line[j];
                }
                // Line breaks are kept so ParseRawFormat can later split each section into its
                // key=value lines.
                buffer += Environment.NewLine;
            }
            reader.Close();
            //Add a symbol to identify the header blocks
            //e.g: #contents, #attributes
            buffer = buffer.Replace("[", "[" + decorator);
            //Splits the text on the structure signs [ and ]
            string[] parsed = buffer.Split(new[] { '[', ']'}, StringSplitOptions.RemoveEmptyEntries);
            
            var contents = string.Empty;
            var attributes = string.Empty;
            List<string> plugData = new List<string>();

            // Replacing '[' with '[#' and then splitting on brackets leaves each header as a token
            // starting with '#', followed by a token holding its section body. A header named
            // attributes followed by the line name=X yields the token #attributes, then a token
            // holding a line break and name=X. Tokens without '#' are bodies or text before the
            // first header, and are skipped.
            for (int j = 0; j < parsed.Length; j++)
            {
                if (parsed[j][0] != decorator) continue;

                // Strips the '#' so the name can be matched.
                parsed[j] = parsed[j].Remove(0, 1);


                // Each header takes the very next token as its body. If a header is the last
                // token, j + 1 is out of range and Read throws.
                switch (parsed[j])
                {
                    case "attributes":
                        attributes = parsed[j + 1];
                        break;
                    case "content":
                        contents = parsed[j + 1];
                        break;
                    // Any other header name is treated as a plugin section, so the section names
                    // Generate writes only need to differ from attributes and content.
                    default:
                        //Add to plugin list
                        plugData.Add(parsed[j + 1]);
                        break;
                }
            }
            
            //Parse The Headers
            var attrib = ParseRawFormat(attributes);
            var cont = ParseRawFormat(contents);

            // Missing keys leave the current Name and Color unchanged.
            if (attrib.ContainsKey("name")) Name = attrib["name"];
            if (attrib.ContainsKey("color")) Color = ParseColor(attrib["color"]);

            //Plugins to be loaded
            foreach (string key in cont.Keys)
            {
                // Each plugin's position in this list is what a plugin section's content index
                // points to; the numbers after '=' in the content section are not read. FindPlugin
                // yields null for a name that no loaded plugin has.
                plugins.Add(pluginManager.FindPlugin(key));
            }
            
            //Setup Selected Plugins
            foreach (string plugin in plugData)
            {
                var data = ParseRawFormat(plugin);
                PluginControl control = null;
                //Load Content First
                if (data.ContainsKey("content"))
                {
                    // A section without a content key leaves control null, and any further key in
                    // that section then throws a NullReferenceException.
                    control = new PluginControl(plugins[int.Parse(data["content"])], null);
                }

                if (data.ContainsKey("color")) control.Color = ParseColor(data["color"]);
                if (data.ContainsKey("position")) control.Position = ParseVector(data["position"]);
                // The file holds radians; RadiansToDegree turns them back into the degrees that
                // Generate converted from.
                if (data.ContainsKey("rotation")) control.Rotation = ParseVector(data["rotation"]).RadiansToDegree();
                // Only the exact value 1 turns cycling on.
                if (data.ContainsKey("cycle")) control.CycleColor = data["cycle"] == "1";
                if (data.ContainsKey("spin")) control.Spin = ParseVector(data["spin"]);
                
                Plugins.Add(control);
            }
            
        }

        /// <summary>
        /// Splits a section body into lines, then splits each line at '='; the first piece is the
        /// key and the second the value, both untrimmed. A repeated key throws from Dictionary.Add,
        /// and a line without '=' throws IndexOutOfRangeException. Anything after a second '=' is
        /// dropped.
        /// </summary>
        private Dictionary<string, string> ParseRawFormat(string rawData)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (string str in rawData.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                var values = str.Split('=');
                data.Add(values[0], values[1]);
            }
            return data;
        }

        /// <summary>
        /// Writes the Manifest to a Path
        /// </summary>
        /// <param name="writePath">The path to write the Manifest to.Leave empty or provide an empty string for no change to path</param>
        public void Write(string writePath)
        {
            // Output is regenerated first, so what gets written always matches the current Name,
            // Color and Plugins.
            Generate();
            // An empty argument falls back to Path and throws if that is empty too. A non-empty
            // argument also becomes the new Path.
            if (string.IsNullOrEmpty(writePath))
            {
                writePath = Path;
                if (string.IsNullOrEmpty(Path))
                {
                    throw new Exception();
                }
            }
            else
            {
                Path = writePath;
            }

            TextWriter writer = new StreamWriter(writePath);
            // The header starts with ';', so Read drops the whole line, including its bracketed
            // time stamp, before looking for sections.
            writer.WriteLine(string.Format("; {0} Visualisation Manifest - Automatically Generated by Delusion [{1}]", Name, DateTime.Now));
            writer.WriteLine();
            writer.Write(Output);
            writer.Close();
        }

        /// <summary>
        /// Generates Output Data from the Manifest, does not write
        /// </summary>
        public void Generate()
        {
            // A blank Name is replaced in the object itself, not only in the output.
            if (string.IsNullOrEmpty(Name)) Name = "Untitled";
            //Headers
            //Attributes Header
            List<Plugin> referenced = new List<Plugin>();
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[attributes]");
            builder.AppendLine(string.Format("name={0}", Name));
            builder.AppendLine(string.Format("color={0}", Format(Color)));
            builder.AppendLine();

            //Content Header
            foreach (PluginControl control in Plugins)
            {
                // Collects each distinct parent in order of first use. Parents A, B, A give [A, B]
                // and the content lines A=0 and B=1.
                if (!referenced.Contains(control.Parent))
                {
                    referenced.Add(control.Parent);
                }
            }
            // The content header is written only when there is at least one plugin.
            if (referenced.Count > 0)
            {
                builder.AppendLine("[content]");
            }
            for (int i = 0; i < referenced.Count; i++)
            {
                builder.AppendLine(string.Format("{0}={1}", referenced[i].Name, i));
            }
            builder.AppendLine();
            //Color, Position and Rotation or Selected Plugins
            for (int i = 0; i < Plugins.Count; i++)
            {
                // Appending the loop index keeps section names distinct when several controls
                // share a Name, for example Cube0 and Cube1.
                builder.AppendLine(string.Format("[{0}{1}]", Plugins[i].Name, i));
                int foundPluginIndex = -1;
                // Looks up the parent's index in referenced; this number is written as content=
                // and later used by Read to index its plugins list.
                for (int j = 0; j < referenced.Count; j++)
                {
                    if (Plugins[i].Parent == referenced[j])
                    {
                        foundPluginIndex = j;
                        break;
                    }
                }
                if (foundPluginIndex == -1) throw new Exception();

                builder.AppendLine(string.Format("content={0}", foundPluginIndex));
                builder.AppendLine(string.Format("color={0}", Format(Plugins[i].Color)));
                builder.AppendLine(string.Format("cycle={0}", Format(Plugins[i].CycleColor)));
                builder.AppendLine(string.Format("position={0}", Format(Plugins[i].Position)));
                // Stored in radians; Read converts back with RadiansToDegree.
                builder.AppendLine(string.Format("rotation={0}", Format(Plugins[i].Rotation.DegreeToRadians())));
                builder.AppendLine(string.Format("spin={0}", Format(Plugins[i].Spin)));
                builder.AppendLine(string.Format("resolution={0}", 2d));
                builder.AppendLine();
            }
                
            Output = builder.ToString();
        }
        
        /// <summary>
        /// Channels come in R|G|B|A order, but Color.FromArgb takes alpha first, hence index 3
        /// leads. The trailing '|' written by Format leaves an empty piece that RemoveEmptyEntries
        /// drops.
        /// </summary>
        private Color ParseColor(string color)
        {
            string[] colorChannels = color.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            return Color.FromArgb(colorChannels[3].ToColorByte(), colorChannels[0].ToColorByte(),
                                    colorChannels[1].ToColorByte(), colorChannels[2].ToColorByte());
        }

        private Vector3D ParseVector(string vector)
        {
            string[] vs = vector.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // Only the first three pieces are read; the fourth 0.0 that Format appends is ignored.
            return new Vector3D(double.Parse(vs[0]), double.Parse(vs[1]), double.Parse(vs[2]));
        }

        private string Format(Color color)
        {
            //~[0,1] Normalised
            return string.Format("{0}|{1}|{2}|{3}|", color.R.ToColorFloat(), color.G.ToColorFloat(), color.B.ToColorFloat(), color.A.ToColorFloat());
        }

        private string Format(bool boolean)
        {
            return boolean ? "1" : "0";
        }

        private string Format(Vector3D vector)
        {
            return string.Format("{0}|{1}|{2}|0.0|", vector.X, vector.Y, vector.Z);
        }

        

    }
}

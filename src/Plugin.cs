namespace Delusion
{
    /// <summary>
    /// A loaded plugin library; the ID is its position in PluginManager.Plugins
    /// </summary>
    public class Plugin
    {
        public Plugin(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
    }
}

/* Stand-in for a visualisation plugin library: exports Plugin(), which returns a pointer to its
   static, read-only PluginAttributes. Built once per plugin with PLUGIN_NAME, PLUGIN_VERSION and
   PLUGIN_DESCRIPTION set (see src/Delusion.csproj). */
typedef struct
{
    const char *Name;
    const char *Version;
    const char *Description;
} PluginAttributes;

static const PluginAttributes attributes = { PLUGIN_NAME, PLUGIN_VERSION, PLUGIN_DESCRIPTION };

const PluginAttributes *Plugin(void)
{
    return &attributes;
}

// Version class storing version number
static class AssemblyInfo
{
    public static string Title { get; private set; }
    public static string Version { get; private set; }
}

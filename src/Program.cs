namespace WindowsApplication1
{
    internal static class Program
    {
        [System.STAThread]
        private static void Main(string[] args)
        {
            // The constructor body is empty, so nothing runs beyond creating the Installer.
            Installer installer = new Installer(args);
        }
    }
}

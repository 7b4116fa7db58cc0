/*
 * Passes the command-line arguments to Installer, which acts on /install and /uninstall.
 */
namespace WindowsApplication1
{
    internal static class Program
    {
        [System.STAThread]
        private static void Main(string[] args)
        {
            // The constructor does all the work, so the instance is never kept.
            new Installer(args);
        }
    }
}

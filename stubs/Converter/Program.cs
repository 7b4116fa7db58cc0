// Stand-in for the PDF/A Converter program: records that it was started by writing
// converter-started.txt in the current folder.
namespace Converter
{
    internal static class Program
    {
        private static void Main()
        {
            System.IO.File.WriteAllText("converter-started.txt", "started");
        }
    }
}

// Stand-in for the maintenance release server: answers Y when the version asked about is
// the latest one and N for any other. Arguments: the latest version and the port.
using System.Net;
using System.Text;

namespace UpdateServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            // Any host: a request sent through a proxy carries the update site's own host name.
            listener.Prefixes.Add("http://*:" + args[1] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer = context.Request.QueryString["PDFAConverterFileVersion"] == args[0] ? "Y" : "N";
                byte[] body = Encoding.ASCII.GetBytes(answer);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}

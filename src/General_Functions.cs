using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;


namespace WindowsApplication1
{
    public class Installer
    {


        public Installer(string[] args)
        {
            if (args.Contains("/install"))
                Install();
            if (args.Contains("/uninstall"))
                Uninstall();
        }

        private void Uninstall()
        {
            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\PDFA Converter", false);
            }
            catch(Exception ex)
            {
                // Reports the failure and returns instead of stopping the program.
                MessageBox.Show(ex.Message,"PDF/A Converter",MessageBoxButtons.OK,MessageBoxIcon.Error);
            }
        }
        
        private void Install()
        {
            //When the software is installed it is going to check to see if there is an updated
            // version of it available.
            //This requires access to the Internet and this program connecting to
            //the maintenance release page, passing the version being installed.
            //If this check fails we still want the setup to continue.
            try
            {
                //This is the current software version build these will come from the version number
                //of the software and it will need updating in here at the same time..
                string PDFAConverterFileVersion = "1.0.11.0";
                TopMostMessageBox.Show("Setup will now check to see if an updated version of this software exists.", "Information", MessageBoxButtons.OK);
                //(this site sends back Y when the software is up to date or N when
                //an update is available.)


                string strCheckUrl = "http://www.converter-updates.example/PDFAMaintenanceRelease.aspx?PDFAConverterFileVersion=" + 
                                     PDFAConverterFileVersion + "&b";
                // Any network or HTTP failure here throws and is caught below, so setup never
                // stops on a failed check.
                string strCheckReply;
                using (System.Net.WebClient Client = new System.Net.WebClient())
                    strCheckReply = Client.DownloadString(strCheckUrl);
                


                // The reply must match "Y" or "N" exactly; any other body, including an empty one,
                // falls through to the "cannot be completed" message.
                if (strCheckReply == "Y")
                {
                    //Software is upto date, continue to the request to run the converter
                    TopMostMessageBox.Show("Your software is up to date.", "Information", MessageBoxButtons.OK);
                }
                else if (strCheckReply == "N")
                {
                    TopMostMessageBox.Show("An updated version of this software is available." +
                                                    "\r\nPlease go to http://www.converter-updates.example to download this new version.",
                                                    "Information", MessageBoxButtons.OK);
           
                }
                else
                {
                    //Server checking system gave no usable answer, notify the user and
                    //carry on with the setup..
                    TopMostMessageBox.Show("The software version check cannot be completed but the setup will continue.", "Information", MessageBoxButtons.OK);
                }
            }
            catch
            {
                //Server checking system could not be reached, notify the user and
                //carry on with the setup..

                TopMostMessageBox.Show("The software version check cannot be completed but the setup will continue.", "Information", MessageBoxButtons.OK);

            }
            // Reached whether the version check succeeded, gave no usable answer or threw, so
            // setup always offers to start the converter.
            DialogResult dr =  TopMostMessageBox.Show("Would you like to run the PDF/A Converter now?", "PDF/A Converter", MessageBoxButtons.YesNo);
            if (dr == DialogResult.Yes)
                Process.Start(Application.StartupPath + @"\PDFA Converter.exe");

        }
    }

    public static class TopMostMessageBox
    {

        public static DialogResult Show(string message)
        {
            // An empty title is passed so the box shows no caption.
            return Show(message, string.Empty, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title)
        {
            return Show(message, title, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            //Create a new top level form of size 1x1
            Form FrmTopMost = new Form();
            // A 1x1 owner form keeps the message box on top without showing a visible window.
            FrmTopMost.Size = new System.Drawing.Size(1, 1);
            FrmTopMost.StartPosition = FormStartPosition.Manual;
            //Move the form out of visible range
            System.Drawing.Rectangle rect = SystemInformation.VirtualScreen;
            // The point is built as (Bottom + 10, Right + 10), so X comes from the bottom edge and
            // Y from the right edge; whether it lands off-screen depends on the screen sizes.
            FrmTopMost.Location = new System.Drawing.Point(rect.Bottom + 10, rect.Right + 10);
            FrmTopMost.Show();
            //Give focus to form
            FrmTopMost.Focus();
            //Ensure this form is top most
            FrmTopMost.BringToFront();
            // TopMost is set after Show so the owner of the message box stays above other windows.
            FrmTopMost.TopMost = true;
            //Show MessageBox as dialog with parent this top most form
            DialogResult result = MessageBox.Show(FrmTopMost, message, title, buttons);
            //Dispose the top level form
            FrmTopMost.Dispose();
            // The owner form is already disposed here, so only the button the user chose comes
            // back.
            return result;
        }
    }


}

/*
 * Tests drive the Installer with /install or /uninstall arguments and check the message boxes it
 * shows. Answer runs an action while a timer records and dismisses each message box. ServeLatest
 * starts the stub update server on a background thread and points the process-wide default web
 * proxy at it. Tests expecting the converter to start look for the file the stub converter writes
 * in the current folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using WindowsApplication1;
using Xunit;

// One class: the open message boxes and the default proxy belong to the whole process.
public class InstallerTests
{
    // Runs the action while a timer records each message box as "caption|message" and
    // presses its OK button, or the given answer where it has none.
    static List<string> Answer(string answer, Action action)
    {
        var boxes = new List<string>();
        // A Windows Forms timer ticks through the message loop, which a modal message box keeps
        // pumping, so ticks fire while the action is blocked inside the box.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += delegate
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                // The message text comes from a non-public property read by reflection, and the
                // caption from box.Text, so a box without a caption records as "|Hello".
                object message = box.GetType().GetProperty("UIAMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box, null);
                boxes.Add(box.Text + "|" + message);
                // The OK button is pressed when present; otherwise the button whose text equals
                // the answer is pressed.
                var buttons = box.Controls.OfType<Button>().ToList();
                (buttons.FirstOrDefault(b => b.Text == "OK") ?? buttons.First(b => b.Text == answer)).PerformClick();
            }
        };
        timer.Start();
        // The finally block disposes the timer even if the action throws, so no later tick touches
        // another test's boxes.
        try { action(); }
        finally { timer.Dispose(); }
        return boxes;
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a free port, which is released by Stop so another listener
        // can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void InstallWithServerUnreachableStillOffersTheConverter()
    {
        // Nothing listens on the fresh port, so requests sent through this proxy fail to connect.
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", FreePort());
        var boxes = Answer("No", () => new Installer(new[] { "/install" }));
        Assert.Equal(new[]
        {
            "Information|Setup will now check to see if an updated version of this software exists.",
            "Information|The software version check cannot be completed but the setup will continue.",
            "PDF/A Converter|Would you like to run the PDF/A Converter now?",
        }, boxes);
    }

    static void ServeLatest(string version)
    {
        int port = FreePort();
        // A background thread keeps the stub's endless loop from holding the test process open.
        new Thread(() => UpdateServer.Program.Main(new[] { version, port.ToString() })) { IsBackground = true }.Start();
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
    }

    [Fact]
    public void InstallUpToDateStartsTheConverterOnYes()
    {
        File.Delete("converter-started.txt");
        ServeLatest("1.0.11.0");
        var boxes = Answer("Yes", () => new Installer(new[] { "/install" }));
        // The second box follows the check notice seen in the first test.
        Assert.Equal("Information|Your software is up to date.", boxes[1]);
        // Polls up to 100 times at 100 ms, about ten seconds, because the file may appear after
        // the Installer returns.
        for (int i = 0; i < 100 && !File.Exists("converter-started.txt"); i++)
            Thread.Sleep(100);
        Assert.True(File.Exists("converter-started.txt"));
    }

    [Fact]
    public void InstallWithNewerVersionPointsToItAndStartsNothingOnNo()
    {
        File.Delete("converter-started.txt");
        ServeLatest("1.0.12.0");
        var boxes = Answer("No", () => new Installer(new[] { "/install" }));
        Assert.Equal("Information|An updated version of this software is available." +
                     "\r\nPlease go to http://www.converter-updates.example to download this new version.", boxes[1]);
        Assert.Equal(3, boxes.Count);
        Assert.False(File.Exists("converter-started.txt"));
    }

    [Fact]
    public void UninstallRemovesTheConverterSettingsQuietly()
    {
        // A value and a subkey make the test show that the whole tree is removed.
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\PDFA Converter"))
        {
            key.SetValue("Folder", "C:\\PDFA");
            key.CreateSubKey("Options").Close();
        }
        var boxes = Answer("OK", () => new Installer(new[] { "/uninstall" }));
        Assert.Empty(boxes);
        Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\PDFA Converter"));
    }

    [Fact]
    public void ShowWithMessageAloneHasNoCaptionAndReturnsTheButton()
    {
        DialogResult result = DialogResult.None;
        var boxes = Answer("OK", () => result = TopMostMessageBox.Show("Hello"));
        Assert.Equal(new[] { "|Hello" }, boxes);
        Assert.Equal(DialogResult.OK, result);
    }
}

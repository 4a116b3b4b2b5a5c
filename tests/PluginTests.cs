/*
 * Tests the plugin against the stub host: each test builds a fresh application with two contacts,
 * loads the plugin and logs on. It then drives the newest owned window by its title and button, or
 * runs the host as a separate process fed contact IDs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.Framework.Database;
using Act.UI;
using Xunit;

public class PluginTests {
    private ActApplication app = new ActApplication();
    private Contact first = new Contact { ID = Guid.NewGuid(), Name = "Ann" };
    private Contact second = new Contact { ID = Guid.NewGuid(), Name = "Ben" };

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from its own logged-on
    /// application.
    /// </summary>
    public PluginTests() {
        app.ActFramework.Contacts.Add(first);
        app.ActFramework.Contacts.Add(second);
        new Plugin().OnLoad(app);
        app.Logon();
    }

    private Form AddIn() {
        return app.OwnedForms[app.OwnedForms.Length - 1];
    }

    private void Ask(Guid id) {
        AddIn().Text = " Phone AddIn for Act! - " + id.ToString().ToUpper();
        ((Button)AddIn().Controls.Find("btnShowContact", true)[0]).PerformClick();
    }

    [Fact]
    public void LogonHooksTheDatabaseLockEvent() {
        // A field-like event keeps its handlers in a non-public field of the same name, which is
        // null while none is attached.
        FieldInfo handlers = typeof(DatabaseManager).GetField("BeforeDatabaseLock", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.NotNull(handlers.GetValue(app.ActFramework.Database));
    }

    [Fact]
    public void ViewLoadOpensTheAddInWindowThatShowsTheAskedContactAndNothingForAnUnknownID() {
        app.LoadView();
        Assert.True(AddIn().Visible);
        Ask(second.ID);
        Assert.Equal("Ben", app.UIContactManager.Text);
        // An ID that matches no contact leaves the label at the previous name.
        Ask(Guid.NewGuid());
        Assert.Equal("Ben", app.UIContactManager.Text);
    }

    [Fact]
    public void ViewUnloadClosesTheAddInWindowOnce() {
        app.LoadView();
        Form window = AddIn();
        app.UnloadView();
        Assert.True(window.IsDisposed);
        // A second unload must not throw.
        app.UnloadView();
    }

    [Fact]
    public void HostLoadsThePluginAndShowsEachContactThePhoneProgramAsksFor() {
        string contacts = Path.GetTempFileName();
        File.WriteAllLines(contacts, new[] { first.ID + ",Ann", second.ID + ",Ben" });
        ProcessStartInfo start = new ProcessStartInfo("mono", "Host.exe Plugin.dll " + contacts);
        start.UseShellExecute = false;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        using (Process host = Process.Start(start)) {
            // The unknown middle ID prints nothing, so only two names are expected.
            host.StandardInput.WriteLine(second.ID + "\n" + Guid.NewGuid() + "\n" + first.ID);
            // Closing input ends the host's read loop, which then unloads the view, logs off and
            // closes the window.
            host.StandardInput.Close();
            Assert.Equal("Ben\nAnn\n", host.StandardOutput.ReadToEnd());
            host.WaitForExit();
            Assert.Equal(0, host.ExitCode);
        }
    }
}

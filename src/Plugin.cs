/*
 * An Act! plugin that, on each view load, opens a small tool window whose button shows the contact
 * identified by a GUID in that window's title. Plugin stores the application in OnLoad and
 * subscribes to its events. A view load creates a frmMain owned by the Act! window, and a view
 * unload closes the latest one. frmMain keeps the application passed to its constructor and uses
 * it when the button is clicked.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.Framework;
using Application.Forms;

public class Plugin : Act.UI.IPlugin {
    private Act.UI.ActApplication ACTAPP;
    private Application.Forms.frmMain m_mainForm;

    public Plugin() {
    }

    /// <summary>
    /// The application is stored before any handler is attached, because every handler reads
    /// ACTAPP.
    /// </summary>
    public void OnLoad(Act.UI.ActApplication APP) {
        ACTAPP = APP;

        APP.AfterLogon += new System.EventHandler(AfterLogon);
        APP.BeforeLogoff += new System.EventHandler(BeforeLogoff);
        APP.ViewLoaded += new Act.UI.ViewEventHandler(OnViewLoaded);
        APP.ViewUnloaded += new Act.UI.ViewEventHandler(OnViewUnloaded);
    }

    public void OnUnLoad() {
    }

    private void AfterLogon(object Sender, System.EventArgs e) {
        ACTAPP.ActFramework.Database.BeforeDatabaseLock += new Act.Framework.Database.DatabaseLockHandler(BeforeDatabaseLock);
    }
    private void OnViewLoaded(object Sender, Act.UI.ViewEventArgs e) {
        mnuSampleFramework_Clicked("");
    }
    private void OnViewUnloaded(object Sender, Act.UI.ViewEventArgs e) {
        // The null check makes an unload with no open form do nothing. Clearing the field makes a
        // second unload do nothing too.
        if (m_mainForm != null) {
            m_mainForm.Close();
            m_mainForm = null;
        }
    }
    private void BeforeLogoff(object Sender, System.EventArgs e) {

    }
    public void BeforeDatabaseLock(object obj, Act.Framework.Database.DatabaseLockInformation LockInfo) {
    }

    private void mnuSampleFramework_Clicked(string Text){
        // Every view load creates a new window, and m_mainForm refers only to the latest. Making
        // it an owned form ties it to the main Act! window.
        m_mainForm = new Application.Forms.frmMain(ACTAPP);
        ACTAPP.AddOwnedForm(m_mainForm);
        m_mainForm.Show();
    }

    private void AddMenuItem(string urn, string MenuText, Act.UI.CommandHandler Handler) {
    }

    private bool MenuItemExists(string urn) {
        // Returns true when the URN resolves to a control in the "Connected Menus" command bar.
        return ACTAPP.Explorer.CommandBarCollection["Connected Menus"].ControlCollection[urn] != null;
    }
    private string GetParentControlURN(string urn) {
        // Cuts the URN at its last slash, so "a/b/c" gives "a/b". A URN with no slash makes
        // LastIndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
        return urn.Substring(0, urn.LastIndexOf("/"));
    }
    private void RemoveMenuItem(string urn) {
    }
}

namespace Application.Forms {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Act.Shared;
using Act.Framework;
using Act.Framework.Contacts;

using Act.UI;
using Act.UI.Core;
using System.Collections.Specialized;

public class frmMain : System.Windows.Forms.Form {
    /// <summary>
    /// When true, each lookup step in btnShowContact_Click shows a message box, so a failing step
    /// can be located.
    /// </summary>
    private bool m_debug = false;

    System.Collections.Specialized.ListDictionary EventResults = new System.Collections.Specialized.ListDictionary();
    private Act.UI.ActApplication ACTAPP;
    private System.Windows.Forms.Button btnShowContact;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// InitializeComponent runs before ACTAPP is set, and none of the setup code reads ACTAPP.
    /// </summary>
    public frmMain(Act.UI.ActApplication APP) {
        InitializeComponent();
        ACTAPP = APP;
    }

    protected override void Dispose( bool disposing ) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        
        base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    private void InitializeComponent() {
        this.btnShowContact = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // btnShowContact
        // 
        this.btnShowContact.Location = new System.Drawing.Point(0, 0);
        this.btnShowContact.Name = "btnShowContact";
        this.btnShowContact.Size = new System.Drawing.Size(104, 23);
        this.btnShowContact.TabIndex = 1;
        this.btnShowContact.Text = "ShowContact";
        this.btnShowContact.Click += new System.EventHandler(this.btnShowContact_Click);
        // 
        // frmMain
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.ClientSize = new System.Drawing.Size(104, 24);
        this.Controls.Add(this.btnShowContact);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        this.Location = new System.Drawing.Point(-200, -200);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmMain";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = " Phone AddIn for Act! ";
        this.ResumeLayout(false);

    }
    #endregion

    private void EventResult(object Result) {
    }
    private void ExecuteMethod(string MethodName, object Samples) {
    }
    private void btnShowContact_Click(object sender, System.EventArgs e) {
        ACTAPP.Activate();

        // The title must be 24 leading characters followed by a GUID string. A shorter title makes
        // Remove throw, and a tail that is not a GUID makes the Guid constructor throw
        // FormatException.
        string formtext = this.Text;
        if (m_debug == true)
            MessageBox.Show(formtext);
        
        // Remove "Phone AddIn for Act!" and Space from form text. 
        string contactguidstring = formtext.Remove(0, 24).ToLower();
        if (m_debug == true)
            MessageBox.Show(contactguidstring);

        Guid cguid = new Guid(contactguidstring);

        Guid[] ContactID = new Guid[1];
        ContactID[0] = cguid;

        ContactList conlist = ACTAPP.ActFramework.Contacts.GetContacts((Act.Shared.Collections.SortCriteria[])null);
        if (m_debug == true)
            MessageBox.Show("GetContacts() OK");

        // This looks up only the single ID in ContactID, with no sort criteria.
        conlist = ACTAPP.ActFramework.Contacts.GetContactsByID((Act.Shared.Collections.SortCriteria[])null, ContactID);
        if (m_debug == true)
            MessageBox.Show("GetContactsByID() OK");

        // When no contact matches the ID, nothing is shown.
        if (conlist.Count > 0)
        {
            Contact targetContact = conlist[0];
            if (m_debug == true)
                MessageBox.Show("Display the contact...");

            ACTAPP.UIContactManager.ShowContact(targetContact);
        }

    }
}
}

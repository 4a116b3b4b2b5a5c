// Stand-in for the host program, the part of its SDK that Plugin.cs uses, and the phone program: not the real ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Database;
using Act.Shared.Collections;
using Act.UI;
using Act.UI.Core;

namespace Act.UI {
    public interface IPlugin {
        void OnLoad(ActApplication APP);
        void OnUnLoad();
    }
    public delegate void CommandHandler(string Text);
    public delegate void ViewEventHandler(object Sender, ViewEventArgs e);
    public class ViewEventArgs : EventArgs {
    }

    public class ActApplication : Form {
        public event EventHandler AfterLogon, BeforeLogoff;
        public event ViewEventHandler ViewLoaded, ViewUnloaded;
        public readonly ActFramework ActFramework = new ActFramework();
        public readonly UIContactManager UIContactManager = new UIContactManager();
        public readonly Explorer Explorer = new Explorer();

        public ActApplication() {
            Controls.Add(UIContactManager);
        }
        public void Logon() {
            AfterLogon?.Invoke(this, EventArgs.Empty);
        }
        public void Logoff() {
            BeforeLogoff?.Invoke(this, EventArgs.Empty);
        }
        public void LoadView() {
            ViewLoaded?.Invoke(this, new ViewEventArgs());
        }
        public void UnloadView() {
            ViewUnloaded?.Invoke(this, new ViewEventArgs());
        }
    }

    // The main window's label: shows a contact's name there and on standard output.
    public class UIContactManager : Label {
        public void ShowContact(Contact contact) {
            Text = contact.Name;
            Console.WriteLine(contact.Name);
        }
    }
}

namespace Act.UI.Core {
    public class Explorer {
        public readonly Keyed<CommandBar> CommandBarCollection = new Keyed<CommandBar>();
    }
    public class CommandBar {
        public readonly Keyed<object> ControlCollection = new Keyed<object>();
    }
    // Gives null for a key it lacks.
    public class Keyed<T> : Dictionary<string, T> where T : class {
        public new T this[string key] {
            get { T item; TryGetValue(key, out item); return item; }
        }
    }
}

namespace Act.Framework {
    public class ActFramework {
        public readonly DatabaseManager Database = new DatabaseManager();
        public readonly ContactManager Contacts = new ContactManager();
    }
}

namespace Act.Framework.Database {
    public delegate void DatabaseLockHandler(object obj, DatabaseLockInformation LockInfo);
    public class DatabaseLockInformation {
    }
    public class DatabaseManager {
        public event DatabaseLockHandler BeforeDatabaseLock;
    }
}

namespace Act.Framework.Contacts {
    public class Contact {
        public Guid ID;
        public string Name;
    }
    public class ContactList : List<Contact> {
    }
    // The host's contacts, in stored order.
    public class ContactManager : List<Contact> {
        public ContactList GetContacts(SortCriteria[] criteria) {
            ContactList list = new ContactList();
            list.AddRange(this);
            return list;
        }
        public ContactList GetContactsByID(SortCriteria[] criteria, Guid[] ids) {
            ContactList list = new ContactList();
            list.AddRange(FindAll(contact => Array.IndexOf(ids, contact.ID) >= 0));
            return list;
        }
    }
}

namespace Act.Shared.Collections {
    public class SortCriteria {
    }
}

static class Program {
    // Host.exe PLUGIN.dll CONTACTS, where each line of CONTACTS is "ID,name" and each line of standard input a contact ID.
    [STAThread]
    static void Main(string[] args) {
        ActApplication app = new ActApplication();
        foreach (string line in File.ReadAllLines(args[1])) {
            string[] fields = line.Split(new[] { ',' }, 2);
            app.ActFramework.Contacts.Add(new Contact { ID = new Guid(fields[0]), Name = fields[1] });
        }
        List<IPlugin> plugins = new List<IPlugin>();
        foreach (Type type in Assembly.LoadFrom(args[0]).GetTypes()) {
            if (typeof(IPlugin).IsAssignableFrom(type)) {
                IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
                plugin.OnLoad(app);
                plugins.Add(plugin);
            }
        }
        app.Shown += delegate {
            app.Logon();
            app.LoadView();
            new Thread(() => {
                string id;
                while ((id = Console.ReadLine()) != null)
                    app.Invoke((MethodInvoker)(() => Ask(app, id)));
                app.Invoke((MethodInvoker)(() => {
                    app.UnloadView();
                    app.Logoff();
                    plugins.ForEach(plugin => plugin.OnUnLoad());
                    app.Close();
                }));
            }) { IsBackground = true }.Start();
        };
        Application.Run(app);
    }

    // The phone program: puts the ID after the newest add-in window's first title and "- ", then clicks ShowContact.
    static void Ask(ActApplication app, string id) {
        Form window = app.OwnedForms[app.OwnedForms.Length - 1];
        if (window.Tag == null)
            window.Tag = window.Text;
        window.Text = window.Tag + "- " + id;
        ((Button)window.Controls.Find("btnShowContact", true)[0]).PerformClick();
    }
}

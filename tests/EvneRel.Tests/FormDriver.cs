using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvneRel.Tests
{
    /// <summary>
    /// Drives the program's forms the way a user does: the menu as Program creates it, module screens opened
    /// from its items, and message boxes answered while a handler waits on them.
    /// </summary>
    public static class FormDriver
    {
        /// <summary>Creates frmMenu as Program.Main does and shows it (its Load opens frmMainPage).</summary>
        public static Form StartMenu()
        {
            // Under the test host, Application.StartupPath is the host's folder, not this one: the program reads
            // its Resources beside the exe, so they go there too.
            string resources = Path.Combine(Application.StartupPath, "Resources");
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")))
            {
                Directory.CreateDirectory(resources);
                File.Copy(file, Path.Combine(resources, Path.GetFileName(file)), true);
            }
            var menu = new frmMenu();
            menu.Show();
            Application.DoEvents();
            return menu;
        }

        /// <summary>Clicks the Module menu item with this name on the menu and returns the MDI child it opened.</summary>
        public static Form OpenModule(Form menu, string itemName)
        {
            var before = menu.MdiChildren.ToList();
            var item = (ToolStripMenuItem)menu.GetType().GetField(itemName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(menu);
            item.PerformClick();
            Application.DoEvents();
            var opened = menu.MdiChildren.Except(before).ToList();
            Assert.True(opened.Count == 1, itemName + " opened " + opened.Count + " screens");
            return opened[0];
        }

        /// <summary>A control or other field of a form, by its field name.</summary>
        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        /// <summary>Sets a field of a form (what a dialog's handler would have set).</summary>
        public static void SetField(object form, string name, object value)
        {
            form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(form, value);
        }

        /// <summary>Calls a private handler or method of a form.</summary>
        public static object Call(object form, string name, params object[] args)
        {
            return form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(form, args);
        }

        /// <summary>
        /// Runs the action; every message box (or other dialog, not an MDI child) that opens meanwhile is answered with the button
        /// whose text is answer ("OK", "Yes", "No"), or closed. Returns "caption|text" of each box, in order.
        /// </summary>
        public static List<string> AnswerBoxes(Action action, string answer = "OK")
        {
            var seen = new List<string>();
            var open = Application.OpenForms.Cast<Form>().ToList();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Except(open).ToList())
                {
                    if (!f.Visible || f.IsMdiChild) continue;
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    seen.Add(f.Text + "|" + (text == null ? "" : text.GetValue(f)));
                    var button = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer);
                    if (button != null) button.PerformClick(); else f.Close();
                }
            };
            timer.Start();
            try { action(); Application.DoEvents(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        /// <summary>Clicks a button of a shown form, answering its message boxes; see AnswerBoxes.</summary>
        public static List<string> Click(object form, string buttonName, string answer = "OK")
        {
            return AnswerBoxes(() => Field<Button>(form, buttonName).PerformClick(), answer);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ArcSceneLib.Tests
{
    /// <summary>
    /// Closes the message boxes the library shows while an action runs, and counts them.
    /// </summary>
    public static class MessageBoxes
    {
        public static int Count(Action action)
        {
            int shown = 0;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        shown++;
                        f.Close();
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }
    }
}

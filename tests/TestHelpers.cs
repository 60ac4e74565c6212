/*
 * Test support for a Windows Forms program: a lazily created temporary folder that also becomes
 * the program's output folder, ffmpeg-generated clips cached there, a loop that pumps messages
 * while waiting for a condition, automatic closing of modal message boxes, and reflection access
 * to non-public members. Clip goes through Folder, so the output folder is set on first use of
 * either.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class TestHelpers
    {
        static string _folder;

        /// <summary>
        /// A scratch folder that also serves as the program's output folder.
        /// </summary>
        public static string Folder
        {
            get
            {
                if (_folder == null)
                {
                    // The tick count gives each run a fresh folder.
                    _folder = Path.Combine(Path.GetTempPath(), "html5videoplayer-tests-" + DateTime.Now.Ticks);
                    Directory.CreateDirectory(_folder);
                    HTML5VideoPlayer.Properties.Settings.Default.OutputFolder = _folder;
                }
                return _folder;
            }
        }

        /// <summary>
        /// A test clip made by ffmpeg: 640x360, with sound.
        /// </summary>
        public static string Clip(string name, int seconds)
        {
            string path = Path.Combine(Folder, name);
            // An existing file is reused, so later calls with the same name ignore seconds.
            if (!File.Exists(path))
            {
                // Needs ffmpeg on the PATH; a test pattern plus a sine tone, cut to the shorter
                // stream.
                Process p = Process.Start(new ProcessStartInfo("ffmpeg", String.Format("-loglevel error -y -f lavfi -i testsrc=duration={0}:size=640x360:rate=25 -f lavfi -i sine=duration={0} -shortest \"{1}\"", seconds, path)) { UseShellExecute = false });
                p.WaitForExit();
            }
            return path;
        }

        /// <summary>
        /// Runs the message loop until the condition holds or the time is up.
        /// </summary>
        public static bool Pump(int milliseconds, Func<bool> until = null)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (until != null && until()) return true;
                Thread.Sleep(20);
            }
            // Without a condition the full wait counts as success; with one, false means time ran
            // out.
            return until == null;
        }

        /// <summary>
        /// Closes the message boxes that the code under test opens, and counts them.
        /// </summary>
        public static int DismissDialogs(Action action)
        {
            int count = 0;
            // This timer ticks on the UI thread, so it fires only while the action pumps messages,
            // such as inside a modal box.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Modal && form.GetType().Name.Contains("MessageBox"))
                    {
                        count++;
                        form.Close();
                        // At most one box is closed per tick.
                        break;
                    }
                }
            };
            timer.Start();
            action();
            timer.Stop();
            return count;
        }

        public static T Get<T>(object obj, string field)
        {
            return (T)obj.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        public static object Call(object obj, string method, params object[] args)
        {
            return obj.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).Invoke(obj, args);
        }
    }
}

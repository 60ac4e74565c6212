using System;
using System.Windows.Forms;

namespace HTML5VideoPlayer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The first start has no output folder yet: use one under the user's documents.
            if (String.IsNullOrEmpty(Properties.Settings.Default.OutputFolder))
                Properties.Settings.Default.OutputFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Project.CST_PROGRAM_NAME);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Project.mainForm = new Form1();
            Application.Run(Project.mainForm);
        }
    }
}

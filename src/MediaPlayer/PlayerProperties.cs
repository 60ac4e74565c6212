/*
 * Shows a fixed dialog whose one OK button, also pressed by Enter, returns DialogResult.OK.
 */
using System.Windows.Forms;

namespace MediaPlayer
{
    public class PlayerProperties : Form
    {
        private Button buttonOK;

        public PlayerProperties()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(105, 60);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            // 
            // PlayerProperties
            // 
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(284, 101);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PlayerProperties";
            this.Text = "Player Properties";
            this.ResumeLayout(false);
        }
    }
}

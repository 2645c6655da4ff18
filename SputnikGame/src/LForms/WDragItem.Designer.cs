namespace SputnikGame.LForms
{
    partial class WDragItem
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer updateTimer;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            updateTimer = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // updateTimer
            // 
            updateTimer.Enabled = true;
            updateTimer.Interval = 20;
            updateTimer.Tick += updateTimer_Tick;
            // 
            // WToolTip
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "WToolTip";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "WInventory";
            TopMost = true;
            FormClosed += OnClosed;
            Load += OnLoad;
            ResumeLayout(false);
        }

        #endregion
    }
}

namespace CYBERA
{
    partial class Form_ParameterSetExport_PD32
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ButtonSave = new System.Windows.Forms.Button();
            this.checkBox_Service = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // ButtonSave
            // 
            this.ButtonSave.Location = new System.Drawing.Point(229, 123);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(142, 23);
            this.ButtonSave.TabIndex = 8;
            this.ButtonSave.Text = "Export Parameter Set";
            this.ButtonSave.UseVisualStyleBackColor = true;
            this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // checkBox_Service
            // 
            this.checkBox_Service.AutoSize = true;
            this.checkBox_Service.Location = new System.Drawing.Point(13, 13);
            this.checkBox_Service.Name = "checkBox_Service";
            this.checkBox_Service.Size = new System.Drawing.Size(139, 17);
            this.checkBox_Service.TabIndex = 9;
            this.checkBox_Service.Text = "export [Service] Section";
            this.checkBox_Service.UseVisualStyleBackColor = true;
            // 
            // Form_ParameterSetExport_PD32
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(391, 163);
            this.Controls.Add(this.checkBox_Service);
            this.Controls.Add(this.ButtonSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_ParameterSetExport_PD16";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Parameter Set (for Developer)";
            this.Shown += new System.EventHandler(this.Form_SaveParameterSet_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button ButtonSave;
        private System.Windows.Forms.CheckBox checkBox_Service;
    }
}

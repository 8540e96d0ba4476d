namespace CYBERA
{
    partial class Form_ParameterSetExport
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
            this.checkBox_Selectable = new System.Windows.Forms.CheckBox();
            this.label_SerialNumbers = new System.Windows.Forms.Label();
            this.textBox_SerialNumbers = new System.Windows.Forms.TextBox();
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
            // checkBox_Selectable
            // 
            this.checkBox_Selectable.AutoSize = true;
            this.checkBox_Selectable.Location = new System.Drawing.Point(13, 13);
            this.checkBox_Selectable.Name = "checkBox_Selectable";
            this.checkBox_Selectable.Size = new System.Drawing.Size(200, 17);
            this.checkBox_Selectable.TabIndex = 9;
            this.checkBox_Selectable.Text = "load mode: parameters selectable";
            this.checkBox_Selectable.UseVisualStyleBackColor = true;
            // 
            // label_SerialNumbers
            // 
            this.label_SerialNumbers.AutoSize = true;
            this.label_SerialNumbers.Location = new System.Drawing.Point(10, 45);
            this.label_SerialNumbers.Name = "label_SerialNumbers";
            this.label_SerialNumbers.Text = "Serial numbers (e.g. 100,200-210; empty = all)";
            // 
            // textBox_SerialNumbers
            // 
            this.textBox_SerialNumbers.Location = new System.Drawing.Point(13, 65);
            this.textBox_SerialNumbers.Name = "textBox_SerialNumbers";
            this.textBox_SerialNumbers.Size = new System.Drawing.Size(358, 20);
            this.textBox_SerialNumbers.TabIndex = 10;
            // 
            // Form_ParameterSetExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(391, 163);
            this.Controls.Add(this.textBox_SerialNumbers);
            this.Controls.Add(this.label_SerialNumbers);
            this.Controls.Add(this.checkBox_Selectable);
            this.Controls.Add(this.ButtonSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_ParameterSetExport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Parameter Set (for Developer)";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button ButtonSave;
        private System.Windows.Forms.CheckBox checkBox_Selectable;
        private System.Windows.Forms.Label label_SerialNumbers;
        private System.Windows.Forms.TextBox textBox_SerialNumbers;
    }
}

namespace CalriTia.ReprintedForm
{
    partial class FormDesignerCtrl
    {
        /// <summary> 
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnDraw;
        private System.Windows.Forms.Button btAdd;
        private System.Windows.Forms.Button btDelete;
        private System.Windows.Forms.PictureBox pictureBox_medicalForm;
        private System.Windows.Forms.Button button_deleteAll;
        private System.Windows.Forms.TextBox textBox_tbY;
        private System.Windows.Forms.TextBox textBox_tbX;
        private System.Windows.Forms.TextBox textBox_tbName;
        private System.Windows.Forms.BindingSource bindingSource_tb;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel_tbProperties;

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 구성 요소 디자이너에서 생성한 코드

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.pnDraw = new System.Windows.Forms.Panel();
            this.pictureBox_medicalForm = new System.Windows.Forms.PictureBox();
            this.panel_tbProperties = new System.Windows.Forms.Panel();
            this.button_deleteAll = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.btAdd = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_tbName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btDelete = new System.Windows.Forms.Button();
            this.textBox_tbY = new System.Windows.Forms.TextBox();
            this.textBox_tbX = new System.Windows.Forms.TextBox();
            this.bindingSource_tb = new System.Windows.Forms.BindingSource(this.components);
            this.pnDraw.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_medicalForm)).BeginInit();
            this.panel_tbProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource_tb)).BeginInit();
            this.SuspendLayout();
            // 
            // pnDraw
            // 
            this.pnDraw.AutoScroll = true;
            this.pnDraw.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnDraw.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnDraw.Controls.Add(this.pictureBox_medicalForm);
            this.pnDraw.Location = new System.Drawing.Point(72, 149);
            this.pnDraw.Margin = new System.Windows.Forms.Padding(10);
            this.pnDraw.Name = "pnDraw";
            this.pnDraw.Size = new System.Drawing.Size(397, 231);
            this.pnDraw.TabIndex = 4;
            // 
            // pictureBox_medicalForm
            // 
            this.pictureBox_medicalForm.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pictureBox_medicalForm.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_medicalForm.Name = "pictureBox_medicalForm";
            this.pictureBox_medicalForm.Size = new System.Drawing.Size(100, 100);
            this.pictureBox_medicalForm.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox_medicalForm.TabIndex = 0;
            this.pictureBox_medicalForm.TabStop = false;
            // 
            // panel_tbProperties
            // 
            this.panel_tbProperties.Controls.Add(this.button_deleteAll);
            this.panel_tbProperties.Controls.Add(this.label3);
            this.panel_tbProperties.Controls.Add(this.textBox_tbY);
            this.panel_tbProperties.Controls.Add(this.btAdd);
            this.panel_tbProperties.Controls.Add(this.label2);
            this.panel_tbProperties.Controls.Add(this.textBox_tbName);
            this.panel_tbProperties.Controls.Add(this.label1);
            this.panel_tbProperties.Controls.Add(this.btDelete);
            this.panel_tbProperties.Controls.Add(this.textBox_tbX);
            this.panel_tbProperties.Location = new System.Drawing.Point(3, 3);
            this.panel_tbProperties.Name = "panel_tbProperties";
            this.panel_tbProperties.Size = new System.Drawing.Size(788, 33);
            this.panel_tbProperties.TabIndex = 8;
            // 
            // button_deleteAll
            // 
            this.button_deleteAll.Location = new System.Drawing.Point(505, 3);
            this.button_deleteAll.Name = "button_deleteAll";
            this.button_deleteAll.Size = new System.Drawing.Size(60, 23);
            this.button_deleteAll.TabIndex = 5;
            this.button_deleteAll.Text = "Delete All";
            this.button_deleteAll.UseVisualStyleBackColor = true;
            this.button_deleteAll.Click += new System.EventHandler(this.button_deleteAll_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(245, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Top";
            // 
            // btAdd
            // 
            this.btAdd.Location = new System.Drawing.Point(371, 3);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(62, 23);
            this.btAdd.TabIndex = 1;
            this.btAdd.Text = "Add Text";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(148, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(25, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Left";
            // 
            // textBox_tbName
            //         
            this.textBox_tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_tb, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBox_tbName.Location = new System.Drawing.Point(45, 5);
            this.textBox_tbName.Name = "textBox_tbName";
            this.textBox_tbName.Size = new System.Drawing.Size(96, 20);
            this.textBox_tbName.TabIndex = 6;
            this.textBox_tbName.Leave += new System.EventHandler(this.textBox_tbName_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Name";
            // 
            // btDelete
            // 
            this.btDelete.Location = new System.Drawing.Point(439, 3);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(60, 23);
            this.btDelete.TabIndex = 3;
            this.btDelete.Text = "Delete";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // textBox_tbY
            // 
            this.textBox_tbY.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_tb, "Top", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBox_tbY.Location = new System.Drawing.Point(277, 5);
            this.textBox_tbY.Name = "textBox_tbY";
            this.textBox_tbY.Size = new System.Drawing.Size(57, 20);
            this.textBox_tbY.TabIndex = 6;
            this.textBox_tbY.Leave += new System.EventHandler(this.textBox_tbY_Leave);
            // 
            // textBox_tbX
            // 
            this.textBox_tbX.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_tb, "Left", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.textBox_tbX.Location = new System.Drawing.Point(179, 5);
            this.textBox_tbX.Name = "textBox_tbX";
            this.textBox_tbX.Size = new System.Drawing.Size(57, 20);
            this.textBox_tbX.TabIndex = 6;
            this.textBox_tbX.Leave += new System.EventHandler(this.textBox_tbX_Leave);
            // 
            // bindingSource_tb
            // 
            this.bindingSource_tb.DataSource = typeof(CalriTia.ReprintedForm.SelectedTextBox);
            // 
            // FormDesignerCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel_tbProperties);
            this.Controls.Add(this.pnDraw);
            this.Name = "FormDesignerCtrl";
            this.Size = new System.Drawing.Size(794, 512);
            this.SizeChanged += new System.EventHandler(this.FormDesignerCtrl_SizeChanged);
            this.pnDraw.ResumeLayout(false);
            this.pnDraw.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_medicalForm)).EndInit();
            this.panel_tbProperties.ResumeLayout(false);
            this.panel_tbProperties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource_tb)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}

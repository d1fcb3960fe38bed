namespace voice_rec
{
    partial class Form1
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.dataGridView3 = new System.Windows.Forms.DataGridView();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.dataGridView4 = new System.Windows.Forms.DataGridView();
            this.label7 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.dataGridView1Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView1Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView1Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView1Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView1Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView2Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView2Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView2Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView3Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView3Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView3Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView3Column12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView3Column13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView4Column14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView4Column15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView4Column16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView4Column17 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView4Column18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.hurry_timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(330, 20);
            this.label1.Text = "当前本机IP：";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(350, 12);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(620, 20);
            this.label12.Text = "";
            // 
            // dataGridView3
            // 
            this.dataGridView3.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView3.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.dataGridView3Column9, this.dataGridView3Column10, this.dataGridView3Column11, this.dataGridView3Column12, this.dataGridView3Column13 });
            this.dataGridView3.RowHeadersVisible = false;
            this.dataGridView3.Location = new System.Drawing.Point(12, 40);
            this.dataGridView3.Name = "dataGridView3";
            this.dataGridView3.Size = new System.Drawing.Size(330, 577);
            this.dataGridView3.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView3_CellClick);
            // 
            // dataGridView3Column9
            // 
            this.dataGridView3Column9.HeaderText = "房间";
            this.dataGridView3Column9.Name = "dataGridView3Column9";
            this.dataGridView3Column9.Width = 70;
            // 
            // dataGridView3Column10
            // 
            this.dataGridView3Column10.HeaderText = "设备号";
            this.dataGridView3Column10.Name = "dataGridView3Column10";
            this.dataGridView3Column10.Width = 55;
            // 
            // dataGridView3Column11
            // 
            this.dataGridView3Column11.HeaderText = "IP地址";
            this.dataGridView3Column11.Name = "dataGridView3Column11";
            this.dataGridView3Column11.Width = 100;
            // 
            // dataGridView3Column12
            // 
            this.dataGridView3Column12.HeaderText = "状态";
            this.dataGridView3Column12.Name = "dataGridView3Column12";
            this.dataGridView3Column12.Width = 80;
            // 
            // dataGridView3Column13
            // 
            this.dataGridView3Column13.HeaderText = "房号";
            this.dataGridView3Column13.Name = "dataGridView3Column13";
            this.dataGridView3Column13.Width = 60;
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.dataGridView1Column1, this.dataGridView1Column2, this.dataGridView1Column3, this.dataGridView1Column4, this.dataGridView1Column5 });
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Location = new System.Drawing.Point(350, 40);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(620, 170);
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // dataGridView1Column1
            // 
            this.dataGridView1Column1.HeaderText = "时间";
            this.dataGridView1Column1.Name = "dataGridView1Column1";
            this.dataGridView1Column1.Width = 70;
            // 
            // dataGridView1Column2
            // 
            this.dataGridView1Column2.HeaderText = "房间";
            this.dataGridView1Column2.Name = "dataGridView1Column2";
            this.dataGridView1Column2.Width = 70;
            // 
            // dataGridView1Column3
            // 
            this.dataGridView1Column3.HeaderText = "状态";
            this.dataGridView1Column3.Name = "dataGridView1Column3";
            this.dataGridView1Column3.Width = 70;
            // 
            // dataGridView1Column4
            // 
            this.dataGridView1Column4.HeaderText = "收发";
            this.dataGridView1Column4.Name = "dataGridView1Column4";
            this.dataGridView1Column4.Width = 50;
            // 
            // dataGridView1Column5
            // 
            this.dataGridView1Column5.HeaderText = "文件名";
            this.dataGridView1Column5.Name = "dataGridView1Column5";
            this.dataGridView1Column5.Width = 260;
            // 
            // dataGridView2
            // 
            this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.dataGridView2Column6, this.dataGridView2Column7, this.dataGridView2Column8 });
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.Location = new System.Drawing.Point(350, 218);
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.Size = new System.Drawing.Size(250, 230);
            // 
            // dataGridView2Column6
            // 
            this.dataGridView2Column6.HeaderText = "端口";
            this.dataGridView2Column6.Name = "dataGridView2Column6";
            this.dataGridView2Column6.Width = 60;
            // 
            // dataGridView2Column7
            // 
            this.dataGridView2Column7.HeaderText = "类型";
            this.dataGridView2Column7.Name = "dataGridView2Column7";
            this.dataGridView2Column7.Width = 50;
            // 
            // dataGridView2Column8
            // 
            this.dataGridView2Column8.HeaderText = "状态";
            this.dataGridView2Column8.Name = "dataGridView2Column8";
            this.dataGridView2Column8.Width = 90;
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(608, 218);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(362, 230);
            this.textBox4.Multiline = true;
            this.textBox4.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(350, 456);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 20);
            this.label2.Text = "";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(660, 456);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(110, 20);
            this.label11.Text = "准备就绪...";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(770, 456);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(200, 18);
            // 
            // dataGridView4
            // 
            this.dataGridView4.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView4.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.dataGridView4Column14, this.dataGridView4Column15, this.dataGridView4Column16, this.dataGridView4Column17, this.dataGridView4Column18 });
            this.dataGridView4.RowHeadersVisible = false;
            this.dataGridView4.AllowUserToAddRows = false;
            this.dataGridView4.ReadOnly = true;
            this.dataGridView4.Location = new System.Drawing.Point(350, 480);
            this.dataGridView4.Name = "dataGridView4";
            this.dataGridView4.Size = new System.Drawing.Size(620, 105);
            this.dataGridView4.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView4_CellDoubleClick);
            // 
            // dataGridView4Column14
            // 
            this.dataGridView4Column14.HeaderText = "时间";
            this.dataGridView4Column14.Name = "dataGridView4Column14";
            this.dataGridView4Column14.Width = 70;
            // 
            // dataGridView4Column15
            // 
            this.dataGridView4Column15.HeaderText = "房间";
            this.dataGridView4Column15.Name = "dataGridView4Column15";
            this.dataGridView4Column15.Width = 70;
            // 
            // dataGridView4Column16
            // 
            this.dataGridView4Column16.HeaderText = "状态";
            this.dataGridView4Column16.Name = "dataGridView4Column16";
            this.dataGridView4Column16.Width = 70;
            // 
            // dataGridView4Column17
            // 
            this.dataGridView4Column17.HeaderText = "收发";
            this.dataGridView4Column17.Name = "dataGridView4Column17";
            this.dataGridView4Column17.Width = 50;
            // 
            // dataGridView4Column18
            // 
            this.dataGridView4Column18.HeaderText = "文件名";
            this.dataGridView4Column18.Name = "dataGridView4Column18";
            this.dataGridView4Column18.Width = 260;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(350, 590);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(300, 20);
            this.label7.Text = "音频情况：待机中...";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(660, 590);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(150, 20);
            this.label10.Text = "";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(820, 590);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(150, 20);
            this.label9.Text = "";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(12, 615);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(70, 20);
            this.label8.Text = "当前房间:";
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(85, 612);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(80, 21);
            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            this.textBox3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox3_KeyDown);
            this.textBox3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox3_KeyUp);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(172, 610);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(90, 25);
            this.button1.Text = "按下对讲";
            this.button1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button1_MouseDown);
            this.button1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button1_MouseUp);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(268, 610);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(90, 25);
            this.button2.Text = "对讲机播放";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(365, 615);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(70, 20);
            this.label6.Text = "退出密码:";
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(438, 612);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(90, 21);
            this.textBox5.PasswordChar = '*';
            // 
            // comboBox1
            // 
            this.comboBox1.Location = new System.Drawing.Point(535, 612);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(90, 20);
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] { "全部", "未播放", "已播放" });
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // comboBox2
            // 
            this.comboBox2.Location = new System.Drawing.Point(632, 612);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(90, 20);
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.Items.AddRange(new object[] { "有人值守", "无人值守" });
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(845, 615);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(130, 40);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = this.Icon;
            this.notifyIcon1.Text = "报钟器语音对讲";
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            // 
            // timer1
            // 
            this.timer1.Interval = 100;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // hurry_timer
            // 
            this.hurry_timer.Interval = 1000;
            this.hurry_timer.Tick += new System.EventHandler(this.hurry_timer_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 661);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.textBox5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.dataGridView4);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.dataGridView2);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.dataGridView3);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label1);
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.Text = "报钟器语音对讲接收程序";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.DataGridView dataGridView3;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridView dataGridView2;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.DataGridView dataGridView4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView1Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView1Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView1Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView1Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView1Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView2Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView2Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView2Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView3Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView3Column10;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView3Column11;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView3Column12;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView3Column13;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView4Column14;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView4Column15;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView4Column16;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView4Column17;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridView4Column18;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer hurry_timer;
    }
}

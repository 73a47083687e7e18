namespace SYSATRO.AdfsGroupClaimImport
{
    using System.Windows.Forms;

    public partial class MainFormFase1
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.GroupBox groupBoxDetails;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblGroupCount;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.GroupBox groupBoxAdfs;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button btnTestAD;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.TextBox txtPrefix;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtOU;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtOutgoing;
        private System.Windows.Forms.RadioButton RadioCustomClaims;
        private System.Windows.Forms.RadioButton RadioGroupClaims;
        private System.Windows.Forms.GroupBox groupBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.groupBoxDetails = new System.Windows.Forms.GroupBox();
            this.lblGroupCount = new System.Windows.Forms.Label();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxAdfs = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtOutgoing = new System.Windows.Forms.TextBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtOU = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.btnTestAD = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.RadioCustomClaims = new System.Windows.Forms.RadioButton();
            this.RadioGroupClaims = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBoxDetails.SuspendLayout();
            this.groupBoxAdfs.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(505, 538);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Luk";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(390, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Vælg fil fra central brugerstyring. Filen skal være en XML fil med filendelsen (*.xml)";
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(6, 55);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(475, 20);
            this.textBox1.TabIndex = 2;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(487, 53);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Text = "Vælg...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.BtnBrowseClick);
            // 
            // groupBoxDetails
            // 
            this.groupBoxDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDetails.Controls.Add(this.lblGroupCount);
            this.groupBoxDetails.Controls.Add(this.listView);
            this.groupBoxDetails.Controls.Add(this.label2);
            this.groupBoxDetails.Enabled = false;
            this.groupBoxDetails.Location = new System.Drawing.Point(12, 107);
            this.groupBoxDetails.Name = "groupBoxDetails";
            this.groupBoxDetails.Size = new System.Drawing.Size(568, 93);
            this.groupBoxDetails.TabIndex = 4;
            this.groupBoxDetails.TabStop = false;
            this.groupBoxDetails.Text = "Detaljer om den valgte fil";
            // 
            // lblGroupCount
            // 
            this.lblGroupCount.AutoSize = true;
            this.lblGroupCount.Location = new System.Drawing.Point(82, 16);
            this.lblGroupCount.Name = "lblGroupCount";
            this.lblGroupCount.Size = new System.Drawing.Size(0, 13);
            this.lblGroupCount.TabIndex = 2;
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName});
            this.listView.Location = new System.Drawing.Point(9, 32);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(553, 55);
            this.listView.TabIndex = 1;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Navn";
            this.columnHeaderName.Width = 400;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Antal elementer";
            // 
            // groupBoxAdfs
            // 
            this.groupBoxAdfs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxAdfs.Controls.Add(this.label5);
            this.groupBoxAdfs.Controls.Add(this.txtOutgoing);
            this.groupBoxAdfs.Controls.Add(this.txtPrefix);
            this.groupBoxAdfs.Controls.Add(this.label4);
            this.groupBoxAdfs.Controls.Add(this.txtOU);
            this.groupBoxAdfs.Controls.Add(this.label3);
            this.groupBoxAdfs.Controls.Add(this.txtStatus);
            this.groupBoxAdfs.Controls.Add(this.btnTestAD);
            this.groupBoxAdfs.Controls.Add(this.btnImport);
            this.groupBoxAdfs.Controls.Add(this.btnTest);
            this.groupBoxAdfs.Location = new System.Drawing.Point(12, 206);
            this.groupBoxAdfs.Name = "groupBoxAdfs";
            this.groupBoxAdfs.Size = new System.Drawing.Size(568, 326);
            this.groupBoxAdfs.TabIndex = 5;
            this.groupBoxAdfs.TabStop = false;
            this.groupBoxAdfs.Text = "Handlinger";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 158);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(372, 13);
            this.label5.TabIndex = 16;
            this.label5.Text = "Føderationspartner (Identifikations værdi, som er unikt for føderationpartneren)";
            // 
            // txtOutgoing
            // 
            this.txtOutgoing.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutgoing.Location = new System.Drawing.Point(6, 174);
            this.txtOutgoing.Name = "txtOutgoing";
            this.txtOutgoing.Size = new System.Drawing.Size(556, 20);
            this.txtOutgoing.TabIndex = 15;
            this.txtOutgoing.Text = "urn:federation:cyvotra";
            // 
            // txtPrefix
            // 
            this.txtPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPrefix.Location = new System.Drawing.Point(6, 135);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.Size = new System.Drawing.Size(556, 20);
            this.txtPrefix.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 119);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(355, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Prefix til gruppenavne (Gruperne oprettes med navn: 'prefix'_'gruppenavn')";
            // 
            // txtOU
            // 
            this.txtOU.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOU.Location = new System.Drawing.Point(6, 96);
            this.txtOU.Name = "txtOU";
            this.txtOU.Size = new System.Drawing.Size(556, 20);
            this.txtOU.TabIndex = 11;
            this.txtOU.Text = "cn=users,dc=mbsdkint,dc=dk";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(300, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "OU til nye grupper (feks. cn=users,dc=virtualnetwork,dc=local)";
            // 
            // txtStatus
            // 
            this.txtStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStatus.Location = new System.Drawing.Point(6, 229);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtStatus.Size = new System.Drawing.Size(556, 91);
            this.txtStatus.TabIndex = 9;
            // 
            // btnTestAD
            // 
            this.btnTestAD.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTestAD.Location = new System.Drawing.Point(6, 48);
            this.btnTestAD.Name = "btnTestAD";
            this.btnTestAD.Size = new System.Drawing.Size(556, 23);
            this.btnTestAD.TabIndex = 8;
            this.btnTestAD.Text = "Test forbindelse til Active Directory";
            this.btnTestAD.UseVisualStyleBackColor = true;
            this.btnTestAD.Click += new System.EventHandler(this.BtnTestAdClick);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Location = new System.Drawing.Point(3, 200);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(556, 23);
            this.btnImport.TabIndex = 7;
            this.btnImport.Text = "Importér";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.BtnImportClick);
            // 
            // btnTest
            // 
            this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTest.Location = new System.Drawing.Point(6, 19);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(556, 23);
            this.btnTest.TabIndex = 6;
            this.btnTest.Text = "Test forbindelse til ADFS konfiguration";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.BtnTestClick);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
            this.openFileDialog.Filter = "XML filer|*.xml|Alle filer|*.*";
            // 
            // RadioCustomClaims
            // 
            this.RadioCustomClaims.AutoSize = true;
            this.RadioCustomClaims.Location = new System.Drawing.Point(100, 19);
            this.RadioCustomClaims.Name = "RadioCustomClaims";
            this.RadioCustomClaims.Size = new System.Drawing.Size(110, 17);
            this.RadioCustomClaims.TabIndex = 7;
            this.RadioCustomClaims.Text = "Importér attributter";
            this.RadioCustomClaims.UseVisualStyleBackColor = true;
            this.RadioCustomClaims.CheckedChanged += new System.EventHandler(this.RadioCustomClaims_CheckedChanged);
            // 
            // RadioGroupClaims
            // 
            this.RadioGroupClaims.AutoSize = true;
            this.RadioGroupClaims.Checked = true;
            this.RadioGroupClaims.Location = new System.Drawing.Point(6, 19);
            this.RadioGroupClaims.Name = "RadioGroupClaims";
            this.RadioGroupClaims.Size = new System.Drawing.Size(88, 17);
            this.RadioGroupClaims.TabIndex = 6;
            this.RadioGroupClaims.TabStop = true;
            this.RadioGroupClaims.Text = "Importér roller";
            this.RadioGroupClaims.UseVisualStyleBackColor = true;
            this.RadioGroupClaims.CheckedChanged += new System.EventHandler(this.RadioCustomClaims_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.RadioCustomClaims);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.RadioGroupClaims);
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 89);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Vælg fil";
            // 
            // MainFormFase1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 573);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxAdfs);
            this.Controls.Add(this.groupBoxDetails);
            this.Controls.Add(this.btnClose);
            this.MinimumSize = new System.Drawing.Size(600, 600);
            this.Name = "MainFormFase1";
            this.Text = "Importapplikation: Import af ADFSv1 SP til AD FS 2.1 IdP";
            this.Load += new System.EventHandler(this.MainFormFase1_Load);
            this.groupBoxDetails.ResumeLayout(false);
            this.groupBoxDetails.PerformLayout();
            this.groupBoxAdfs.ResumeLayout(false);
            this.groupBoxAdfs.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    partial class AboutControl
    {
        private IContainer components;
        private Panel pnlAbout;
        private Button btnBack;
        private Button btnLegal;
        private Button btnImprint;
        private Button btnDataProtectionStatement;
        private Label lblShowCourtLocation;
        private Label lblCourtLocation;
        private Label lblShowEnvironment;
        private Label lblShowCeo;
        private Label lblShowResponsible;
        private Label lblShowLanguage;
        private Label lblShowCustomer;
        private Label lblShowVersion;
        private Label lblEnvironment;
        private Label lblCeo;
        private Label lblResponsible;
        private Label lblLanguage;
        private Label lblCustomer;
        private Label lblVersion;
        private Label lblAboutPageTitle;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AboutControl));
            pnlAbout = new Panel();
            btnBack = new Button();
            btnLegal = new Button();
            btnImprint = new Button();
            btnDataProtectionStatement = new Button();
            lblShowCourtLocation = new Label();
            lblCourtLocation = new Label();
            lblShowEnvironment = new Label();
            lblShowCeo = new Label();
            lblShowResponsible = new Label();
            lblShowLanguage = new Label();
            lblShowCustomer = new Label();
            lblShowVersion = new Label();
            lblEnvironment = new Label();
            lblCeo = new Label();
            lblResponsible = new Label();
            lblLanguage = new Label();
            lblCustomer = new Label();
            lblVersion = new Label();
            lblAboutPageTitle = new Label();
            pnlAbout.SuspendLayout();
            SuspendLayout();
            // 
            // pnlAbout
            // 
            pnlAbout.Controls.Add(btnBack);
            pnlAbout.Controls.Add(btnLegal);
            pnlAbout.Controls.Add(btnImprint);
            pnlAbout.Controls.Add(btnDataProtectionStatement);
            pnlAbout.Controls.Add(lblShowCourtLocation);
            pnlAbout.Controls.Add(lblCourtLocation);
            pnlAbout.Controls.Add(lblShowEnvironment);
            pnlAbout.Controls.Add(lblShowCeo);
            pnlAbout.Controls.Add(lblShowResponsible);
            pnlAbout.Controls.Add(lblShowLanguage);
            pnlAbout.Controls.Add(lblShowCustomer);
            pnlAbout.Controls.Add(lblShowVersion);
            pnlAbout.Controls.Add(lblEnvironment);
            pnlAbout.Controls.Add(lblCeo);
            pnlAbout.Controls.Add(lblResponsible);
            pnlAbout.Controls.Add(lblLanguage);
            pnlAbout.Controls.Add(lblCustomer);
            pnlAbout.Controls.Add(lblVersion);
            pnlAbout.Controls.Add(lblAboutPageTitle);
            pnlAbout.Location = new Point(0, 0);
            pnlAbout.Name = "pnlAbout";
            pnlAbout.Size = new Size(706, 438);
            pnlAbout.TabIndex = 13;
            // 
            // btnBack
            // 
            btnBack.BackColor = Color.Transparent;
            btnBack.BackgroundImage = (Image)resources.GetObject("btnBack.BackgroundImage");
            btnBack.BackgroundImageLayout = ImageLayout.Stretch;
            btnBack.FlatAppearance.BorderSize = 0;
            btnBack.FlatAppearance.MouseDownBackColor = Color.LightGray;
            btnBack.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnBack.FlatStyle = FlatStyle.Flat;
            btnBack.Location = new Point(12, 7);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(28, 32);
            btnBack.TabIndex = 20;
            btnBack.UseVisualStyleBackColor = false;
            btnBack.Click += btnBack_Click;
            // 
            // btnLegal
            // 
            btnLegal.BackColor = Color.Transparent;
            btnLegal.FlatAppearance.BorderSize = 0;
            btnLegal.FlatAppearance.MouseDownBackColor = Color.LightGray;
            btnLegal.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnLegal.FlatStyle = FlatStyle.Flat;
            btnLegal.Font = new Font("Segoe UI Symbol", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnLegal.ForeColor = Color.FromArgb(0, 160, 220);
            btnLegal.ImageAlign = ContentAlignment.MiddleLeft;
            btnLegal.Location = new Point(200, 404);
            btnLegal.Margin = new Padding(4);
            btnLegal.Name = "btnLegal";
            btnLegal.Size = new Size(180, 34);
            btnLegal.TabIndex = 19;
            btnLegal.Text = "Rechtliches";
            btnLegal.UseVisualStyleBackColor = false;
            btnLegal.Click += btnLegal_Click;
            // 
            // btnImprint
            // 
            btnImprint.BackColor = Color.Transparent;
            btnImprint.FlatAppearance.BorderSize = 0;
            btnImprint.FlatAppearance.MouseDownBackColor = Color.LightGray;
            btnImprint.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnImprint.FlatStyle = FlatStyle.Flat;
            btnImprint.Font = new Font("Segoe UI Symbol", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnImprint.ForeColor = Color.FromArgb(0, 160, 220);
            btnImprint.ImageAlign = ContentAlignment.MiddleLeft;
            btnImprint.Location = new Point(388, 404);
            btnImprint.Margin = new Padding(4);
            btnImprint.Name = "btnImprint";
            btnImprint.Size = new Size(180, 34);
            btnImprint.TabIndex = 18;
            btnImprint.Text = "Impressum";
            btnImprint.UseVisualStyleBackColor = false;
            btnImprint.Click += btnImprint_Click;
            // 
            // btnDataProtectionStatement
            // 
            btnDataProtectionStatement.BackColor = Color.Transparent;
            btnDataProtectionStatement.FlatAppearance.BorderSize = 0;
            btnDataProtectionStatement.FlatAppearance.MouseDownBackColor = Color.LightGray;
            btnDataProtectionStatement.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnDataProtectionStatement.FlatStyle = FlatStyle.Flat;
            btnDataProtectionStatement.Font = new Font("Segoe UI Symbol", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnDataProtectionStatement.ForeColor = Color.FromArgb(0, 160, 220);
            btnDataProtectionStatement.Image = (Image)resources.GetObject("btnDataProtectionStatement.Image");
            btnDataProtectionStatement.ImageAlign = ContentAlignment.MiddleLeft;
            btnDataProtectionStatement.Location = new Point(12, 404);
            btnDataProtectionStatement.Margin = new Padding(4);
            btnDataProtectionStatement.Name = "btnDataProtectionStatement";
            btnDataProtectionStatement.Size = new Size(180, 34);
            btnDataProtectionStatement.TabIndex = 16;
            btnDataProtectionStatement.Text = "Datenschutzerklärung";
            btnDataProtectionStatement.TextAlign = ContentAlignment.MiddleRight;
            btnDataProtectionStatement.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnDataProtectionStatement.UseVisualStyleBackColor = false;
            btnDataProtectionStatement.Click += btnDataProtectionStatement_Click;
            // 
            // lblShowCourtLocation
            // 
            lblShowCourtLocation.AutoSize = true;
            lblShowCourtLocation.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblShowCourtLocation.ForeColor = Color.FromArgb(0, 25, 65);
            lblShowCourtLocation.Location = new Point(180, 300);
            lblShowCourtLocation.Name = "lblShowCourtLocation";
            lblShowCourtLocation.Size = new Size(0, 20);
            lblShowCourtLocation.TabIndex = 15;
            // 
            // lblCourtLocation
            // 
            lblCourtLocation.AutoSize = true;
            lblCourtLocation.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblCourtLocation.ForeColor = Color.FromArgb(0, 25, 65);
            lblCourtLocation.Location = new Point(12, 300);
            lblCourtLocation.Name = "lblCourtLocation";
            lblCourtLocation.Size = new Size(119, 20);
            lblCourtLocation.TabIndex = 14;
            lblCourtLocation.Text = "Handelsregister";
            // 
            // lblShowEnvironment
            // 
            lblShowEnvironment.AutoSize = true;
            lblShowEnvironment.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblShowEnvironment.ForeColor = Color.FromArgb(0, 25, 65);
            lblShowEnvironment.Location = new Point(180, 182);
            lblShowEnvironment.Name = "lblShowEnvironment";
            lblShowEnvironment.Size = new Size(0, 20);
            lblShowEnvironment.TabIndex = 12;
            // 
            // lblShowCeo
            // 
            lblShowCeo.AutoSize = true;
            lblShowCeo.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblShowCeo.ForeColor = Color.FromArgb(0, 25, 65);
            lblShowCeo.Location = new Point(180, 269);
            lblShowCeo.Name = "lblShowCeo";
            lblShowCeo.Size = new Size(0, 20);
            lblShowCeo.TabIndex = 11;
            // 
            // lblShowResponsible
            // 
            lblShowResponsible.AutoSize = true;
            lblShowResponsible.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblShowResponsible.ForeColor = Color.FromArgb(0, 25, 65);
            lblShowResponsible.Location = new Point(180, 238);
            lblShowResponsible.Name = "lblShowResponsible";
            lblShowResponsible.Size = new Size(0, 20);
            lblShowResponsible.TabIndex = 10;
            // 
            // lblShowLanguage
            // 
            lblShowLanguage.AutoSize = true;
            lblShowLanguage.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblShowLanguage.ForeColor = Color.FromArgb(0, 25, 65);
            lblShowLanguage.Location = new Point(180, 150);
            lblShowLanguage.Name = "lblShowLanguage";
            lblShowLanguage.Size = new Size(0, 20);
            lblShowLanguage.TabIndex = 9;
            // 
            // lblShowCustomer
            // 
            lblShowCustomer.AutoSize = true;
            lblShowCustomer.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblShowCustomer.ForeColor = Color.FromArgb(0, 25, 65);
            lblShowCustomer.Location = new Point(180, 98);
            lblShowCustomer.MaximumSize = new Size(480, 0);
            lblShowCustomer.Name = "lblShowCustomer";
            lblShowCustomer.Size = new Size(0, 20);
            lblShowCustomer.TabIndex = 8;
            // 
            // lblShowVersion
            // 
            lblShowVersion.AutoSize = true;
            lblShowVersion.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblShowVersion.ForeColor = Color.FromArgb(0, 25, 65);
            lblShowVersion.Location = new Point(180, 66);
            lblShowVersion.Name = "lblShowVersion";
            lblShowVersion.Size = new Size(0, 20);
            lblShowVersion.TabIndex = 7;
            // 
            // lblEnvironment
            // 
            lblEnvironment.AutoSize = true;
            lblEnvironment.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblEnvironment.ForeColor = Color.FromArgb(0, 25, 65);
            lblEnvironment.Location = new Point(12, 182);
            lblEnvironment.Name = "lblEnvironment";
            lblEnvironment.Size = new Size(87, 20);
            lblEnvironment.TabIndex = 6;
            lblEnvironment.Text = "Umgebung";
            // 
            // lblCeo
            // 
            lblCeo.AutoSize = true;
            lblCeo.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblCeo.ForeColor = Color.FromArgb(0, 25, 65);
            lblCeo.Location = new Point(12, 269);
            lblCeo.Name = "lblCeo";
            lblCeo.Size = new Size(127, 20);
            lblCeo.TabIndex = 5;
            lblCeo.Text = "Geschäftsleitung";
            // 
            // lblResponsible
            // 
            lblResponsible.AutoSize = true;
            lblResponsible.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblResponsible.ForeColor = Color.FromArgb(0, 25, 65);
            lblResponsible.Location = new Point(12, 238);
            lblResponsible.Name = "lblResponsible";
            lblResponsible.Size = new Size(112, 20);
            lblResponsible.TabIndex = 4;
            lblResponsible.Text = "Verantwortlich";
            // 
            // lblLanguage
            // 
            lblLanguage.AutoSize = true;
            lblLanguage.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblLanguage.ForeColor = Color.FromArgb(0, 25, 65);
            lblLanguage.Location = new Point(12, 150);
            lblLanguage.Name = "lblLanguage";
            lblLanguage.Size = new Size(64, 20);
            lblLanguage.TabIndex = 3;
            lblLanguage.Text = "Sprache";
            // 
            // lblCustomer
            // 
            lblCustomer.AutoSize = true;
            lblCustomer.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblCustomer.ForeColor = Color.FromArgb(0, 25, 65);
            lblCustomer.Location = new Point(12, 98);
            lblCustomer.Name = "lblCustomer";
            lblCustomer.Size = new Size(54, 20);
            lblCustomer.TabIndex = 2;
            lblCustomer.Text = "Kunde";
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            lblVersion.ForeColor = Color.FromArgb(0, 25, 65);
            lblVersion.Location = new Point(12, 66);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(61, 20);
            lblVersion.TabIndex = 1;
            lblVersion.Text = "Version";
            // 
            // lblAboutPageTitle
            // 
            lblAboutPageTitle.AutoSize = true;
            lblAboutPageTitle.Font = new Font("Segoe UI Symbol", 14F, FontStyle.Bold, GraphicsUnit.Point);
            lblAboutPageTitle.ForeColor = Color.FromArgb(0, 25, 65);
            lblAboutPageTitle.Location = new Point(46, 9);
            lblAboutPageTitle.Name = "lblAboutPageTitle";
            lblAboutPageTitle.Size = new Size(237, 25);
            lblAboutPageTitle.TabIndex = 0;
            lblAboutPageTitle.Text = "Über FENTAVAN File Agent";
            // 
            // AboutControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(pnlAbout);
            Name = "AboutControl";
            Size = new Size(706, 438);
            pnlAbout.ResumeLayout(false);
            pnlAbout.PerformLayout();
            ResumeLayout(false);
        }
    }
}

/*
 * Dialog that changes the stored password: OK checks the old password against the Pass setting,
 * requires the new and confirmation fields to match, then stores a fresh salted PBKDF2 hash and
 * saves the settings. Any failed check shows the same Incorrect message and leaves the dialog
 * open; Cancel closes it without changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace App
{
    public class PasswordDialog : Form
    {
        private IContainer components;
        private Button cancelButton;
        private Button okButton;
        private TextBox oldPasswordTextBox;
        private Label oldPasswordLabel;
        private Label newPasswordLabel;
        private TextBox newPasswordTextBox;
        private Label confirmLabel;
        private TextBox confirmTextBox;

        public PasswordDialog()
        {
            InitializeComponent();
        }

        private void CancelButton_Click( object sender, EventArgs e )
        {
            Close();
        }

        /// <summary>
        /// "salt:hash": the salt and the PBKDF2 hash of the password with it, both in Base64.
        /// </summary>
        private static string HashPassword( string password, string salt )
        {
            // Uses 10000 PBKDF2 iterations and a 32-byte output; the salt must be valid Base64 or
            // FromBase64String throws.
            using( var kdf = new Rfc2898DeriveBytes( password, Convert.FromBase64String( salt ), 10000 ) )
                return salt + ":" + Convert.ToBase64String( kdf.GetBytes( 32 ) );
        }

        private void OkButton_Click( object sender, EventArgs e )
        {
            // Pass holds the hash of the password; while it is empty, no password has been set.
            string pass = Properties.AppSettings.Default.Pass;
            // With no hash stored, the old password must be left blank; otherwise the salt before
            // the colon is reused to rehash the typed text, and the result must equal the stored
            // string.
            if( pass == "" ? oldPasswordTextBox.Text == "" : HashPassword( oldPasswordTextBox.Text, pass.Split( ':' )[0] ) == pass )
            {
                if (newPasswordTextBox.Text == confirmTextBox.Text)
                {
                    // A new random 16-byte salt is made for every change, so the same password
                    // gives a different stored value.
                    byte[] salt = new byte[16];
                    using( var random = new RNGCryptoServiceProvider() )
                        random.GetBytes( salt );
                    Properties.AppSettings.Default.Pass = HashPassword( confirmTextBox.Text, Convert.ToBase64String( salt ) );
                    Properties.AppSettings.Default.Save();
                    Close();
                }
                else
                {
                    MessageBox.Show(Strings.Incorrect);
                }
            }
            else
            {
                MessageBox.Show(Strings.Incorrect);
            }
        }

        protected  override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void  InitializeComponent()
        {
            cancelButton = new Button();
            okButton = new Button();
            oldPasswordTextBox = new TextBox();
            oldPasswordLabel = new Label();
            newPasswordLabel = new Label();
            newPasswordTextBox = new TextBox();
            confirmLabel = new Label();
            confirmTextBox = new TextBox();
            SuspendLayout();
            cancelButton.Location = new Point( 245, 99 );
            cancelButton.Name = Strings.Cancel;
            cancelButton.Size = new Size( 75, 23 );
            cancelButton.TabIndex = 0;
            cancelButton.Text = Strings.Cancel;
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler( CancelButton_Click );
            okButton.Location = new Point( 164, 99 );
            okButton.Name = Strings.OK;
            okButton.Size = new Size( 75, 23 );
            okButton.TabIndex = 1;
            okButton.Text = Strings.OK;
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler( OkButton_Click );
            oldPasswordTextBox.Location = new Point( 96, 21 );
            oldPasswordTextBox.Name = Strings.OldPassword;
            oldPasswordTextBox.PasswordChar = '*';
            oldPasswordTextBox.Size = new Size( 224, 20 );
            oldPasswordTextBox.TabIndex = 3;
            oldPasswordLabel.AutoSize = true;
            oldPasswordLabel.Location = new Point( 12, 24 );
            oldPasswordLabel.Name = Strings.OldPassword;
            oldPasswordLabel.Size = new Size( 72, 13 );
            oldPasswordLabel.TabIndex = 4;
            oldPasswordLabel.Text = Strings.OldPassword;
            newPasswordLabel.AutoSize = true;
            newPasswordLabel.Location = new Point( 12, 50 );
            newPasswordLabel.Name = Strings.NewPassword;
            newPasswordLabel.Size = new Size( 78, 13 );
            newPasswordLabel.TabIndex = 6;
            newPasswordLabel.Text = Strings.NewPassword;
            newPasswordTextBox.Location = new Point( 96, 47 );
            newPasswordTextBox.Name = Strings.NewPassword;
            newPasswordTextBox.PasswordChar = '*';
            newPasswordTextBox.Size = new Size( 224, 20 );
            newPasswordTextBox.TabIndex = 5;
            confirmLabel.AutoSize = true;
            confirmLabel.Location = new Point( 12, 76 );
            confirmLabel.Name = Strings.Confirm;
            confirmLabel.Size = new Size( 42, 13 );
            confirmLabel.TabIndex = 8;
            confirmLabel.Text = Strings.Confirm;
            confirmTextBox.Location = new Point( 96, 73 );
            confirmTextBox.Name = Strings.ConfirmNewPassword;
            confirmTextBox.PasswordChar = '*';
            confirmTextBox.Size = new Size( 224, 20 );
            confirmTextBox.TabIndex = 7;
            AutoScaleDimensions = new SizeF( 6F, 13F );
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size( 332, 133 );
            ControlBox = false;
            Controls.Add( confirmLabel );
            Controls.Add( confirmTextBox );
            Controls.Add( newPasswordLabel );
            Controls.Add( newPasswordTextBox );
            Controls.Add( oldPasswordLabel );
            Controls.Add( oldPasswordTextBox );
            Controls.Add( okButton );
            Controls.Add( cancelButton );
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = Strings.ChangePassword;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Strings.ChangePassword;
            ResumeLayout( false );
            PerformLayout();
        }
    }
}

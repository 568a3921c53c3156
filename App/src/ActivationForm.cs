/*
 * Shows a trial/activation dialog that lets the user either keep using a 24-hour trial or activate
 * the program with a key. When the form is shown, it reads the trial start time from the current
 * user's registry, or records it there, and then ticks a one-second timer that updates the
 * countdown. An activation request goes through ApiWebClient. A successful response is written as
 * encrypted XML to activation.dll beside the executable, and CheckLicenseFile later reads that
 * file back with the same Encrypt/Decrypt parameters. Either a valid license or the trial button
 * closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

/// <summary>
/// Modal dialog whose DialogResult of OK means the caller may run the program, either through the
/// trial or through a valid license.
/// </summary>
public class ActivationForm : Form
{
    private System.Windows.Forms.Label lbTrialDate;
    private System.Windows.Forms.Button btTrial;
    private System.Windows.Forms.Label lbActivationKey;
    private System.Windows.Forms.TextBox txtActivationKey;
    private System.Windows.Forms.Button btActivate;

    private int _AppID = 0;
    public int AppID
    {
        get { return this._AppID; }
    }

    /// <summary>
    /// Drives OnTrialTimerTick once per second after OnShown starts it, so the remaining-time label
    /// stays current.
    /// </summary>
    private Timer _TrialTimer = null;

    /// <summary>
    /// Trial start as Unix time, loaded from or saved to the registry in OnShown; it stays 0 until
    /// the form is shown.
    /// </summary>
    private int _TrialDate = 0;

    public int TrialDate
    {
        get { return this._TrialDate; }
    }

    public ActivationForm(int appId, string text)
    {
        // These ServicePointManager settings, including the certificate callback below, are
        // process-wide, so they also affect every other HTTP request the application makes.
        ServicePointManager.DefaultConnectionLimit = 10;
        ServicePointManager.Expect100Continue = false;
        ServicePointManager.MaxServicePointIdleTime = System.Threading.Timeout.Infinite;
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;

        // The static delegate is created only once and then reused by every instance of the form.
        if (ActivationForm.AcceptAllCertificatePolicy == null)
        {
            ActivationForm.AcceptAllCertificatePolicy = new RemoteCertificateValidationCallback(ActivationForm.AcceptAllCertificatePolicyx);
        }
        ServicePointManager.ServerCertificateValidationCallback = ActivationForm.AcceptAllCertificatePolicy;

        this.lbTrialDate = new System.Windows.Forms.Label();
        this.lbTrialDate.SetBounds(12, 16, 250, 24);
        this.lbTrialDate.Text = "Trial Not Started";

        this.btTrial = new Button();
        // Because its DialogResult is OK, clicking this button closes the modal dialog with OK
        // without any extra handler.
        this.btTrial.DialogResult = DialogResult.OK;
        this.btTrial.Enabled = false;
        this.btTrial.FlatStyle = FlatStyle.System;
        this.btTrial.SetBounds(280, 12, 134, 26);
        this.btTrial.Text = "Trial the Program";

        this.lbActivationKey = new Label();
        this.lbActivationKey.SetBounds(12, 56, 90, 24);
        this.lbActivationKey.Text = "Activation Key";

        this.txtActivationKey = new TextBox();
        this.txtActivationKey.SetBounds(110, 52, 160, 24);
        this.txtActivationKey.TextChanged += new EventHandler(this.OnActivationKeyChanged);

        this.btActivate = new Button();
        this.btActivate.Enabled = false;
        this.btActivate.FlatStyle = FlatStyle.System;
        this.btActivate.SetBounds(280, 50, 134, 26);
        this.btActivate.Text = "Active the Program";
        this.btActivate.MouseClick += new MouseEventHandler(this.OnActivationKeyClick);

        this._AppID = appId;

        this._TrialTimer = new System.Windows.Forms.Timer();
        this._TrialTimer.Interval = 1000;
        this._TrialTimer.Tick += new EventHandler(OnTrialTimerTick);

        this._TrialDate = 0;

        this.AutoScaleMode = AutoScaleMode.None;
        this.ClientSize = new Size(424, 90);
        this.Controls.AddRange(new Control[] { this.lbTrialDate, this.btTrial, this.lbActivationKey, this.txtActivationKey, this.btActivate });
        this.Font = SystemFonts.CaptionFont;
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.Icon = SystemIcons.Shield;
        this.MinimizeBox = false;
        this.MaximizeBox = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = text;
    }

    protected override void OnShown(EventArgs e)
    {
        // The key is per application: the registry path is followed by the AppID. It is opened
        // writable so the trial date can be stored on first run.
        RegistryKey r = Registry.CurrentUser.OpenSubKey(SimpleWin.RegistryPath + this._AppID.ToString(), true);
        if (r == null)
        {
            r = Registry.CurrentUser.CreateSubKey(SimpleWin.RegistryPath + this._AppID.ToString());
        }
        object d = r.GetValue(SimpleWin.TrialDateRegistryKeyName);
        // A missing value means this is the first showing for this AppID, so the trial clock
        // starts now and stays fixed on later runs.
        if (d == null)
        {
            this._TrialDate = AppHelpers.ToUnixTime(DateTime.UtcNow);
            r.SetValue(SimpleWin.TrialDateRegistryKeyName, this._TrialDate);
        }
        else
        {
            this._TrialDate = Convert.ToInt32(d);
        }
        this._TrialTimer.Start();

        // Runs one tick immediately so the label is correct before the timer's first one-second
        // interval passes.
        this.OnTrialTimerTick(this, EventArgs.Empty);
        base.OnShown(e);

        // This check runs after the trial setup, so a valid license file closes the dialog with OK
        // as soon as it is shown.
        if (this.CheckLicenseFile() == true)
        {
            this.DialogResult = DialogResult.OK;
        }
    }

    private void OnActivationKeyChanged(object sender, EventArgs e)
    {
        // Blocks empty submissions: the activate button is usable only while the key box has text.
        this.btActivate.Enabled = !String.IsNullOrEmpty(txtActivationKey.Text);
    }

    /// <summary>
    /// The trial lasts 24 hours from _TrialDate. For example, with a start at 10:00 and a current
    /// time of 15:00, ts is 19h, so "19h Remaining" is shown in FormatDuration's format and z is
    /// 5h, so the button stays enabled. At 10:01 the next day, ts is negative and the label reads
    /// "Trial Ended".
    /// </summary>
    private void OnTrialTimerTick(object sender, EventArgs e)
    {
        TimeSpan z = DateTime.Now - AppHelpers.FromUnixTime(this._TrialDate);

        TimeSpan ts = AppHelpers.FromUnixTime(this._TrialDate).AddHours(24) - DateTime.Now;
        double ticks = ts.TotalSeconds;
        if (ticks >= 0)
        {
            this.btTrial.Enabled = !(z.TotalHours >= 24);
            this.lbTrialDate.Text = AppHelpers.FormatDuration(ts) + " Remaining";
        }
        else
        {
            this.btTrial.Enabled = false;
            this.lbTrialDate.Text = "Trial Ended";
        }
    }

    private void OnActivationKeyClick(object sender, MouseEventArgs e)
    {
        // Locks the input while the request is outstanding; the response handler unlocks both
        // controls whatever the outcome.
        this.txtActivationKey.Enabled = false;
        this.btActivate.Enabled = false;

        ApiWebClient simpleWinActivation = new ApiWebClient();
        simpleWinActivation.ActivateKeyResponse += new StatusHandler(ActivateTrialForm_ActivateKeyResponse);
        simpleWinActivation.SendSecureRequest(txtActivationKey.Text, this._AppID, true);
    }

    /// <summary>
    /// Returns true only when activation.dll exists, decrypts to XML with an Info root, and the MD5
    /// hash of its Product value equals its Key value. A missing file returns false. Malformed
    /// content is not caught here, so exceptions such as XmlException from LoadXml reach the
    /// caller.
    /// </summary>
    public Boolean CheckLicenseFile()
    {
        if (File.Exists(Application.StartupPath + Path.DirectorySeparatorChar + "activation.dll"))
        {
            String s = String.Empty;
            StreamReader sr = new StreamReader(Application.StartupPath + Path.DirectorySeparatorChar + "activation.dll");
            using (sr)
            {
                s = AppHelpers.Decrypt(sr.ReadToEnd(), AppHelpers.Key, AppHelpers.Salt, ApiWebClient.HashAlgorithm, 2, AppHelpers.Vector, 256);
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(s);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("Info");
            string d = AppHelpers.GetXmlValue(xmlNode.SelectSingleNode("User"), String.Empty, String.Empty);
            string k = AppHelpers.GetXmlValue(xmlNode.SelectSingleNode("Key"), String.Empty, String.Empty);
            string p = AppHelpers.GetXmlValue(xmlNode.SelectSingleNode("Product"), String.Empty, "1");
            Boolean r = AppHelpers.ComputeMd5Hash(p, System.Text.Encoding.UTF8) == k;
            if (r == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes an Info document with User, Key and Product elements, overwriting any existing
    /// activation.dll. It encrypts with the same key, salt, algorithm and sizes that
    /// CheckLicenseFile decrypts with, so those arguments must change together.
    /// </summary>
    public void SaveLicenseFile(string d, string k, string p)
    {
        XmlDocument xmlDocument = new XmlDocument();

        XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
        xmlDocument.AppendChild(xmlDeclaration);

        XmlElement xmlElement = xmlDocument.CreateElement("Info");
        XmlElement xmlDataElement = xmlDocument.CreateElement("User");
        xmlDataElement.InnerText = d;
        xmlElement.AppendChild(xmlDataElement);
        xmlDataElement = xmlDocument.CreateElement("Key");
        xmlDataElement.InnerText = k;
        xmlElement.AppendChild(xmlDataElement);
        xmlDataElement = xmlDocument.CreateElement("Product");
        xmlDataElement.InnerText = p;
        xmlElement.AppendChild(xmlDataElement);
        xmlDocument.AppendChild(xmlElement);

        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        xmlWriterSettings.Encoding = System.Text.Encoding.UTF8;
        xmlWriterSettings.Indent = true;
        xmlWriterSettings.IndentChars = "\t";
        xmlWriterSettings.NewLineChars = Environment.NewLine;
        xmlWriterSettings.NewLineHandling = NewLineHandling.Replace;
        xmlWriterSettings.NewLineOnAttributes = false;

        StringBuilder stringData = new StringBuilder();
        XmlWriter xmlWriter = XmlWriter.Create(stringData, xmlWriterSettings);
        using (xmlWriter)
        {
            xmlDocument.Save(xmlWriter);
        }

        StreamWriter sw = new StreamWriter(Application.StartupPath + Path.DirectorySeparatorChar + "activation.dll");
        using (sw)
        {
            sw.Write(AppHelpers.Encrypt(stringData.ToString(), AppHelpers.Key, AppHelpers.Salt, ApiWebClient.HashAlgorithm, 2, AppHelpers.Vector, 256));
        }
    }

    private void ActivateTrialForm_ActivateKeyResponse(Object sender, ApiResponseEventArgs e)
    {
        // The response can arrive off the UI thread, so the handler re-invokes itself on the
        // form's thread before it touches any controls.
        if (this.InvokeRequired)
        {
            this.Invoke(new StatusHandler(this.ActivateTrialForm_ActivateKeyResponse), new object[] { sender, e });
            return;
        }

        // The sender is assumed to be the WebClient that made the request, and it is disposed once
        // the response has been handled.
        WebClient webClient = (WebClient)sender;
        using (webClient)
        {
            if (e.Success == true)
            {
                XmlNode xmlNode = e.Document.SelectSingleNode("Info");

                // The typed key is stored as User, while Key and Product come from the server's
                // Info node. CheckLicenseFile will accept the file only if that Key is the MD5
                // hash of that Product.
                this.SaveLicenseFile(this.txtActivationKey.Text, AppHelpers.GetXmlValue(xmlNode.SelectSingleNode("Key"), String.Empty, String.Empty), AppHelpers.GetXmlValue(xmlNode.SelectSingleNode("Product"), String.Empty, "1"));

                MessageBox.Show(this, "Key Activated Successful. " + this.txtActivationKey.Text + " has been activated for this device.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Setting DialogResult on a modal form closes it and reports a successful
                // activation to the caller.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "A Problem Has Been Occurred While Submitting Your Request. Please Retry After Sometime.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            this.txtActivationKey.Enabled = true;
            this.btActivate.Enabled = true;
        }
    }

    /// <summary>
    /// Callback used to validate HTTPS certificates
    /// </summary>
    private static RemoteCertificateValidationCallback AcceptAllCertificatePolicy;

    /// <summary>
    /// Accepts only certificates without policy errors
    /// </summary>
    private static Boolean AcceptAllCertificatePolicyx(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }
}

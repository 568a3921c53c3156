/*
 * A Windows Forms window that shows a list of keys, each a row with a name, URL, formatted
 * size-as-time, two date columns, an info column and an AppID kept in the row's Tag. It keeps that
 * list in step with a remote service through ApiWebClient, and can import and export it as plain
 * text or XML. Every server action creates a new ApiWebClient, subscribes one of the form's
 * response handlers and sends the ListViewItem with the request. Each handler marshals itself onto
 * the UI thread, updates the list or status bar from the result, and disposes the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Xml;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;
using log4net;
using SVDBurner;

public partial class KeyListForm : Form
{
  private MenuItem menuItem1;
  private MenuItem menuItem2;
  private MenuItem menuItem3;
  private MenuItem menuItem4;
  private MenuItem menuItem5;
  private MenuItem activationMenuItem;
  private MenuItem removeMenuItem;
  private MenuItem menuItem6;
  private MenuItem menuItem7;
  private MenuItem menuItem8;
  private MenuItem menuItem9;
  private MenuItem menuItem10;
  private MainMenu mainMenu;
  private ColumnHeader columnHeader1;
  private ColumnHeader columnHeader2;
  private ColumnHeader columnHeader3;
  private ColumnHeader columnHeader4;
  private ColumnHeader columnHeader5;
  private ColumnHeader columnHeader6;
  private ListView listView;
  private StatusBar statusBar;
  /// <summary>
  /// Row remembered across a list reload so the same-named row can be selected again; the selection
  /// handler and OnListKeysResponse both write it.
  /// </summary>
  private ListViewItem selectedItem;
  private static RemoteCertificateValidationCallback certificateValidationCallback;

  protected override void OnShown(EventArgs e)
  {
    AppHelpers.SetWindowTheme(this.listView.Handle, "", null);
    AppHelpers.SendMessage(this.listView.Handle, 4150, 65536, 65536);
    ApiWebClient client = new ApiWebClient();
    client.ListKeysResponse += new StatusHandler(this.OnListKeysResponse);
    // The first key list is requested before base.OnShown runs; the rows arrive later through
    // OnListKeysResponse.
    client.RequestKeyList(true);
    base.OnShown(e);
  }

  private void OnImportClick(object sender, EventArgs e)
  {
    using (OpenFileDialog openFileDialog = new OpenFileDialog())
    {
      openFileDialog.AutoUpgradeEnabled = true;
      openFileDialog.CheckFileExists = true;
      openFileDialog.Filter = "";
      openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
      openFileDialog.Title = "";
      if (object.Equals(openFileDialog.ShowDialog(this), DialogResult.OK))
      {
        // The file is read as text only when the first filter is chosen and the name ends in .txt,
        // compared in lower case; any other pick is parsed as XML.
        if (openFileDialog.FilterIndex.Equals(1) && openFileDialog.FileName.ToLower().EndsWith(".txt"))
        {
          using (StreamReader streamReader = new StreamReader(openFileDialog.FileName))
          {
            while (streamReader.Peek() >= 0)
            {
              string line = streamReader.ReadLine();
              // Lines containing "!" are skipped; every other line, including a blank one, is sent
              // to the server as a key name.
              if (!line.Contains("!"))
              {
                ListViewItem listViewItem = new ListViewItem(line);
                listViewItem.SubItems.Add(string.Empty);
                listViewItem.SubItems.Add("");
                listViewItem.SubItems.Add("1");
                listViewItem.SubItems.Add(string.Empty);
                listViewItem.SubItems.Add(string.Empty);
                listViewItem.SubItems.Add(string.Empty);
                // Sub-item 3 and the Tag are both "1", the same values OnDeactivateKeyResponse
                // writes. Sub-items 1 and 5 are empty, so IsValidItem reports the row as not
                // valid.
                listViewItem.Tag = "1";
                ApiWebClient client = new ApiWebClient();
                client.AddKeyResponse += new StatusHandler(this.OnAddKeyResponse);
                // Rows are not added here; OnAddKeyResponse inserts each one only when the server
                // reports success.
                client.SendAddKeyRequest(listViewItem, true);
              }
            }
          }
        }
        else
        {
          XmlDocument xmlDocument = new XmlDocument();
          xmlDocument.XmlResolver = null;
          xmlDocument.Load(openFileDialog.FileName);
          // The root must be named Videos, or SelectSingleNode returns null and the loop throws. A
          // Video element missing any read attribute throws when .Value is read.
          foreach (XmlNode xmlNode1 in xmlDocument.SelectSingleNode("Videos").SelectNodes("Video"))
          {
            ListViewItem listViewItem = new ListViewItem(xmlNode1.Attributes["Name"].Value);
            listViewItem.SubItems.Add(xmlNode1.Attributes["Url"].Value);
            // Size holds Unix seconds that are shown as a formatted time; a value outside the
            // Int32 range makes Convert.ToInt32 throw OverflowException.
            listViewItem.SubItems.Add(AppHelpers.FormatUnixTime(Convert.ToInt32(xmlNode1.Attributes["Size"].Value), ""));
            listViewItem.SubItems.Add(xmlNode1.Attributes["DateIns"].Value);
            listViewItem.SubItems.Add(xmlNode1.Attributes["DateRet"].Value);
            listViewItem.SubItems.Add(xmlNode1.Attributes["Info"].Value);
            listViewItem.Tag = xmlNode1.Attributes["AppID"].Value;
            ApiWebClient client = new ApiWebClient();
            client.AddKeyResponse += new StatusHandler(this.OnAddKeyResponse);
            client.SendAddKeyRequest(listViewItem, true);
          }
        }
      }
    }
  }

  private void OnExportClick(object sender, EventArgs e)
  {
    using (SaveFileDialog saveFileDialog = new SaveFileDialog())
    {
      saveFileDialog.AutoUpgradeEnabled = true;
      saveFileDialog.CheckPathExists = true;
      saveFileDialog.Filter = "";
      saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
      saveFileDialog.Title = "";
      if (object.Equals(saveFileDialog.ShowDialog(this), DialogResult.OK))
      {
        int filterIndex = saveFileDialog.FilterIndex;
        if (filterIndex.Equals(1) && saveFileDialog.FileName.ToLower().EndsWith(".txt"))
        {
          using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName))
          {
            foreach (ListViewItem listViewItem in this.listView.Items)
              streamWriter.WriteLine(listViewItem.Text);
          }
        }
        else
        {
          XmlDocument xmlDocument = new XmlDocument();
          xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", string.Empty));
          XmlElement element = xmlDocument.CreateElement("Videos");
          foreach (ListViewItem listViewItem in this.listView.Items)
          {
            XmlElement xmlElement = xmlDocument.CreateElement("Video");
            xmlElement.SetAttribute("Name", listViewItem.Text);
            xmlElement.SetAttribute("Url", listViewItem.SubItems[1].Text);
            xmlElement.SetAttribute("AppID", Convert.ToString(listViewItem.Tag));
            // This reverses the import's FormatUnixTime: the shown text is parsed as a local
            // DateTime, converted to UTC and turned back into Unix seconds. An empty cell is
            // written as "0".
            xmlElement.SetAttribute("Size", listViewItem.SubItems[2].Text.Length > 0 ? AppHelpers.ToUnixTime(Convert.ToDateTime(listViewItem.SubItems[2].Text).ToUniversalTime()).ToString() : "0");
            xmlElement.SetAttribute("DateIns", listViewItem.SubItems[3].Text);
            xmlElement.SetAttribute("DateRet", listViewItem.SubItems[4].Text);
            xmlElement.SetAttribute("Info", listViewItem.SubItems[5].Text);
            element.AppendChild(xmlElement);
          }
          xmlDocument.AppendChild(element);
          XmlWriterSettings settings = new XmlWriterSettings();
          settings.Encoding = Encoding.UTF8;
          settings.Indent = true;
          settings.IndentChars = "\t";
          settings.NewLineChars = Environment.NewLine;
          settings.NewLineHandling = NewLineHandling.Replace;
          settings.NewLineOnAttributes = false;
          using (XmlWriter xmlWriter = XmlWriter.Create(saveFileDialog.FileName, settings))
            xmlDocument.Save(xmlWriter);
        }
        // The count is reported after either a text or an XML export.
        this.statusBar.Text = "" + this.listView.Items.Count.ToString() + "";
      }
    }
  }

  private void OnExitClick(object sender, EventArgs e)
  {
    this.Close();
  }

  private void OnActivationClick(object sender, EventArgs e)
  {
    // The confirmation text lists only the selected rows that IsValidItem accepts, which are the
    // ones the second branch acts on.
    string message = Environment.NewLine + Environment.NewLine;
    foreach (ListViewItem listViewItem in this.listView.SelectedItems)
    {
      if (this.IsValidItem(listViewItem))
        message = message + listViewItem.Text + Environment.NewLine;
    }
    // The branch follows the menu item's label, which OnListViewSelectedIndexChanged sets from
    // whether the first selected row is valid; each branch then filters every selected row itself.
    if (this.activationMenuItem.Text.Equals(""))
    {
      using (AppIdDialog appIdDialog = new AppIdDialog())
      {
        if (object.Equals(appIdDialog.ShowDialog(this), DialogResult.OK))
        {
          foreach (ListViewItem listViewItem in this.listView.SelectedItems)
          {
            // Only rows that are not valid are sent, each with the AppID taken from the dialog.
            if (!this.IsValidItem(listViewItem))
            {
              ApiWebClient client = new ApiWebClient();
              client.ActivateKeyResponse += new StatusHandler(this.OnActivateKeyResponse);
              client.SendSecureRequest(listViewItem, appIdDialog.AppID, true);
            }
          }
        }
      }
    }
    else
    {
      if (!object.Equals(MessageBox.Show(this, "" + message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question), DialogResult.Yes))
        return;
      foreach (ListViewItem listViewItem in this.listView.SelectedItems)
      {
        if (this.IsValidItem(listViewItem))
        {
          ApiWebClient client = new ApiWebClient();
          client.DeactivateKeyResponse += new StatusHandler(this.OnDeactivateKeyResponse);
          // Valid rows go through SendListingRequest. Its reply is handled by
          // OnDeactivateKeyResponse, which resets the row on success.
          client.SendListingRequest(listViewItem, true);
        }
      }
    }
  }

  private void OnRemoveClick(object sender, EventArgs e)
  {
    string message = Environment.NewLine + Environment.NewLine;
    foreach (ListViewItem listViewItem in this.listView.SelectedItems)
    {
      // Removal only applies to rows that are not valid, so only those are named in the prompt and
      // sent in the loop below.
      if (!this.IsValidItem(listViewItem))
        message = message + listViewItem.Text + Environment.NewLine;
    }
    if (!object.Equals(MessageBox.Show(this, "" + message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question), DialogResult.Yes))
      return;
    foreach (ListViewItem listViewItem in this.listView.SelectedItems)
    {
      if (this.IsValidItem(listViewItem))
        continue;
      ApiWebClient client = new ApiWebClient();
      client.RemoveKeyResponse += new StatusHandler(this.OnRemoveKeyResponse);
      client.SendRemoveKeyRequest(listViewItem, true);
    }
  }

  private void OnRefreshClick(object sender, EventArgs e)
  {
    ApiWebClient client = new ApiWebClient();
    client.ListKeysResponse += new StatusHandler(this.OnListKeysResponse);
    client.RequestKeyList(true);
  }

  private void OnAboutClick(object sender, EventArgs e)
  {
    MessageBox.Show(this, "" + Environment.NewLine + Environment.NewLine + "" + Environment.NewLine + "" + Environment.NewLine + "", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
  }

  private void OnListViewSelectedIndexChanged(object sender, EventArgs e)
  {
    // Menu state depends only on the first selected row: remove is enabled only when that row is
    // not valid.
    if (this.listView.SelectedItems.Count > 0)
    {
      this.activationMenuItem.Enabled = true;
      this.selectedItem = this.listView.SelectedItems[0];
      if (this.IsValidItem(this.listView.SelectedItems[0]))
      {
        this.activationMenuItem.Text = "";
        this.removeMenuItem.Enabled = false;
      }
      else
      {
        this.activationMenuItem.Text = "";
        this.removeMenuItem.Enabled = true;
      }
    }
    else
    {
      this.activationMenuItem.Enabled = false;
      this.removeMenuItem.Enabled = false;
      this.selectedItem = null;
    }
  }

  private void OnActivateKeyResponse(object sender, ApiResponseEventArgs e)
  {
    // Replies may arrive on another thread. Invoke re-enters this same handler on the UI thread
    // with the same arguments and waits for it to finish.
    if (this.InvokeRequired)
    {
      this.Invoke(new StatusHandler(this.OnActivateKeyResponse), sender, e);
    }
    else
    {
      // A sender that is not a WebClient makes the cast throw; a null sender returns without
      // touching the list.
      WebClient client = (WebClient) sender;
      if (client == null)
        return;
      if (!e.Success)
        this.statusBar.Text = "" + e.Request.Item.Text;
      else
      {
        // On success the whole list is requested again rather than editing the row, so the row in
        // e is replaced once OnListKeysResponse rebuilds the list.
        this.OnRefreshClick(this, EventArgs.Empty);
        this.statusBar.Text = "" + e.Request.Item.Text;
      }
      client.Dispose();
    }
  }

  private void OnAddKeyResponse(object sender, ApiResponseEventArgs e)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new StatusHandler(this.OnAddKeyResponse), sender, e);
    }
    else
    {
      WebClient client = (WebClient) sender;
      if (client == null)
        return;
      if (!e.Success)
        this.statusBar.Text = "" + e.Request.Item.Text;
      else
      {
        this.listView.Items.Add(e.Request.Item);
        // Selecting the newly appended row raises the selection-changed handler, which sets the
        // menu state for it.
        this.listView.Items[this.listView.Items.Count - 1].Selected = true;
        this.statusBar.Text = "" + e.Request.Item.Text;
      }
      client.Dispose();
    }
  }

  private void OnDeactivateKeyResponse(object sender, ApiResponseEventArgs e)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new StatusHandler(this.OnDeactivateKeyResponse), sender, e);
    }
    else
    {
      WebClient client = (WebClient) sender;
      if (client == null)
        return;
      if (!e.Success)
        this.statusBar.Text = "" + e.Request.Item.Text;
      else
      {
        // These values match the ones a text import gives a new row, so the row's sub-items 1 and
        // 5 are cleared and IsValidItem now returns false for it.
        e.Request.Item.SubItems[1].Text = string.Empty;
        e.Request.Item.SubItems[2].Text = "";
        e.Request.Item.SubItems[3].Text = "1";
        e.Request.Item.SubItems[4].Text = string.Empty;
        e.Request.Item.SubItems[5].Text = string.Empty;
        e.Request.Item.Tag = "1";
        this.statusBar.Text = "" + e.Request.Item.Text;
      }
      client.Dispose();
    }
  }

  private void OnListKeysResponse(object sender, ApiResponseEventArgs e)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new StatusHandler(this.OnListKeysResponse), sender, e);
    }
    else
    {
      WebClient client = (WebClient) sender;
      if (client == null)
        return;
      // The selection is captured before Clear, because clearing the items drops it.
      if (this.listView.SelectedItems.Count > 0)
        this.selectedItem = this.listView.SelectedItems[0];
      else
        this.selectedItem = null;
      // The list is emptied before the success check, so a failed request leaves it empty with
      // only the status message.
      this.listView.Items.Clear();
      if (e.Success)
      {
        XmlNode xmlNode1 = e.Document.SelectSingleNode("Videos");
        foreach (XmlNode xmlNode2 in xmlNode1.SelectNodes("Video"))
        {
          ListViewItem listViewItem = new ListViewItem(xmlNode2.Attributes["Name"].Value);
          listViewItem.SubItems.Add(xmlNode2.Attributes["Url"].Value);
          listViewItem.SubItems.Add(AppHelpers.FormatUnixTime(Convert.ToInt32(xmlNode2.Attributes["Size"].Value), ""));
          listViewItem.SubItems.Add(xmlNode2.Attributes["DateIns"].Value);
          listViewItem.SubItems.Add(xmlNode2.Attributes["DateRet"].Value);
          listViewItem.SubItems.Add(xmlNode2.Attributes["Info"].Value);
          listViewItem.Tag = xmlNode2.Attributes["AppID"].Value;
          this.listView.Items.Add(listViewItem);
        }
        if (this.selectedItem != null)
        {
          foreach (ListViewItem listViewItem in this.listView.Items)
          {
            // Rows are matched by name only, so the first row with the remembered name is selected
            // and the search stops there.
            if (listViewItem.Text.Equals(this.selectedItem.Text))
            {
              listViewItem.Selected = true;
              break;
            }
          }
        }
      }
      else
      {
        this.statusBar.Text = "";
      }
      client.Dispose();
    }
  }

  private void OnRemoveKeyResponse(object sender, ApiResponseEventArgs e)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new StatusHandler(this.OnRemoveKeyResponse), sender, e);
    }
    else
    {
      WebClient client = (WebClient) sender;
      if (client == null)
        return;
      if (!e.Success)
        this.statusBar.Text = "" + e.Request.Item.Text;
      else
      {
        // Remove detaches the row from the list view, but the object stays readable, so its text
        // can still be shown.
        e.Request.Item.Remove();
        this.statusBar.Text = "" + e.Request.Item.Text;
      }
      client.Dispose();
    }
  }

  public bool IsValidItem(ListViewItem item)
  {
    if (item == null)
      throw new ArgumentNullException("item");
    // The loop body does not use the index, so the result is true exactly when sub-item 1 and
    // sub-item 5 both have text. For example, a URL "a" with empty info gives one pass that
    // returns nothing, then false.
    for (int index = item.SubItems[1].Text.Length; index >= 1; --index)
    {
      if (item.SubItems[5].Text.Length > 0)
        return true;
    }
    return false;
  }

  private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
  {
    // A certificate is accepted only when the SSL policy check reported no errors at all.
    return sslPolicyErrors == SslPolicyErrors.None;
  }
}

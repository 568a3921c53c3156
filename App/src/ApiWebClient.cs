/*
 * Sends account and key-management commands to a web API as POST requests whose parameters travel
 * in the query string, then turns each XML reply into typed events. Every send method builds an
 * ApiRequest holding the action name, an optional list row and the encoded query, cancels any
 * pending call, and either blocks on UploadString or starts UploadStringAsync with the ApiRequest
 * as user state. Only the async path reaches OnUploadStringCompleted, which parses the reply, sets
 * Success from the Action node and raises DRMWebResponse followed by the event matching the
 * action. GetWebRequest applies the Timeout and buffering settings to each outgoing request.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Windows.Forms;

public delegate void StatusHandler(object sender, ApiResponseEventArgs e);

public class ApiWebClient : System.Net.WebClient
{
	public const string HashAlgorithm = "SHA1";

	/// <summary>
	/// Copied onto each HttpWebRequest in GetWebRequest; false means the request body is not
	/// buffered in memory before sending.
	/// </summary>
	bool allowWriteStreamBuffering;
	/// <summary>
	/// Milliseconds handed to WebRequest.Timeout for each request; the constructor's -1 means wait
	/// indefinitely.
	/// </summary>
	int timeout;

	public event StatusHandler ActivateKeyResponse;
	public event StatusHandler AddKeyResponse;
	public event StatusHandler DeactivateKeyResponse;
	/// <summary>
	/// Raised for every successfully parsed async reply, before the action-specific event; the
	/// DRMWeb action from RequestKeyList has no case of its own, so this is its only event.
	/// </summary>
	public event StatusHandler DRMWebResponse;
	public event StatusHandler ListKeysResponse;
	public event StatusHandler RemoveKeyResponse;

	public bool AllowWriteStreamBuffering {
		get { return allowWriteStreamBuffering; }
		set { allowWriteStreamBuffering = value; }
	}
	
	public int Timeout {
		get {return timeout;}
		set {timeout = value;}
	}

	public ApiWebClient()
	{		
		AllowWriteStreamBuffering = false;
		// Sends the current Windows user's credentials if the server asks for authentication.
		Credentials = CredentialCache.DefaultCredentials;
		Headers.Add("User-Agent", "Simple_Video_Downloader-"+System.Windows.Forms.Application.ProductVersion);
		Timeout = -1;
	}
	
	protected override WebRequest GetWebRequest(Uri address)
	{
		var request = base.GetWebRequest(address);
		if (request != null) {
			request.Timeout = Timeout;
			// KeepAlive false opens a fresh connection per request; the buffering flag exists only
			// on HttpWebRequest, hence the type check.
			if (request is System.Net.HttpWebRequest) {
				((System.Net.HttpWebRequest)request).KeepAlive = false;
				((System.Net.HttpWebRequest)request).AllowWriteStreamBuffering = AllowWriteStreamBuffering;
			}
		}
		return request;
	}
	
	/// <summary>
	/// Runs only when an UploadStringAsync call completes; synchronous UploadString calls return
	/// the reply directly and raise none of these events.
	/// </summary>
	protected override void OnUploadStringCompleted(UploadStringCompletedEventArgs e) {
		if (e.Error==null) {
			// Every send method passes its ApiRequest as the user state; any other non-null state
			// object would make this cast throw.
			var request = (ApiRequest)e.UserState;
			if (request!=null) {
				var xmlResult = new XmlDocument();
				// A malformed reply makes LoadXml throw, and a reply without an /SVD root or an
				// Action child leaves a null node that throws on the next access, so
				// base.OnUploadStringCompleted is not reached in either case.
				xmlResult.LoadXml(e.Result);
				XmlNode xmlAnswerNode = xmlResult.SelectSingleNode("/SVD");
				XmlNode xmlAction = xmlAnswerNode.SelectSingleNode("Action");
				var success = false;
				// The comparison is exact and case-sensitive: "OK" gives Success true, while "ok"
				// or " OK " give false, yet handlers still receive the parsed document.
				if (xmlAction.InnerText.Equals("OK")) {
					success = true;
				}
				var result = new ApiResponseEventArgs(xmlResult, request, success);
				if (DRMWebResponse!=null) {
					DRMWebResponse(this, result);
				}
				
				// Routing follows the action that was sent, not anything in the reply, so each
				// reply reaches the event of the command that produced it.
				switch(request.Action) {
					case "ActivateKey":
						if (ActivateKeyResponse!=null) {
							ActivateKeyResponse(this, result);
						}
						break;							
					case "AddKey":
						if (AddKeyResponse!=null) {
							AddKeyResponse(this, result);
						}
						break;	
					case "DeactivateKey":
						if (DeactivateKeyResponse!=null) {
							DeactivateKeyResponse(this, result);
						}
						break;					
					case "ListKeys":
						if (ListKeysResponse!=null) {
							ListKeysResponse(this, result);
						}
						break;					
					case "RemoveKey":
						if (RemoveKeyResponse!=null) {
							this.RemoveKeyResponse(this, result);
						}
						break;
				}
			}
		} else {
			// Transport failures and HTTP error statuses end here; no typed event is raised for
			// them, only the message box.
			MessageBox.Show(e.Error.ToString());
		}
		// Raises the standard UploadStringCompleted event for other subscribers after the typed
		// events.
		base.OnUploadStringCompleted(e);
	}
	
	/// <summary>
	/// Builds an ActivateKey command for the named user; KeyMD5Password is the MD5 of the username
	/// text itself, UTF-8 encoded. In async mode the return value is always empty and the reply
	/// arrives through the events.
	/// </summary>
	public string SendSecureRequest(string Username, int KeyID, bool async)
	{
		string action = "ActivateKey";
		var request = new ApiRequest(null, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password) + "&Username=" + EncodeValue(Username) + "&KeyMD5Password=" + EncodeValue(AppHelpers.ComputeMd5Hash(Username, Encoding.UTF8)) + "&KeyID=" + KeyID + "&ProcessorID=" + EncodeValue(Convert.ToString(AppHelpers.ProcessorID)));
		// WebClient allows one operation at a time, so a pending async call is cancelled before
		// the next one starts.
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		// No user state is passed here, so the caller must parse the returned XML string itself.
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}
	
	/// <summary>
	/// Same command as the string overload, but the username comes from the row's Text and the row
	/// travels in the request for the handlers.
	/// </summary>
	public string SendSecureRequest(ListViewItem li, int KeyID, bool async)
	{
		if (li==null) {throw new ArgumentNullException("li");}
		string action = "ActivateKey";
		var request = new ApiRequest(li, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password) + "&Username=" + EncodeValue(li.Text) + "&KeyMD5Password=" + EncodeValue(AppHelpers.ComputeMd5Hash(li.Text, Encoding.UTF8)) + "&KeyID=" + KeyID + "&ProcessorID=" + EncodeValue(Convert.ToString(AppHelpers.ProcessorID)));
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}

	/// <summary>
	/// Sends AddKey with only the key name, unlike SendAddKeyRequest which also sends the row's
	/// counters and dates; a null KeyName becomes an empty Keyname value.
	/// </summary>
	public string SendActivationRequest(string KeyName, bool async)
	{
		string action = "AddKey";
		var request = new ApiRequest(null, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password) + "&Keyname=" + EncodeValue(KeyName));
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}
	
	public string SendAddKeyRequest(ListViewItem li, bool async)
	{
		if (li==null) {throw new ArgumentNullException("li");}
		string action = "AddKey";
		// Reads sub-items 1, 3, 4 and 5 (index 2 is not sent) plus Tag as IsBanned, so the row
		// needs at least six sub-items or SubItems throws; a null Tag converts to an empty string.
		var request = new ApiRequest(li, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password) + "&Keyname=" + EncodeValue(li.Text) + "&Counter=" + EncodeValue(li.SubItems[1].Text) + "&IsBanned=" + EncodeValue(Convert.ToString(li.Tag)) + "&ExpireDate=" + EncodeValue(li.SubItems[3].Text) + "&TotalOfDownloads=" + EncodeValue(li.SubItems[4].Text) + "&LastActivated=" + EncodeValue(li.SubItems[5].Text));
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}

	public string SendListingRequest(ListViewItem li, bool async)
	{
		if (li==null) {throw new ArgumentNullException("li");}
		string action = "DeactivateKey";
		// Sends the DeactivateKey action, so its reply raises DeactivateKeyResponse; the row needs
		// at least five sub-items.
		var request = new ApiRequest(li, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password) + "&Keyname=" + EncodeValue(li.Text) + "&Counter=" + EncodeValue(li.SubItems[1].Text) + "&ExpireDate=" + EncodeValue(li.SubItems[3].Text) + "&TotalOfDownloads=" + EncodeValue(li.SubItems[4].Text));
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}

	public string RequestKeyList(bool async)
	{
		string action = "DRMWeb";
		// Only the account credentials are sent with this action.
		var request = new ApiRequest(null, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password));
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}
	
	public string SendRemoveKeyRequest(string KeyName, bool async)
	{
		string action = "RemoveKey";
		var request = new ApiRequest(null, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password) + "&Keyname=" + EncodeValue(KeyName));
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}
	
	/// <summary>
	/// Identifies the key by the row's Text; differs from the string overload only in carrying the
	/// row for the handlers.
	/// </summary>
	public string SendRemoveKeyRequest(ListViewItem li, bool async)
	{
		if (li==null) {throw new ArgumentNullException("li");}
		string action = "RemoveKey";
		var request = new ApiRequest(li, action, "?Action=" + action + "&svd_username=" + EncodeValue(AppHelpers.MySQLUsername) + "&md5password=" + EncodeValue(AppHelpers.MD5Password) + "&Keyname=" + EncodeValue(li.Text));
		if (IsBusy) {
			CancelAsync();
		}
		if (async) {
			UploadStringAsync(new Uri(AppHelpers.BaseURL + request.Data), "POST", string.Empty, request);
			return string.Empty;
		}
		return UploadString(new Uri(AppHelpers.BaseURL + request.Data), ("POST"), string.Empty);
	}

	/// <summary>
	/// Percent-encodes one query value, e.g. "a b&amp;c" becomes "a%20b%26c", so spaces and
	/// separators cannot split the query; null becomes an empty value.
	/// </summary>
	private static string EncodeValue(string value)
	{
		return value == null ? string.Empty : Uri.EscapeDataString(value);
	}
}

/// <summary>
/// Immutable record of one outgoing command: Action drives event routing, Data is the query string
/// starting with "?" that is appended to BaseURL, and Item is the originating row or null for the
/// string overloads.
/// </summary>
public class ApiRequest
{
	ListViewItem item;
	private string action;
	private string data;
	public ListViewItem Item { get { return this.item; } }
	public string Action { get { return this.action; } }
	public string Data { get { return this.data; } }
	public ApiRequest(ListViewItem item, string action, string data)
	{
		this.item = item;
		this.action = action;
		this.data=data;
	}
}

/// <summary>
/// Event payload pairing the parsed reply with the request that caused it, so handlers can reach
/// e.Request.Item; Success reflects only the Action node's text.
/// </summary>
public class ApiResponseEventArgs : EventArgs
{
	XmlDocument document;
	ApiRequest request;
	bool success;
	public XmlDocument Document { get { return this.document; } }
	public ApiRequest Request { get { return this.request; } }
	public bool Success { get { return this.success; } }
	public ApiResponseEventArgs(XmlDocument document, ApiRequest request, bool success)
	{
		this.document = document;
		this.request = request;
		this.success = success;
	}
}

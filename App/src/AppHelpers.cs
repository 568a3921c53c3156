/*
 * Static helpers shared across the app. They cover Win32 imports for window messages and control
 * themes, fixed values decoded into static fields, and Rijndael string encryption with a key
 * derived from a passphrase and salt. They also convert between Unix seconds and DateTime,
 * hex-encode an MD5 digest, read a processor id through WMI and read XML values with a fallback.
 * Encrypt and Decrypt round-trip only when both get the same passphrase, salt, hash name,
 * iterations, IV and key size. The static initialisers, including the WMI query, run before any
 * static field is first read.
 */
#region Using

using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Management;

#endregion

internal class AppHelpers
{
	[System
	.Runtime
	.InteropServices
	.DllImport( "user32.dll" , CharSet = System
	.Runtime
	.InteropServices
	.CharSet
	.Auto )]
	public static extern IntPtr SendMessage( IntPtr hWnd , int Msg , int wParam , int lParam );

	[System
	.Runtime
	.InteropServices
	.DllImport( "UXTheme.dll" , CharSet = System
	.Runtime
	.InteropServices
	.CharSet
	.Unicode )]
	public static extern IntPtr SetWindowTheme( IntPtr hWnd , string subApp , string subIdList );

	private static string _BaseURL = StringDecoder.Decode("sń9Ʌ^ŬȪƄTiț");
	public static string BaseURL
	{
		get
		{
			return _BaseURL;
		}
	}

	private static string _MySQLUsername = StringDecoder.Decode("mŎȱŚ");
	public static string MySQLUsername
	{
		get
		{
			return _MySQLUsername;
		}
	}

	private static string _MD5Password = StringDecoder.Decode("bŘȠĎEbŜɡşEeţȝŚY");
	public static string MD5Password
	{
		get
		{
			return _MD5Password;
		}
	}

	public const string Key = "PASSPHRASE_PLACEHOLDER";
	public const string Salt = "SALT_PLACEHOLDER";
	public const string Vector = "IV_PLACEHOLDER16";

	public static string Encrypt( string _Text , string _PassPhrase = "PASSPHRASE_PLACEHOLDER" , string _SaltValue = "SALT_PLACEHOLDER" , string _HashAlgorithm = "SHA1" , int _PasswordIterations = 2 , string _InitVector = "IV_PLACEHOLDER16" , int _KeySize = 256 )
	{
		// Null or empty input yields an empty string rather than ciphertext, and Decrypt maps
		// empty back to empty.
		if ( String.IsNullOrEmpty( _Text ) )
			return String.Empty;

		// The IV string is taken as ASCII bytes, and Rijndael's default 128-bit block needs 16 of
		// them, so it must be 16 ASCII characters, as the default is.
		byte[] _InitVectorBytes = System
		.Text
		.Encoding
		.ASCII
		.GetBytes( _InitVector );

		byte[] _SaltValueBytes = System
		.Text
		.Encoding
		.ASCII
		.GetBytes( _SaltValue );

		byte[] _PlainTextBytes = System
		.Text
		.Encoding
		.UTF8
		.GetBytes( _Text );

		// The key comes from repeated hashing of the passphrase and salt with the named algorithm;
		// with the default key size, 256 / 8 = 32 bytes are requested, which selects a 256-bit
		// Rijndael key.
		PasswordDeriveBytes _Password = new PasswordDeriveBytes( _PassPhrase , _SaltValueBytes , _HashAlgorithm , _PasswordIterations );

		byte[] _KeyBytes = _Password.GetBytes( _KeySize / 8 );

		RijndaelManaged _SymmetricKey = new RijndaelManaged();

		// CBC with the default PKCS7 padding rounds the output up to whole 16-byte blocks, so 5
		// plaintext bytes give 16 and 16 bytes give 32.
		_SymmetricKey.Mode = CipherMode.CBC;

		byte[] _CipherTextBytes = null;

		using ( ICryptoTransform _Encryptor = _SymmetricKey.CreateEncryptor( _KeyBytes , _InitVectorBytes ) )
		{
			using ( MemoryStream _MemoryStream = new MemoryStream() )
			{
				using ( CryptoStream _CryptoStream = new CryptoStream( _MemoryStream , _Encryptor , CryptoStreamMode.Write ) )
				{
					_CryptoStream.Write( _PlainTextBytes , 0 , _PlainTextBytes.Length );

					// FlushFinalBlock writes the padded last block; without it the memory stream
					// would lack that block.
					_CryptoStream.FlushFinalBlock();

					_CipherTextBytes = _MemoryStream.ToArray();

					_MemoryStream.Close();

					_CryptoStream.Close();
				}
			}
		}

		_SymmetricKey.Clear();

		// Base64 lets the binary ciphertext be stored as text; 16 bytes become 24 characters.
		return Convert.ToBase64String( _CipherTextBytes );
	}

	public static string Decrypt( string _Text , string _PassPhrase = "PASSPHRASE_PLACEHOLDER" , string _SaltValue = "SALT_PLACEHOLDER" , string _HashAlgorithm = "SHA1" , int _PasswordIterations = 2 , string _InitVector = "IV_PLACEHOLDER16" , int _KeySize = 256 )
	{
		if ( String.IsNullOrEmpty( _Text ) )
			return String.Empty;

		byte[] _InitVectorBytes = System
		.Text
		.Encoding
		.ASCII
		.GetBytes( _InitVector );

		byte[] _SaltValueBytes = System
		.Text
		.Encoding
		.ASCII
		.GetBytes( _SaltValue );

		// Text that is not valid Base64 throws FormatException here, and nothing in this method
		// catches it.
		byte[] _CipherTextBytes = Convert.FromBase64String( _Text );

		PasswordDeriveBytes _Password = new PasswordDeriveBytes( _PassPhrase , _SaltValueBytes , _HashAlgorithm , _PasswordIterations );

		byte[] _KeyBytes = _Password.GetBytes( _KeySize / 8 );

		RijndaelManaged _SymmetricKey = new RijndaelManaged();

		_SymmetricKey.Mode = CipherMode.CBC;

		// Plaintext is never longer than its ciphertext, so this buffer is large enough, and the
		// real length comes from Read.
		byte[] _PlainTextBytes = new byte[_CipherTextBytes.Length];

		int _DecryptedByteCount = 0;

		using ( ICryptoTransform _Decryptor = _SymmetricKey.CreateDecryptor( _KeyBytes , _InitVectorBytes ) )
		{
			using ( MemoryStream _MemoryStream = new MemoryStream( _CipherTextBytes ) )
			{
				using ( CryptoStream _CryptoStream = new CryptoStream( _MemoryStream , _Decryptor , CryptoStreamMode.Read ) )
				{
					// The count returned excludes the padding stripped by the decryptor and limits
					// the string built below.
					_DecryptedByteCount = _CryptoStream.Read( _PlainTextBytes , 0 , _PlainTextBytes.Length );

					_MemoryStream.Close();

					_CryptoStream.Close();
				}
			}
		}

		_SymmetricKey.Clear();

		return System
		.Text
		.Encoding
		.UTF8
		.GetString( _PlainTextBytes , 0 , _DecryptedByteCount );
	}

	/// <summary>
	/// Hours and minutes appear only when nonzero, while seconds always appear, each followed by a
	/// decoded suffix. Only the Hours component (0 to 23) is used, so days are dropped: a 25-hour
	/// span shows 1 hour.
	/// </summary>
	public static string FormatDuration( TimeSpan _Time )
	{
		string _Value = String.Empty;

		if ( _Time.Hours > 0 )
		{
			_Value += _Time.Hours.ToString() + StringDecoder.Decode("|");
		}

		if ( _Time.Minutes > 0 )
		{
			_Value += _Time.Minutes.ToString() + StringDecoder.Decode("l");
		}

		_Value += _Time.Seconds.ToString() + StringDecoder.Decode("|");

		return _Value;
	}

	/// <summary>
	/// The epoch has Kind Unspecified, which ToLocalTime treats as UTC, so the result is the local
	/// time of that instant.
	/// </summary>
	public static DateTime FromUnixTime( int _TimeStamp )
	{
		DateTime unix = new DateTime( 1970 , 1 , 1 , 0 , 0 , 0 ,0 );
		return unix.AddSeconds( Convert.ToDouble( _TimeStamp ) ).ToLocalTime();
	}

	public static string FormatUnixTime( int _TimeStamp , string _String )
	{
		// Zero means no timestamp and returns the caller's fallback text unchanged.
		if ( _TimeStamp.Equals( 0 ) )
			return _String;

		DateTime unix = new DateTime( 1970 , 1 , 1 , 0 , 0 , 0 , 0 );
		DateTime converted = unix.AddSeconds( Convert.ToDouble( _TimeStamp ) ).ToLocalTime( );

		// The result uses the current culture's default date and time pattern.
		return converted.ToString();
	}

	/// <summary>
	/// Reads the property from the first WMI instance and stops; if the query returns no instances
	/// the result is empty.
	/// </summary>
	public static string GetProcessorId()
	{
		string sProcID = string.Empty;
		ManagementClass mc = new ManagementClass( StringDecoder.Decode("@ň({ŧȦĊIDĈ`ż") );
		foreach ( ManagementObject mo in mc.GetInstances() )
		{
			sProcID = mo[StringDecoder.Decode("Jł")].ToString();
			break;
		}
		return sProcID;
	}
	/// <summary>
	/// Runs once during type initialisation; an exception thrown here surfaces as a
	/// TypeInitializationException on use of the class.
	/// </summary>
	private static string _ProcessorID = GetProcessorId();
	public static string ProcessorID
	{
		get
		{
			return _ProcessorID;
		}
	}

    /// <summary>
    /// The digest depends on the encoding passed, so the same text hashed as UTF-8 and as UTF-16
    /// gives different results.
    /// </summary>
    public static string ComputeMd5Hash(string str, System.Text.Encoding encoding)
    {
        // First we need to convert the string into bytes, which
        // means using a text encoder.
        byte[] bytes = encoding.GetBytes(str);

        // Next, we need to create an instance of the MD5CryptoServiceProvider
        // class.
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

        // Once we've created the MD5 crypto service, we need to use Its
        // ComputeHash method to calculate the checksum of the bytes.
        // The checksum will itself be a byte array.
        bytes = md5.ComputeHash(bytes);

        // The easiest way to turn a byte array into a string is to use an
        // instance of the StringBuilder class and append each byte to it
        // as a hex string.
        System.Text.StringBuilder resultBuilder = new System.Text.StringBuilder();
        foreach (byte b in bytes)
        {
            // ToLower makes the hex lowercase whatever case the format produces, so results can be
            // compared as plain strings.
            resultBuilder.Append(b.ToString(StringDecoder.Decode("zĳ")).ToLower());
        }

        // Once we've built up the string as we wanted, we need to convert
        // the StringBuilder to a standard string and return it.
        return resultBuilder.ToString();
    }

	/// <summary>
	/// Unlike FromUnixTime this makes no time-zone conversion, so a local DateTime yields seconds
	/// shifted by the zone offset. Convert.ToInt32 rounds fractional seconds and throws
	/// OverflowException beyond Int32 range.
	/// </summary>
	public static int ToUnixTime( DateTime str )
	{
		return Convert.ToInt32( str.Subtract( new DateTime( 1970 , 1 , 1 ) ).TotalSeconds );
	}

	/// <summary>
	/// Reads the named attribute's text, or the node's own text when attribute is null or empty. A
	/// missing attribute or a null node throws inside the try, and the catch turns that into
	/// defaultValue, as it does for an empty value.
	/// </summary>
	public static string GetXmlValue(XmlNode reader, string attribute, string defaultValue)
	{
		try
		{
			string value = String.Empty;

			if (!String.IsNullOrEmpty(attribute))
				value = reader.Attributes[attribute].InnerText;
			else
				value = reader.InnerText;

			if (String.IsNullOrEmpty(value))
				value = defaultValue;

			return value;
		}
		catch
		{
			return defaultValue;
		}
	}
}

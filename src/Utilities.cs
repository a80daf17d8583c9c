using System.Security.Cryptography;
using System.Text;

/// <summary>
/// PlayerPrefs key names for the money and score check values, the marker a remove-ads purchase
/// stores, and the MD5 used for the check values.
/// </summary>
public static class Utilities {

	public const string scoreVerifyField = "ScoreVerify";
	public const string moneyVerifyField = "MoneyVerify";
	public const string adsOffCode = "AdsOff";

	/// <summary>
	/// Lower-case hex MD5 of the string's UTF-8 bytes.
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hashString = new StringBuilder();
		foreach (byte b in hash)
		{
			hashString.Append(b.ToString("x2"));
		}
		return hashString.ToString();
	}
}

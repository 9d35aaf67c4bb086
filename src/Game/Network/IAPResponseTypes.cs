using MfUnity.Util;

namespace Game.Network
{
	/// <summary>
	/// The possible responses to the IAP request
	/// </summary>
	public enum IAPResponseTypes
	{
		/// <summary>
		/// These strings must match the server's IAP response names.
		/// </summary>
		[DBString("Unknown")]
		Unknown,
		[DBString("Success")]
		Success,
		[DBString("InvalidReceipt")]
		InvalidReceipt,
		[DBString("ReceiptAlreadyRedeemed")]
		ReceiptAlreadyRedeemed
	}
}

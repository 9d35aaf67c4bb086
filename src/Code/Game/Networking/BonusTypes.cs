using MfUnity.Util;
namespace Code.Game.Networking
{
	/// <summary>
	/// Bonus types.
	/// Take extra care when making changes to make sure they match with the database.
	/// </summary>
	public enum BonusTypes
	{
		/// <summary>
		/// These have no DBString. The names or order are what the database gets.
		/// </summary>
		LoginBonus,
		VideoBonus
	}
}

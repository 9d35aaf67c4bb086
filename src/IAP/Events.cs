namespace IAP.Events
{
	/// <summary>
	/// A product of the store: a deck sold for cash, or remove_ads.
	/// </summary>
	public class IapItem
	{
		public string RowName { get; private set; }
		public string ProductId { get; private set; }

		public IapItem(string rowName, string productId)
		{
			RowName = rowName;
			ProductId = productId;
		}
	}

	/// <summary>
	/// A purchase that the store reported paid and the game's server accepted.
	/// </summary>
	public class Purchase
	{
		public IapItem Item { get; private set; }

		public Purchase(IapItem item)
		{
			Item = item;
		}
	}
}

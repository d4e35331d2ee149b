// Stand-in for the app store: nothing in the program buys, so it answers unpaid; only a test's own
// call may set a purchase.
public class Store
{
	public bool HasPurchased { get; set; }
}

// Stand-in for Prime31's Google Play purchase record: the product, the purchase data as JSON and its signature.
public class GooglePurchase
{
	public string productId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", originalJson: " + originalJson + ", signature: " + signature;
	}
}

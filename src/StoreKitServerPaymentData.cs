/// <summary>
/// Plain mutable holder for a StoreKit payment: a server id, the base64 receipt text, the product
/// identifier and two state ints, each settable with no checks.
/// </summary>
public class StoreKitServerPaymentData
{
		private long serverProid;
		private string base64EncodedTransactionReceipt;
		private string productIdentifier;
		private int iapState;
		private int testState;
    
		
		public int TestState {
				get {
						return testState;
				}
				set {
						testState = value;
				}
		}
		
		public string Base64EncodedTransactionReceipt {
				get {
						return base64EncodedTransactionReceipt;
				}
				set {
						base64EncodedTransactionReceipt = value;
				}
		}

		public int IapState {
				get {
						return iapState;
				}
				set {
						iapState = value;
				}
		}

		public string ProductIdentifier {
				get {
						return productIdentifier;
				}
				set {
						productIdentifier = value;
				}
		}

		public long ServerProid {
				get {
						return serverProid;
				}
				set {
						serverProid = value;
				}
		}

		public override string ToString ()
		{
				// The whole receipt string is included, so the output grows with the size of the
				// receipt.
				return string.Format ("[StoreKitServerPaymentData: TestState={0}, Base64EncodedTransactionReceipt={1}, IapState={2}, ProductIdentifier={3}, ServerProid={4}]", TestState, Base64EncodedTransactionReceipt, IapState, ProductIdentifier, ServerProid);
		}

}

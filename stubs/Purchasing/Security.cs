// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security: CrossPlatformValidator,
// IPurchaseReceipt, IAPSecurityException) and for the key classes GooglePlayTangle and AppleTangle that
// Unity generates from a store's keys. This project has no store keys: both hold no key, and the validator
// refuses every receipt, so the purchase check stays in force.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public class CrossPlatformValidator
	{
		private readonly byte[] googlePublicKey;
		private readonly byte[] appleRootCert;
		private readonly string appBundleId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			this.googlePublicKey = googlePublicKey;
			this.appleRootCert = appleRootCert;
			this.appBundleId = appBundleId;
		}

		// A receipt is valid only when a store's signature on it checks out against that store's key.
		// There is no key here and no store signature scheme is rebuilt, so every receipt is refused.
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (googlePublicKey == null || googlePublicKey.Length == 0)
			{
				if (appleRootCert == null || appleRootCert.Length == 0)
				{
					throw new IAPSecurityException("No store key to validate the receipt for " + appBundleId + ".");
				}
			}
			throw new IAPSecurityException("The store's signature on the receipt cannot be checked.");
		}
	}
}

// Stand-in for the Prime31 in-app purchase plugin (a store is a host service, not rebuilt): the
// product list is made from the ids asked for, and every purchase answers unpaid unless a test's
// own call to SetTestPurchaseResult says otherwise.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class IAPProduct
	{
		public string productId;
		public string title;
		public string description;
		public string price;
		public string currencyCode;

		public override string ToString()
		{
			return "<IAPProduct> " + productId;
		}
	}

	public static class IAP
	{
		static bool s_Paid;

		public static void SetTestPurchaseResult(bool paid)
		{
			s_Paid = paid;
		}

		public static void init(string androidPublicKey)
		{
			Console.WriteLine("[Store] init");
		}

		public static void requestProductData(string[] iosProductIds, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			List<IAPProduct> products = new List<IAPProduct>();
			foreach (string id in androidSkus)
			{
				products.Add(new IAPProduct { productId = id, title = id.Replace('_', ' '), description = "", price = "", currencyCode = "" });
			}
			completionHandler(products);
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			completionHandler(s_Paid, s_Paid ? null : "the store did not take payment for " + productId);
		}
	}
}

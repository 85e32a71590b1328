// Stand-in for Unity IAP's Product, its definition and metadata, ProductCollection and PurchaseEventArgs.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id { get; private set; }

		internal ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		string id;

		internal ProductMetadata(string id)
		{
			this.id = id;
		}

		// The price the host set with StoreStandIn.SetPrice, read when asked; "" when unset.
		public string localizedPriceString
		{
			get
			{
				string price;
				return StoreStandIn.prices.TryGetValue(id, out price) ? price : "";
			}
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }

		internal Product(string id)
		{
			definition = new ProductDefinition(id);
			metadata = new ProductMetadata(id);
		}
	}

	public class ProductCollection
	{
		internal List<Product> list = new List<Product>();

		public Product WithID(string id)
		{
			return list.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}
}

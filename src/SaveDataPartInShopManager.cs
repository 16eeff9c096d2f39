/*
 * Saved shares the player holds in town shops, each with its town, faction, town level, hours
 * until payment and the payment amount; AddShop appends one without checking for duplicates.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveDataPartInShopManager
{
	[Serializable]
	public class Shop
	{
		public string city;

		public int fraction;

		public int levelOfCity;

		public int hoursTillPayment;

		public int ammountOfPayment;
	}

	public List<Shop> ShopsList = new List<Shop>();

	public void AddShop(string city, int fraction, int levelOfCity, int hoursTillPayment, int ammountOfPayment)
	{
		Shop shop = new Shop();
		shop.city = city;
		shop.fraction = fraction;
		shop.levelOfCity = levelOfCity;
		shop.hoursTillPayment = hoursTillPayment;
		shop.ammountOfPayment = ammountOfPayment;
		ShopsList.Add(shop);
	}
}

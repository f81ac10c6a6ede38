using System;
using UnityEngine;
using UnityEngine.Purchasing;


[System.Serializable]
public class IAPItem
{
	//product id
	public string productID;
	//no-consumable or consumable
	public ProductType productType;
	//coins
	public int coinNum;
	//$
	public int price;
}

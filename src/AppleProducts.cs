/*
 * Plain data structs: a product record with an ID and a count, plus an array wrapper.
 */
using UnityEngine;

public struct AppleProduct{
	public string ObjectID;
	public int Number;
}


public struct AppleProducts{
	public AppleProduct[] products;
}

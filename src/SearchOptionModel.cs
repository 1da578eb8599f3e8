/*
 * Holds search criteria: date, number and update-date ranges, three text filters and two flags for
 * whether each number bound applies.
 */
using UnityEngine;

/// <summary>
/// 検索条件クラス
/// </summary>
public class SearchOptionModel {
	public int dateFrom = 0;
	public int dateTo = 0;

	public bool isDateNotSet = false;
	
	public decimal numFrom = 0;
	public decimal numTo = 0;
	
	public string itemName = string.Empty;
	
	public string storeName = string.Empty;
	
	public string memo = string.Empty;
	
	public int upDateFrom = 0;
	public int upDateTo = 0;

	public bool flagNumFrom;
	public bool flagNumTo;
	
	/// <summary>
	/// Returns every field to the same value its initializer gives, including both number-bound
	/// flags, which become false.
	/// </summary>
	public void Clear() {
		itemName = string.Empty;
		dateFrom = 0;
		dateTo = 0;
		isDateNotSet = false;
		numFrom = 0;
		numTo = 0;
		storeName = string.Empty;
		memo = string.Empty;
		upDateFrom = 0;
		upDateTo = 0;
		flagNumFrom = false;
		flagNumTo = false;
	}
}

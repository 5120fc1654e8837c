/*
 * Holds numeric purchase codes, grouped under Const.BUY.
 */
using UnityEngine;

public class Const
{
	public class BUY
	{
		public const int MONEY_200 = 1;
		public const int MONEY_3000 = 1001;
		public const int MONEY_15000 = 1002;
	}
}

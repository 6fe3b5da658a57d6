using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class viewer : Form
	{
		/// <summary>
		/// An amount in the account's currency, in the base currency.
		/// </summary>
		public static decimal mConvert(int AccID, decimal amount)
		{
			DataRow[] acc=Form1.FMain.dataSet1.Tables["Accounts"].Select("AccID="+AccID);
			int curr=(int)acc[0]["Currency"];
			if(curr==Form1.FMain.BaseID)
				return amount;
			return amount*FExRate.GetRate(0,curr);
		}

		/// <summary>
		/// A transaction's amount in the base currency, with its sign.
		/// </summary>
		public static decimal mConvert(DataRow row)
		{
			return mConvert((int)row["AccID"],(decimal)row["Amount"]);
		}

		/// <summary>
		/// A split line's amount in the base currency, unsigned: the caller adds or subtracts it by its parent's sign.
		/// </summary>
		public static decimal SplitConvert(DataRow split, DataRow parent)
		{
			return Math.Abs(mConvert((int)parent["AccID"],(decimal)split["Amount"]));
		}
	}
}

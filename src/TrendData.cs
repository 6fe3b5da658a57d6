using System;

namespace finance
{
	/// <summary>
	/// One group of past transactions (same payee, category, account and type) that the forecast
	/// may turn into a trend. The first transaction is set through the fields, so Count starts at 1.
	/// </summary>
	public class TrendData
	{
		public DateTime StartDate;
		public DateTime EndDate;
		public decimal Amount;
		public int Count=1;

		public void Set(DateTime date, decimal amount)
		{
			Amount+=amount;
			if(date<StartDate)
				StartDate=date;
			if(date>EndDate)
				EndDate=date;
			Count++;
		}

		public int Days()
		{
			return (EndDate-StartDate).Days;
		}
	}
}

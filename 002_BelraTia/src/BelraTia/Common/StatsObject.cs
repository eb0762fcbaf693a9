/*
 * Shows one block of spin statistics: StatsObject writes the title and the four counts of a
 * StatsData into its text fields, with the counts formatted through StringKit.numberToString.
 */
namespace BelraTia.Common
{
    using UnityEngine;
    using BelraTia.UI.Scroll;
    using core.system.text;

    public class StatsObject : DataObject
	{
		[SerializeField] TextUpdater _stats_name_data;
		[SerializeField] TextUpdater _total_spins_data;
		[SerializeField] TextUpdater _spins_won_data;
		[SerializeField] TextUpdater _total_winnings_data;
		[SerializeField] TextUpdater _biggest_win_data;

		/// <summary>
		/// Each call overwrites all five fields, so a reused object keeps nothing from earlier
		/// data.
		/// </summary>
		public void ResetData(StatsData data)
		{
			_stats_name_data.SetText	(data._title);
			_total_spins_data.SetText	(StringKit.numberToString(data._total_spins, 1, 0));
			_spins_won_data.SetText		(StringKit.numberToString(data._spins_won, 1, 0));
			_total_winnings_data.SetText(StringKit.numberToString(data._total_winnings, 1, 0));
			_biggest_win_data.SetText	(StringKit.numberToString(data._biggest_win, 1, 0));
		}
	}

    public class StatsData : Data
	{
		public string _title;
		public ulong _total_spins;
		public ulong _spins_won;
		public ulong _total_winnings;
		public ulong _biggest_win;
	}
}

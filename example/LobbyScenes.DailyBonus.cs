using UnityEngine;
using UnityEngine.UI;

using BelraTia.DailyBonusScene;

namespace Example
{
	public static partial class LobbyScenes
	{
		static partial void RegisterDailyBonus()
		{
			Host.RegisterScene(DAILY_BONUS, () => new GameObject("DailyBonusManager").AddComponent<DailyBonusManager>());
			Popup<PopDailyBonus2>("DailyWheelPopup/DailyBonus2", DailyBonus);
		}

		static void DailyBonus(PopDailyBonus2 pop, Transform t)
		{
			var days = new DailyBonusBottomDay[7];
			for (int i = 0; i < days.Length; i++)
			{
				Transform day = Node(t, "Day" + (i + 1)).transform;
				GameObject today = Node(day, "Today");
				days[i] = day.gameObject.AddComponent<DailyBonusBottomDay>();
				GameObject active = Node(day, "Active");
				days[i].Set("goDefault", Node(day, "Default")).Set("goActive", active).Set("goToday", today)
					.Set("_txt_continuously_login_bonus_default", Label(day.Find("Default"), "Percent"))
					.Set("_txt_continuously_login_bonus_today", ImageFont(today.transform))
					.Set("_txt_continuously_login_bonus_active", Label(active.transform, "Percent"))
					.Set("_ani_mine", day.gameObject.AddComponent<Animator>());
			}
			pop.Set("_arr_days", days).Set("_btn_collect", Click(t, "BtnCollect", pop, "on_click_btn_collect"));
		}

		/// <summary>An ImageFont with its "ImageFont" row of digit slots and the 19 glyphs.</summary>
		static ImageFont ImageFont(Transform parent)
		{
			GameObject go = Node(parent, "Number");
			GameObject row = Node(go.transform, "ImageFont");
			for (int i = 0; i < 8; i++) Node(row.transform, "Digit" + i).AddComponent<Image>();
			var glyphs = new Sprite[19];
			for (int i = 0; i < glyphs.Length; i++) glyphs[i] = Sprite();
			return go.AddComponent<ImageFont>().Set("arrSprImageNum", glyphs);
		}

	}
}

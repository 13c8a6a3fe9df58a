// The events area's jobs: the daily board's monthly bonus popup and the coupon line-up.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EventsTests : Play
	{
		[Fact]
		public void MonthlyBonusPopupListsTheDaysTasksFromTheDailyButton()
		{
			BootToHome();
			// the popup's task table as its prefab holds it: the table view and its cell
			var popup = Prefab<ZendeTra.MonthlyBonusPopupController>();
			var tasks = Field<TaskTableView>(popup, "_taskTableViewController");
			var cell = new GameObject("TaskCell");
			cell.SetActive(false);
			cell.AddComponent<TaskCellController>();
			Set(tasks, "_prefabTableViewCell", cell);

			var button = new GameObject("DailyButton");
			button.AddComponent<BoxCollider>();
			button.AddComponent<DailyButtonController>();
			Run(0.1f);
			button.SendMessage("OnClick");
			Until(() => Find<ZendeTra.MonthlyBonusPopupController>() != null, 5f);
			var shown = Find<ZendeTra.MonthlyBonusPopupController>();
			Until(() => shown.GetComponentsInChildren<TaskCellController>().Length == 3, 5f);
			Assert.Equal("4", Field<UILabel>(shown, "m_ClearCountLabel").text);
			Assert.Equal(new[] { "2", "3", "0" }, shown.GetComponentsInChildren<TaskCellController>().Select(c => Field<UILabel>(c, "_numeratorLabel").text));

			shown.OnCloseTap();
			Until(() => Find<ZendeTra.MonthlyBonusPopupController>() == null, 5f);
		}

		[Fact]
		public void ACouponIsGotFromTheLineupTabForItsPoints()
		{
			var dir = DataCopy();
			var lineup = System.IO.Path.Combine(dir, "api", "coupon", "lineup.json");
			System.IO.File.WriteAllText(lineup, System.IO.File.ReadAllText(lineup).Replace("\"item_type\": 19", "\"item_type\": 1"));	// a coin coupon
			var userinfo = System.IO.Path.Combine(dir, "api", "userinfo.json");
			System.IO.File.WriteAllText(userinfo, System.IO.File.ReadAllText(userinfo).Replace("\"friend_point\": 0", "\"friend_point\": 100"));
			BootToHome("Tester", dir);
			// the coupon screen's prefab as the scene holds it: the pager's label, each list's table in its scroll view, the cell
			var prefab = Prefab<CouponSceneController>();
			var pager = Field<TextPagerController>(Field<PageSet>(prefab, "m_PageButton"), "_Pager");
			Set(pager, "m_PageLabel", pager.gameObject.AddComponent<UILabel>());
			var shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			var cell = new GameObject("CouponCell");
			cell.transform.SetParent(shelf.transform, false);
			cell.AddComponent<CouponCell>();
			foreach (var list in prefab.GetComponentsInChildren<CouponList>(true))
			{
				var parent = (GameObject)typeof(CouponList).GetField("m_Parent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list);
				parent.AddComponent<UITable>();
				parent.transform.parent.gameObject.AddComponent<UIScrollView>();
				var prefabs = list.gameObject.AddComponent<Teldanor.UIPrefabReference>();
				Set(prefabs, "m_Prefabs", new[] { cell });
				typeof(CouponList).GetField("m_Prefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(list, prefabs);
			}
			NavigationHelper.Instance.Navigate(typeof(CouponSceneController), null);
			Until(() => CurrentPage == typeof(CouponSceneController) && Field<bool>(Find<CouponSceneController>(), "m_IsReadyHistory") && !LoadingController.Instance.IsShow);
			var page = Find<CouponSceneController>();
			Assert.Equal(100, page.MyPoint);

			// the line-up tab switched on: its list builds its cells
			var normal = Field<CouponDisplayList>(page, "m_NormalList");
			normal.gameObject.SetActive(false);
			normal.gameObject.SetActive(true);
			var row = Assert.Single(normal.GetComponentsInChildren<CouponCell>());
			row.SendMessage("OnClickCoupon");
			Until(() => Find<NewCommonPopupController>() != null, 5f);
			var confirm = Find<NewCommonPopupController>();
			confirm.OnClickButton1();
			Until(() => Find<NewCommonPopupController>() != null && Find<NewCommonPopupController>() != confirm, 5f);	// the got popup
			Find<NewCommonPopupController>().OnClickButton1();
			Until(() => page.MyPoint == 90, 5f);
			var got = Assert.Single(Field<System.Collections.Generic.List<CouponData>>(page, "m_NormalCoupon"));
			Assert.Equal(CouponData.CouponState.possession, got.State);
			Assert.Equal("10%オフクーポン", Assert.Single(Field<System.Collections.Generic.List<CouponData>>(page, "m_MyCoupon")).Title);
		}
	}
}

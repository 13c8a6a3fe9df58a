using UnityEngine;
using Solnelix;

namespace ZendeTra
{
	/// メニュー画面: 各メニュー表を UINavigation に積んで表示する
	public class MenuPage : TorlaNorPage, IUINavigationDelegate
	{
		public static new MenuPage Instance
		{
			get { return TorlaNorPage.Instance as MenuPage; }
		}

		public UINavigation MainNavigation;

		[SerializeField]
		private UINavigationItem _rootNavigationItem;

		public bool IsMask
		{
			set
			{
				GlobalUIController.Instance.EnableNaviShield(value);
			}
		}

		void Start()
		{
			LoadingController.Instance.HideBigLoading();
			ChatController.Instance.Show(false);
			GlobalUIController.Instance.Show(true);
			GlobalUIController.Instance.SetTitle(this);
			GlobalUIController.Instance.HideLeftGroup(true);

			IsBackEnable = true;
			MainNavigation.DelegateTarget = this;
			MainNavigation.RootNavigationItem = _rootNavigationItem;
		}

		public void NavigationItemWillAppear(string titleName)
		{
			if (string.IsNullOrEmpty(titleName))
			{
				GlobalUIController.Instance.SetTitle(this);
			}
			else
			{
				GlobalUIController.Instance.SetMenuTitle(titleName);
			}
		}
	}
}

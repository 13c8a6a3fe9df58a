using UnityEngine;
using Beltelio.UI;
using Solnelix.Net;

namespace ZendeTra
{
    /// <summary>
    /// デバッグ用のサーバー選択 (タイトルから開く): 開発用ホストを一つ選んで既定にする
    /// </summary>
    internal class ServerSwitchSceneController : Page {

        [SerializeField]
        private UILabel _currentServerLabel;

        [SerializeField]
        private UIGrid _serverGrid;

        [SerializeField]
        private GameObject _serverButtonPrefab;


        private void Start() {
            UpdateCurrentLabel();

            foreach (var server in NetworkSettings.DevelopmentHosts) {
                var address = server;
                var go = NGUITools.AddChild(_serverGrid.gameObject, _serverButtonPrefab);
                go.name = address.Description;
                var label = go.GetComponentInChildren<UILabel>();
                if (label != null) {
                    label.text = address.Description + "\n" + address.Uri;
                }
                UIEventListener.Get(go).onClick = _ => OnServerTap(address);
            }
            _serverGrid.Reposition();
        }

        private void UpdateCurrentLabel() {
            _currentServerLabel.text = NetworkSettings.HostUri == null ? string.Empty : NetworkSettings.HostUri.ToString();
        }

        private void OnServerTap(ServerAddress address) {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
            address.SetAsDefault();
            UpdateCurrentLabel();
            OnCloseTap();
        }

        public void OnCloseTap() {
            Window.GetWindow(this).ClosePopup(CloseType.Cancel);
        }
    }
}

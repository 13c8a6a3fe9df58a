/*
 * A page that stores itself in the static Instance when Initialize runs, and hides the chat panel
 * through ChatController when Unity calls Start.
 */
using UnityEngine;

using Yp = Solnelix.Models;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
    public class MaintenancePage : TorlaNorPage
    {

        public static MaintenancePage Instance { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            MaintenancePage.Instance = this;
        }

        void Start()
        {
            ChatController.Instance.Show(false);
        }

    }
}

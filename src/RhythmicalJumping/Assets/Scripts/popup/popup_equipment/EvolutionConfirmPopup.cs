/*
 * Asks the player to confirm powering up or evolving a piece of equipment. OnSet reads from a
 * dictionary payload the equipment, the coin text, the up type and the yes and cancel callbacks.
 * It then picks a verb for the up type and builds the button text, title and message from that
 * verb.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Beltelio.UI;
using Solnelix.Models;

namespace ZendeTra
{
    public class EvolutionConfirmPopup : CommonPopupController
    {
        /// <summary>
        /// Travels in the payload as a boxed integer, and its value selects the verb used in OnSet.
        /// </summary>
        public enum UpType
        {
            PowerUp,
            Evolution
        }

        [SerializeField]
        private EquipmentIconController m_EquipmentIconController;

        [SerializeField]
        private UILabel m_CoinNumberLabel;

        #region OVERRIDE
        public override void OnSet(object data)
        {
            var o = data as Dictionary<string, object>;

            Equipment equipment = o["Equipment"] as Equipment;
            string coin = o["Coin"] as string;
            // Cast through int, so 0 means PowerUp and 1 means Evolution. Any other number matches
            // neither case, which leaves typeString empty and the button reading just する.
            UpType type = (UpType)(int)o["UpType"];
            System.Action callback = o["Callback"] as System.Action;
            System.Action cancel = o["Cancel"] as System.Action;

            string typeString = string.Empty;
            switch (type)
            {
                case UpType.PowerUp:
                    typeString = "強化";
                    break;
                case UpType.Evolution:
                    typeString = "進化";
                    break;
            }
            // For example, PowerUp gives the button text 強化する, and that same verb is passed into
            // the title and message builders.
            m_YesButtonTitle.text = typeString + "する";
            m_Title.text = Solnelix.SR.PowerUpOrEvolutionConfirmTitle(typeString);
            m_CoinNumberLabel.text = coin;
            m_EquipmentIconController.Set(equipment.Data);
            m_Content.text = Solnelix.SR.PowerUpOrEvolutionConfirmMsg(equipment.Data.Name, equipment.Level, typeString);
            // A null callback or cancel entry leaves the existing yes or no handler in place.
            if (callback != null)
            {
                this.m_YesCallback = callback;
            }
            if (cancel != null)
            {
                this.m_NoCallback = cancel;
            }
        }

        #endregion
    }

}

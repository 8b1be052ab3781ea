/*
 * Interaction behaviour for a lot's sign. Interact builds a text window whose message and buttons
 * depend on the lot. The current character's own lot offers building or removing a house, plus
 * setting home. A lot for sale offers buying, and any other lot only shows a notice. Each button
 * sends one UDP request carrying the lot or house id and closes the window. Setting Lot copies its
 * owner id, and if the window is open it is closed and rebuilt to show the new state.
 */
using Game;
using Server.MessageProtocol;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace BuildingArea
{
    public class SignInteractable : MonoBehaviour, Interactable
    {
        private Lot lot;
        public int CharacterId;
        /// <summary>
        /// Null unless a window built by Interact is still tracked; RefreshLotSignWindow uses this
        /// to decide whether to rebuild.
        /// </summary>
        private Window lotSignWindow;

        public Lot Lot
        {
            get
            {
                return lot;
            }
            set
            {
                lot = value;
                this.CharacterId = lot.CharacterId;
                RefreshLotSignWindow();
            }
        }

        public void Interact()
        {
            var text = string.Empty;
            List<WindowContentActionButtonData> actions = new List<WindowContentActionButtonData>();
            // Ownership is checked first, so an owned lot that is marked for sale still shows the
            // owner's options.
            if (Lot.CharacterId == GameManager.CurrentCharacterId)
            {
                text = Localization.Manager.GetLocalizedValue("sign_lot_is_yours");
                // Only an empty Houses list offers building. With one or more houses the remove
                // button is shown, and RemoveHouse acts on the first house only.
                if(this.Lot.Houses.Count == 0)
                {
                    actions.Add(
                        new WindowContentActionButtonData()
                        {
                            Text = Localization.Manager.GetLocalizedValue("lot_house_build"),
                            Call = () => BuildHouse()
                        }
                    );
                    // The build price is appended on a new line below the ownership text.
                    text = $"{text}{Environment.NewLine}{Localization.Manager.GetLocalizedValue("lot_house_build_price", this.Lot.HousePrice)}";
                }
                else
                {
                    actions.Add(
                        new WindowContentActionButtonData()
                        {
                            Text = Localization.Manager.GetLocalizedValue("lot_house_remove"),
                            Call = () => RemoveHouse()
                        }
                    );
                }

                // Set home is offered to the owner whether or not a house exists.
                actions.Add(
                    new WindowContentActionButtonData()
                    {
                        Text = Localization.Manager.GetLocalizedValue("lot_house_set_home"),
                        Call = () => SetHome()
                    }
                );
            }
            else if (this.Lot.IsForSale)
            {
                text = Localization.Manager.GetLocalizedValue("sign_lot_buy", this.Lot.Price);
                actions.Add(new WindowContentActionButtonData()
                    {
                        Text = Localization.Manager.GetLocalizedValue("sign_lot_action_buy"),
                        Call = () => BuyLot()
                    }
                );
            }
            else
            {
                text = Localization.Manager.GetLocalizedValue("sign_lot_not_for_sale");
            }


                // The window is stored so that later Lot updates and the button handlers can close
                // it. Each Interact call creates a new window and overwrites this reference.
                lotSignWindow = WindowFactory.CreateTextWindow(
                Localization.Manager.GetLocalizedValue("lot_information"),
                text,
                actions);
        }

        public void BuyLot()
        {
            NetworkManagement.NetworkManagement.UdpSocket.Send(new LotBuyRequest() { LotId = Lot.Id});
            CloseLotSignWindow();
        }

        public void BuildHouse()
        {
            // The build sound plays now and is queued again 200 ms later. The immediate Play is
            // skipped if that sound is already playing, while the delayed one restarts it.
            UnityEngine.Object.FindObjectOfType<Audio.AudioManager>().Play(Audio.AudioNameConstant.HOUSE_BUILD);
            NetworkManagement.NetworkManagement.UdpSocket.Send(new HouseBuildRequest() { LotId = Lot.Id });
            CloseLotSignWindow();
            UnityEngine.Object.FindObjectOfType<Audio.AudioManager>().PlayDelayed(Audio.AudioNameConstant.HOUSE_BUILD, 200);
        }

        public void SetHome()
        {
            NetworkManagement.NetworkManagement.UdpSocket.Send(new LotSetHomeRequest() { LotId = Lot.Id });
            CloseLotSignWindow();
        }

        public void RemoveHouse()
        {
            // With no houses nothing is sent and the window stays open, but the remove sound is
            // still queued.
            if(Lot.Houses.Count > 0)
            {
                NetworkManagement.NetworkManagement.UdpSocket.Send(new HouseRemoveRequest() { HouseId = Lot.Houses[0].Id });
                CloseLotSignWindow();
            }
            UnityEngine.Object.FindObjectOfType<Audio.AudioManager>().PlayDelayed(Audio.AudioNameConstant.HOUSE_REMOVE, 200);
        }

        public void CloseLotSignWindow()
        {
            if(lotSignWindow != null)
            {
                lotSignWindow.CloseWindow();
                // Clearing the reference makes repeated closes do nothing and stops
                // RefreshLotSignWindow from reopening a window that was closed.
                lotSignWindow = null;
            }
        }

        public void RefreshLotSignWindow()
        {
            if(lotSignWindow != null)
            {
                // The old window is closed first so the new one from Interact replaces it instead
                // of stacking. Interact then reads the newly set Lot.
                CloseLotSignWindow();
                Interact();
            }
        }
    }
}

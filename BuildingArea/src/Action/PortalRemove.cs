using Audio;
using Game;
using Server.MessageProtocol;
using UnityEngine;

namespace Action
{
    /// <summary>
    /// Asks the server to remove the portal of the current channel when its input is active.
    /// </summary>
    public class PortalRemove : IAction
    {
        public bool CanExecute()
        {
            return GameManager.InputController.IsPortalRemoveActive();
        }

        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            NetworkManagement.NetworkManagement.UdpSocket.Send(new PortalRemoveRequest { ChannelId = GameManager.CurrentChannel.Id });
            Object.FindObjectOfType<AudioManager>()?.Play(AudioNameConstant.PORTAL_REMOVED);
        }
    }
}

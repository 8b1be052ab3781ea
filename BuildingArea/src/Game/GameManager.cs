using UnityEngine;
using NetworkManagement;
using Server.MessageProtocol;

namespace Game
{
    /// <summary>
    /// Lives across scenes: holds the state the scripts share, connects to the server and selects
    /// the character on start, and hands received messages on each frame.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public string ServerHost = "127.0.0.1";
        public int ServerPort = 4000;
        public int CharacterId = 1;
        public int ChannelId = 1;

        public static InputController InputController;
        public static CanvasManager CanvasManager;
        public static UI.WindowManager WindowManager;
        public static ChatMessageDatabase CurrentChatMessageDatabase;
        public static ItemDatabase CurrentItemDatabase;
        public static Character.CharacterActionManagement CharacterActionManagement;
        public static Channel.Channel CurrentChannel;
        public static int CurrentCharacterId;

        /// <summary>
        /// One movement step in world units, the size of a tile.
        /// </summary>
        public const float StepSize = 0.32f;
        public const float HalfStepSize = 0.16f;

        /// <summary>
        /// The item database must exist before the action management, which subscribes to it. The
        /// responses are awaited before the select is sent, so a fast reply is not missed.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            Inventory.ItemHelper.Load();

            InputController = new InputController();
            WindowManager = new UI.WindowManager();
            CurrentChatMessageDatabase = new ChatMessageDatabase();
            CurrentItemDatabase = new ItemDatabase();
            CharacterActionManagement = new Character.CharacterActionManagement();
            CanvasManager = this.GetComponent<CanvasManager>();
            CurrentChannel = null;

            NetworkManagement.NetworkManagement.Connect(this.ServerHost, this.ServerPort);

            MessageManager.AddAwatedResponse(CharacterItemsResponse.TypeId);
            MessageManager.AddAwatedResponse(CharacterActionsResponse.TypeId);
            NetworkManagement.NetworkManagement.UdpSocket.Send(new CharacterSelectRequest { CharacterId = this.CharacterId });
            CurrentCharacterId = this.CharacterId;
            NetworkManagement.NetworkManagement.IsCharacterSelected = true;

            Loader.Controller.SetLoading(true);
            NetworkManagement.NetworkManagement.UdpSocket.Send(new ChannelDataRequest { ChannelId = this.ChannelId });
        }

        void Update()
        {
            MessageManager.HandleReceivedMessages();
        }
    }
}

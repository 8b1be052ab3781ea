/*
 * Builds in code the objects that the game's scenes expect. RegisterPrefabs makes inactive
 * templates for lots, fences, signs, houses, fields, furniture, warps and other characters.
 * BuildFirstScene creates the audio manager, the kept canvases and the game manager with the
 * connection settings. OnSceneLoaded adds the player and the controllers for the building area
 * (index 2) or the house (index 3) and hands them the templates. RegisterPrefabs must run before
 * either of those scenes loads, because OnSceneLoaded reads the fields it fills. Each root is
 * wired while inactive and switched on last.
 */
using System.Collections.Generic;
using System.Reflection;
using Audio;
using BuildingArea;
using Character;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using CanvasManager = Game.CanvasManager;
using GameManager = Game.GameManager;

namespace Example
{
    /// <summary>
    /// Unity's part of the start: the prefabs and the objects that the game's scenes hold, built in code.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Filled by RegisterPrefabs and read by OnSceneLoaded; they stay null until
        /// RegisterPrefabs has run.
        /// </summary>
        private static GameObject lotPrefab, fencePrefab, signPrefab, housePrefab, furniturePrefab, warpPrefab, characterPrefab;

        /// <summary>The designer's name field, for the `type` command.</summary>
        public static InputField NameField;

        /// <summary>The designer canvas and its controller, for the `designer` command.</summary>
        public static CharacterDesigner.Controller Designer;

        public static void RegisterPrefabs()
        {
            GameObject lot = Root("Lot");
            // A trigger collider reports overlaps instead of blocking bodies.
            lot.AddComponent<BoxCollider2D>().isTrigger = true;
            lot.AddComponent<LotData>();
            lot.AddComponent<LotCollision>();
            lotPrefab = Prefab(lot);

            GameObject fence = Root("Fence");
            // The fence bottom carries the collider and sits at the base. The top is drawn 0.32
            // units higher and has no collider.
            Child("Bottom", fence, 0f, 0f, typeof(SpriteRenderer), typeof(BoxCollider2D));
            Child("Top", fence, 0f, 0.32f, typeof(SpriteRenderer));
            fencePrefab = Prefab(fence);

            GameObject sign = Root("Sign");
            // LoadSprite gives null when nothing loads at the path, which leaves the renderer
            // without a sprite.
            sign.AddComponent<SpriteRenderer>().sprite = LoadSprite("Sprites/sign");
            sign.AddComponent<SignInteractable>();
            signPrefab = Prefab(sign);

            GameObject house = Root("House");
            SpriteRenderer houseSprite = house.AddComponent<SpriteRenderer>();
            houseSprite.sprite = LoadSprite("Sprites/house");
            house.AddComponent<HouseData>().HouseSprite = houseSprite;
            housePrefab = Prefab(house);

            GameObject field = Root("Field");
            FarmAreaFieldData fieldData = field.AddComponent<FarmAreaFieldData>();
            fieldData.FieldTop = Child("FieldTop", field, 0f, 0.32f, typeof(SpriteRenderer));
            fieldData.FieldBottom = Child("FieldBottom", field, 0f, 0f, typeof(SpriteRenderer), typeof(CapsuleCollider2D));
            // Unlike the other templates, the field is not kept in a field of this class; it is
            // registered by the name "Field" with Resources.
            Resources.Register("Field", Prefab(field));

            GameObject furniture = Root("Furniture");
            FurnitureController furnitureController = furniture.AddComponent<FurnitureController>();
            // The four parts sit 0.16 units left or right and up or down of the furniture centre,
            // forming a two by two grid.
            furnitureController.TopLeft = FurniturePart("TopLeft", furniture, -0.16f, 0.16f);
            furnitureController.TopRight = FurniturePart("TopRight", furniture, 0.16f, 0.16f);
            furnitureController.BottomLeft = FurniturePart("BottomLeft", furniture, -0.16f, -0.16f);
            furnitureController.BottomRight = FurniturePart("BottomRight", furniture, 0.16f, -0.16f);
            furniturePrefab = Prefab(furniture);

            GameObject warp = Root("Warp");
            warp.AddComponent<SpriteRenderer>().sprite = LoadSprite("Sprites/warp");
            warp.AddComponent<Warp.WarpController>();
            warpPrefab = Prefab(warp);

            // Other characters are network controlled. Player uses the same builder with
            // networkControlled set to false.
            characterPrefab = Prefab(CharacterObject("Character", true));
        }

        /// <summary>The first scene: kept audio, canvases (with the character designer) and the game manager.</summary>
        public static void BuildFirstScene(string host, int port, int characterId, int channelId)
        {
            GameObject audio = Root("AudioManager");
            List<Sound> sounds = new List<Sound>();
            // Makes one silent clip for each public static field of AudioNameConstant, read by
            // reflection, and each field must hold a string or the cast throws. Each clip is 22050
            // mono samples at 44100 Hz, which is half a second.
            foreach (FieldInfo constant in typeof(AudioNameConstant).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string name = (string)constant.GetValue(null);
                sounds.Add(new Sound
                {
                    Name = name,
                    Clip = AudioClip.Create(name, 22050, 1, 44100, false),
                    Type = name == AudioNameConstant.MUSIC_START_SCREEN ? SoundType.Music : SoundType.Sfx
                });
            }
            AudioManager.audioManagerInstance = null;
            // Sounds is set while the root is still inactive, so it is in place before Keep
            // activates the object.
            audio.AddComponent<AudioManager>().Sounds = sounds.ToArray();
            Keep(audio, true);

            // The canvases are kept across scene loads but left inactive. CanvasManager receives
            // them below, and Game's designer command shows the designer.
            GameObject mainMenu = Keep(Root("MainMenu"), false);
            GameObject characterSelect = Keep(Root("CharacterSelect"), false);
            GameObject designer = Keep(DesignerCanvas(), false);

            GameObject manager = Root("GameManager");
            // The server settings and ids are put on the GameManager before Keep activates it.
            GameManager gameManager = manager.AddComponent<GameManager>();
            gameManager.ServerHost = host;
            gameManager.ServerPort = port;
            gameManager.CharacterId = characterId;
            gameManager.ChannelId = channelId;
            CanvasManager canvasManager = manager.AddComponent<CanvasManager>();
            canvasManager.MainMenu = mainMenu;
            canvasManager.CharacterSelect = characterSelect;
            canvasManager.CharacterDesigner = designer;
            // The manager is activated last, once its CanvasManager holds all three canvases.
            Keep(manager, true);
        }

        /// <summary>Builds the objects of a loaded scene: 2 = building area, 3 = house.</summary>
        public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Any other build index, including the first scene, gets nothing built here.
            if (scene.buildIndex != 2 && scene.buildIndex != 3)
            {
                return;
            }
            // A player is built only when no Player-tagged object is found, so one load never gets
            // a second player.
            if (GameObject.FindGameObjectWithTag("Player") == null)
            {
                Player();
            }
            if (scene.buildIndex == 2)
            {
                // One root holds the house, lot and field controllers. The lot, fence and sign
                // templates are wired before the root is activated.
                GameObject area = Root("BuildingAreaController");
                area.AddComponent<BuildingAreaController>().HousePrefab = housePrefab;
                LotController lotController = area.AddComponent<LotController>();
                lotController.LotPrefab = lotPrefab;
                lotController.FencePrefab = fencePrefab;
                lotController.SignPrefab = signPrefab;
                area.AddComponent<FarmAreaFieldController>();
                area.SetActive(true);
            }
            else
            {
                GameObject house = Root("HouseController");
                house.AddComponent<HouseController>().FurniturePrefab = furniturePrefab;
                house.SetActive(true);

                GameObject wall = Root("HouseWall");
                // The wall sits at (1.6, -0.3) with a 3.2 by 0.4 trigger, and its opacity
                // controller is given the wall's tilemap renderer.
                wall.transform.position = new Vector3(1.6f, -0.3f, 0f);
                TilemapRenderer tilemapRenderer = wall.AddComponent<TilemapRenderer>();
                wall.AddComponent<HouseWallOpacityController>().tilemapRenderer = tilemapRenderer;
                BoxCollider2D wallTrigger = wall.AddComponent<BoxCollider2D>();
                wallTrigger.isTrigger = true;
                wallTrigger.size = new Vector2(3.2f, 0.4f);
                wall.SetActive(true);
            }
            // Both scene kinds get a channel controller with the warp and character templates.
            GameObject channel = Root("ChannelController");
            Channel.ChannelController channelController = channel.AddComponent<Channel.ChannelController>();
            channelController.WarpPrefab = warpPrefab;
            channelController.CharacterPrefab = characterPrefab;
            channel.SetActive(true);
        }

        private static void Player()
        {
            // Tagged Player so that Game.Status, IsReady and the check in OnSceneLoaded can find
            // it by tag.
            GameObject player = CharacterObject("Player", false);
            player.tag = "Player";
            player.AddComponent<MovementNetwork>();
            player.AddComponent<Action.Controller>();
            player.SetActive(true);
        }

        /// <summary>A character root (inactive) with its seven sprite layers; Body is child 0.</summary>
        private static GameObject CharacterObject(string name, bool networkControlled)
        {
            GameObject root = Root(name);
            root.AddComponent<Rigidbody2D>();
            // A small 0.2 by 0.1 collider sits at the root; the sprite layers are children with
            // their own Movement and Animator.
            root.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
            CharacterBody body = root.AddComponent<CharacterBody>();
            // Body is added first so that it becomes child 0, which Game.Status reads for the
            // facing. The other six layers sit 0.16 units higher.
            body.Body = Layer("Body", root, 0f, networkControlled);
            body.Eyes = Layer("Eyes", root, 0.16f, networkControlled);
            body.Head = Layer("Head", root, 0.16f, networkControlled);
            body.Hair = Layer("Hair", root, 0.16f, networkControlled);
            body.Torso = Layer("Torso", root, 0.16f, networkControlled);
            body.Legs = Layer("Legs", root, 0.16f, networkControlled);
            body.Feet = Layer("Feet", root, 0.16f, networkControlled);
            GameObject label = Child("Name", root, 0f, 0.48f);
            // The name label sits 0.48 units up, and its Text goes to the Controller, whose
            // Username IsReady checks.
            root.AddComponent<Character.Controller>().UsernameText = label.AddComponent<Text>();
            return root;
        }

        private static GameObject Layer(string name, GameObject parent, float y, bool networkControlled)
        {
            GameObject layer = Child(name, parent, 0f, y, typeof(SpriteRenderer), typeof(Animator), typeof(Movement), typeof(ReSkinAnimation));
            // Each layer carries its own Movement, so the network flag is set on all seven layers.
            layer.GetComponent<Movement>().IsNetworkControled = networkControlled;
            return layer;
        }

        private static GameObject FurniturePart(string name, GameObject parent, float x, float y)
        {
            GameObject part = Child(name, parent, x, y, typeof(SpriteRenderer), typeof(BoxCollider2D));
            // Besides the solid collider from Child, each part gets a second, 0.4 by 0.4 trigger
            // collider. Its collision handler points at the parent's FurnitureController, which
            // RegisterPrefabs adds before building the parts.
            BoxCollider2D trigger = part.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(0.4f, 0.4f);
            part.AddComponent<FurniturePartCollision>().FurnitureController = parent.GetComponent<FurnitureController>();
            return part;
        }

        private static GameObject DesignerCanvas()
        {
            GameObject canvas = Root("CharacterDesigner");
            CharacterDesigner.Controller controller = canvas.AddComponent<CharacterDesigner.Controller>();
            controller.CharacterNameInputField = Child("CharacterNameInputField", canvas);
            NameField = controller.CharacterNameInputField.AddComponent<InputField>();
            NameField.placeholder = Child("Placeholder", controller.CharacterNameInputField).AddComponent<Text>();
            // Each button field gets an object of its own name: a Button with its label Text.
            string[] buttons = { "Confirm", "Cancel", "HairOptionPrevious", "HairOptionNext", "EyesOptionPrevious", "EyesOptionNext", "BodyOptionPrevious", "BodyOptionNext" };
            foreach (string button in buttons)
            {
                // The object name is the field name plus "Button". "HairOptionNext" becomes
                // HairOptionNextButton labelled ">", and "Cancel" becomes CancelButton labelled
                // "Cancel".
                GameObject go = Child(button + "Button", canvas, 0f, 0f, typeof(Text), typeof(Button));
                go.GetComponent<Text>().text = button.EndsWith("Previous") ? "<" : button.EndsWith("Next") ? ">" : button;
                // Reflection sets the controller field that matches the object's name. Every name
                // in the array must match a public field of CharacterDesigner.Controller, or
                // GetField returns null and SetValue throws.
                typeof(CharacterDesigner.Controller).GetField(go.name).SetValue(controller, go);
            }

            controller.CharacterPreview = Child("CharacterPreview", canvas);
            CharacterDesigner.CharacterPreview preview = controller.CharacterPreview.AddComponent<CharacterDesigner.CharacterPreview>();
            preview.Body = PreviewPart("Body", controller.CharacterPreview, 0f);
            preview.Hair = PreviewPart("Hair", controller.CharacterPreview, 0.16f);
            preview.Eyes = PreviewPart("Eyes", controller.CharacterPreview, 0.16f);

            controller.ErrorMessage = Child("ErrorMessage", canvas);
            GameObject errorText = Child("ErrorMessageText", controller.ErrorMessage, 0f, 0f, typeof(Text));
            controller.ErrorMessage.AddComponent<CharacterDesigner.ErrorMessageController>().ErrorMessageText = errorText;
            Designer = controller;
            return canvas;
        }

        private static GameObject PreviewPart(string name, GameObject parent, float y)
        {
            return Child(name, parent, 0f, y, typeof(SpriteRenderer), typeof(Animator), typeof(ReSkinAnimation), typeof(CharacterDesigner.CharacterPreviewPart));
        }

        /// <summary>A new inactive root object: its components wake when it is activated or instantiated.</summary>
        private static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>A child at (x, y) from its parent, with the given components added in order.</summary>
        private static GameObject Child(string name, GameObject parent, float x = 0f, float y = 0f, params System.Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            // The world position is the parent's plus the offset. For an unrotated, unscaled
            // parent this equals a local offset, so TopLeft ends up 0.16 left and 0.16 up.
            go.transform.position = parent.transform.position + new Vector3(x, y, 0f);
            foreach (System.Type component in components)
            {
                go.AddComponent(component);
            }
            return go;
        }

        private static GameObject Prefab(GameObject root)
        {
            // The same inactive root is returned and kept as the template.
            Host.MakePrefab(root);
            return root;
        }

        /// <summary>Keeps a wired root across scene loads; active wakes its components, the canvases stay hidden.</summary>
        private static GameObject Keep(GameObject root, bool active)
        {
            // DontDestroyOnLoad needs a root object, and every caller passes one. Activating
            // afterwards wakes the components only when active is true.
            UnityEngine.Object.DontDestroyOnLoad(root);
            root.SetActive(active);
            return root;
        }

        private static Sprite LoadSprite(string path)
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>(path);
            // If the path yields several sprites, only the first one is used; if none load, the
            // result is null.
            return sprites.Length > 0 ? sprites[0] : null;
        }
    }
}

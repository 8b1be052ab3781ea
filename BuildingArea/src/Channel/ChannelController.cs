/*
 * Sets up a channel scene and keeps its warps and other characters as objects. Start sends
 * requests for warps, loot, portals, characters and character state for the current channel. The
 * warp, loot and character requests are also registered as awaited responses, but the portal and
 * state requests are not. Warps and characters then arrive through SetWarps, AddWarp, RemoveWarp
 * and AddCharacter, and OnDestroy destroys the objects this controller created.
 */
using Server.MessageProtocol;
using System.Collections.Generic;
using UnityEngine;
using Warp;
using NetworkManagement;
using MessageProtocolInterface;
using Character;

namespace Channel
{
	public class ChannelController : MonoBehaviour
	{
		public GameObject WarpPrefab;
		public int CurrentChannelId;
		public int ChannelTypeId;
		/// <summary>
		/// Warp records and their objects, kept in step by AddWarp and RemoveWarp; both lists are
		/// created in Start.
		/// </summary>
		private List<Warp.Warp> warps;
		private List<GameObject> warpGameObjects;
		public GameObject CharacterPrefab;
		/// <summary>
		/// The other characters of the channel by id; the own character is the player.
		/// </summary>
		private Dictionary<int, GameObject> characterGameObjects = new Dictionary<int, GameObject>();

		void Start()
		{
			this.warpGameObjects = new List<GameObject>();
			this.warps = new List<Warp.Warp>();

			//init warps
			ChannelWarpsRequest warpsMessage = new ChannelWarpsRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};

			NetworkManagement.MessageManager.AddAwatedResponse(ChannelWarpsResponse.TypeId, warpsMessage);
			NetworkManagement.NetworkManagement.UdpSocket.Send(warpsMessage);


			//init loot
			ChannelLootObjectsRequest lootMessage = new ChannelLootObjectsRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};

			NetworkManagement.MessageManager.AddAwatedResponse(ChannelLootObjectsResponse.TypeId, lootMessage);
			NetworkManagement.NetworkManagement.UdpSocket.Send(lootMessage);

			//init portals
			PortalDataRequest portalMessage = new PortalDataRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};
			NetworkManagement.NetworkManagement.UdpSocket.Send(portalMessage);

			//init characters
			ChannelCharactersRequest charactersMessage = new ChannelCharactersRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};

			NetworkManagement.MessageManager.AddAwatedResponse(ChannelCharactersResponse.TypeId, charactersMessage);
			NetworkManagement.NetworkManagement.UdpSocket.Send(charactersMessage);

			//init character positions
			ChannelStateRequest stateMessage = new ChannelStateRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};
			NetworkManagement.NetworkManagement.UdpSocket.Send(stateMessage);

			this.CurrentChannelId = Game.GameManager.CurrentChannel.Id;
		}

		/// <summary>
		/// Replaces the record list and creates one object per warp; objects already in
		/// warpGameObjects are not touched.
		/// </summary>
		public void SetWarps(List<Warp.Warp> warps)
		{
			this.warps = warps;

			foreach (var warp in warps)
			{
				InstantiateWarpGameObject(warp);
			}
		}

		/// <summary>
		/// WarpPrefab must carry a WarpController, which receives the warp.
		/// </summary>
		private void InstantiateWarpGameObject(Warp.Warp warp)
		{
			// instantiate prefab
			GameObject warpGameObject = GameObject.Instantiate(WarpPrefab);

			// set values on prefab
			warpGameObject.GetComponent<WarpController>().Warp = warp;
			this.warpGameObjects.Add(warpGameObject);
		}

		public void AddWarp(Warp.Warp warp)
		{
			this.warps.Add(warp);
			InstantiateWarpGameObject(warp);
		}

		/// <summary>
		/// Destroys every object showing the warp and drops the record; an unknown id does nothing.
		/// Objects are taken out of the list after the loop, because a list cannot change inside
		/// its own foreach.
		/// </summary>
		public void RemoveWarp(int warpId)
		{
			Warp.Warp warp = this.warps.Find(w => w.Id == warpId);
			if (warp != null)
			{
				List<GameObject> removeObjects = new List<GameObject>();
				foreach (GameObject warpGameObject in this.warpGameObjects)
				{
					if (warpGameObject.GetComponent<WarpController>().Warp.Id == warp.Id)
					{
						Destroy(warpGameObject);
						removeObjects.Add(warpGameObject);
					}
				}

				foreach (GameObject removeObject in removeObjects)
				{
					this.warpGameObjects.Remove(removeObject);
				}
				this.warps.Remove(warp);
			}
		}

		/// <summary>
		/// The own character's data goes to the player; any other character is spawned once from
		/// CharacterPrefab and moved by the channel state from then on.
		/// </summary>
		public void AddCharacter(Character.Data data)
		{
			// For the own character, the player object's sprites, id, name and position are set in
			// place. The selected action slot is restored even if no player object exists.
			if (data.Id == Game.GameManager.CurrentCharacterId)
			{
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				if (player != null)
				{
					player.GetComponent<CharacterBody>().Init();
					player.GetComponent<CharacterBody>().SetSpriteSheets(data);
					player.GetComponent<Character.Controller>().Id = data.Id;
					player.GetComponent<Character.Controller>().Username = data.Name;
					player.transform.position = new Vector3(data.X, data.Y, 0);
				}
				Game.GameManager.CharacterActionManagement.SetSelectedItem(data.CharacterActionSelectedSlot);
				return;
			}

			// A character already spawned is left alone, so repeated calls for one id add no
			// duplicate.
			if (this.characterGameObjects.ContainsKey(data.Id))
			{
				return;
			}

			GameObject characterGameObject = GameObject.Instantiate(CharacterPrefab);
			characterGameObject.GetComponent<Character.Controller>().Id = data.Id;
			characterGameObject.GetComponent<Character.Controller>().Username = data.Name;
			characterGameObject.transform.position = new Vector3(data.X, data.Y, 0);

			CharacterBody characterBody = characterGameObject.GetComponent<CharacterBody>();
			characterBody.Init();
			characterBody.SetSpriteSheets(data);
			// Starts the body's server position at the spawn point with no known view direction.
			characterBody.UpdateServerPosition(data.X, data.Y, ViewDirection.Unknown);
			this.characterGameObjects.Add(data.Id, characterGameObject);
		}

		/// <summary>
		/// False when the id is unknown or its object has no CharacterBody.
		/// </summary>
		public bool TryGetCharacterBody(int characterId, out CharacterBody characterBody)
		{
			characterBody = null;
			GameObject characterGameObject;
			if (this.characterGameObjects.TryGetValue(characterId, out characterGameObject))
			{
				characterBody = characterGameObject.GetComponent<CharacterBody>();
			}
			return characterBody != null;
		}

		private void OnDestroy()
		{
			// The list is created in Start, so it is still null if the object is destroyed before
			// Start ran.
			if (warpGameObjects != null)
			{
				// destroy all warp gameobjects upon destruction
				foreach (GameObject warpGameObject in this.warpGameObjects)
				{
					Destroy(warpGameObject);
				}
			}

			// No null check is needed here, because the dictionary is created with the field.
			foreach (GameObject characterGameObject in this.characterGameObjects.Values)
			{
				Destroy(characterGameObject);
			}
		}
	}
}

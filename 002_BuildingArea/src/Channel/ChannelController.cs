using Server.MessageProtocol;
using System.Collections.Generic;
using UnityEngine;
using Warp;
using NetworkManagement;
using MessageProtocolInterface;

namespace Channel
{
	/// <summary>
	/// Requests warps, loot and portals for the current channel on start and builds warp objects as
	/// the server's answers arrive.
	/// </summary>
	public class ChannelController : MonoBehaviour
	{
		public GameObject WarpPrefab;
		public int CurrentChannelId;
		public int ChannelTypeId;
		private List<Warp.Warp> warps;
		private List<GameObject> warpGameObjects;

		void Start()
		{
			this.warpGameObjects = new List<GameObject>();
			this.warps = new List<Warp.Warp>();

			//init warps
			ChannelWarpsRequest warpsMessage = new ChannelWarpsRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};

			// Registers the expected response before sending, so the reply is recognised even if
			// it arrives right after the send.
			NetworkManagement.MessageManager.AddAwatedResponse(44, warpsMessage);
			NetworkManagement.NetworkManagement.UdpSocket.Send(warpsMessage);


			//init loot
			ChannelLootObjectsRequest lootMessage = new ChannelLootObjectsRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};

			NetworkManagement.MessageManager.AddAwatedResponse(121, lootMessage);
			NetworkManagement.NetworkManagement.UdpSocket.Send(lootMessage);

			//init portals
			PortalDataRequest portalMessage = new PortalDataRequest()
			{
				ChannelId = Game.GameManager.CurrentChannel.Id
			};
			// No awaited response is registered for portals, unlike warps and loot.
			NetworkManagement.NetworkManagement.UdpSocket.Send(portalMessage);

			this.CurrentChannelId = Game.GameManager.CurrentChannel.Id;
		}

		/// <summary>
		/// Replaces the warp list but keeps existing warp objects, so calling this twice leaves
		/// duplicates from the first call on screen.
		/// </summary>
		public void SetWarps(List<Warp.Warp> warps)
		{
			this.warps = warps;

			foreach (var warp in warps)
			{
				InstantiateWarpGameObject(warp);
			}
		}

		private void InstantiateWarpGameObject(Warp.Warp warp)
		{
			// instantiate prefab
			GameObject prefab = (GameObject)GameObject.Instantiate(WarpPrefab);

			// set values on prefab
			prefab.GetComponent<WarpController>().Warp = warp;
			this.warpGameObjects.Add(prefab);
		}

		public void AddWarp(Warp.Warp warp)
		{
			this.warps.Add(warp);
			InstantiateWarpGameObject(warp);
		}

		/// <summary>
		/// Unknown ids are ignored. Objects are collected first and removed afterwards, because
		/// removing from the list inside its own foreach would throw.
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
			}
		}

		private void OnDestroy()
		{
			// Guards against destruction before Start has created the list.
			if (warpGameObjects != null)
			{
				// destroy all warp gameobjects upon destruction
				foreach (GameObject warpGameObject in this.warpGameObjects)
				{
					Destroy(warpGameObject);
				}
			}
		}
	}
}

/*
 * GameManager calls HandleReceivedMessages once per frame. It drains every queued datagram, picks
 * the message class from the leading type id, and either dispatches the message at once or adds it
 * to the pending collection for its type. HandOn is the single dispatch point: it switches on the
 * type id, finds the scene controller that owns the data, and passes the messages with a flag
 * saying whether they arrived as a complete awaited set. Some handlers chain further loads by
 * awaiting the next response type and then sending its request, so a building area loads as area,
 * then lots, then houses and farm fields. The lazily built type map and the awaited table are
 * static state shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BuildingArea;
using Channel;
using Character;
using Game;
using Inventory;
using MessageProtocolInterface;
using Server.MessageProtocol;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NetworkManagement
{
	/// <summary>
	/// Turns received datagrams into messages and hands them on to the game on the main thread.
	/// Messages of an awaited type are collected and handed on together once all have arrived.
	/// </summary>
	public static class MessageManager
	{
		/// <summary>
		/// A response that lists many things repeats its count in every message under one of these
		/// names.
		/// </summary>
		private static readonly string[] countFieldNames =
		{
			"LotCount", "HouseCount", "WarpCount", "HouseItemCount", "CharacterCount",
			"ItemCount", "ActionCount", "PortalCount", "Count", "FarmAreaFieldCount"
		};

		/// <summary>
		/// Maps a wire type id to its message class; it stays null until the first datagram is
		/// parsed.
		/// </summary>
		private static Dictionary<int, Type> messageTypes;
		/// <summary>
		/// Keyed by message type id, so at most one collection is pending per type; an entry is
		/// removed as soon as it completes.
		/// </summary>
		private static Dictionary<int, AwaitedResponse> awaitedResponses = new Dictionary<int, AwaitedResponse>();

		/// <summary>
		/// Awaiting a type again starts its collection over.
		/// </summary>
		public static void AddAwatedResponse(int type, IMessage request = null)
		{
			// ExpectedCount starts at 0, which means the count carried inside the messages
			// decides.
			awaitedResponses[type] = new AwaitedResponse { Request = request };
		}

		/// <summary>
		/// Without an expected count the count carried by the messages decides.
		/// </summary>
		public static void SetAwatedResponseExpectedCount(int type, int expectedCount)
		{
			AwaitedResponse awaitedResponse;
			// A type that is not being awaited is ignored here, so this call must come after
			// AddAwatedResponse.
			if (awaitedResponses.TryGetValue(type, out awaitedResponse))
			{
				awaitedResponse.ExpectedCount = expectedCount;
			}
		}

		public static void Clear()
		{
			// Pending collections are dropped. Later messages of those types are then handed on
			// one at a time with awaited set to false.
			awaitedResponses.Clear();
		}

		public static void HandleReceivedMessages()
		{
			byte[] dataStream;
			// Runs until the socket has nothing left, so all datagrams queued since the last frame
			// are handled in this frame.
			while (NetworkManagement.UdpSocket != null && NetworkManagement.UdpSocket.TryReceive(out dataStream))
			{
				IMessage message = ParseMessage(dataStream);
				if (message == null)
				{
					// Unknown or unparsable datagrams are dropped silently.
					continue;
				}

				int type = message.GetTypeId();
				AwaitedResponse awaitedResponse;
				if (!awaitedResponses.TryGetValue(type, out awaitedResponse))
				{
					// A message that is not awaited goes on alone with awaited false, and several
					// handlers treat that as an incremental update rather than a full set.
					HandOn(type, new List<IMessage> { message }, false);
					continue;
				}

				awaitedResponse.Messages.Add(message);
				// Example: with no expected count set and every lot message carrying LotCount 3,
				// the third message makes 3 >= 3 and all three go on together. A count field of 0,
				// or a message with no count field, completes the collection with its first
				// message.
				int expectedCount = awaitedResponse.ExpectedCount > 0 ? awaitedResponse.ExpectedCount : GetCount(message);
				if (awaitedResponse.Messages.Count >= expectedCount)
				{
					// The entry is removed before HandOn so that a handler which awaits the same
					// type again creates a fresh entry, and this removal cannot delete that entry.
					awaitedResponses.Remove(type);
					HandOn(type, awaitedResponse.Messages, true);
				}
			}
		}

		/// <summary>
		/// The message classes are found once, by the TypeId constant each one declares. Unknown or
		/// broken datagrams give null.
		/// </summary>
		private static IMessage ParseMessage(byte[] dataStream)
		{
			if (messageTypes == null)
			{
				messageTypes = new Dictionary<int, Type>();
				// The scan runs only once, on the first parse, over the assembly that declares
				// IMessage.
				foreach (Type type in typeof(IMessage).Assembly.GetTypes())
				{
					FieldInfo typeId = type.GetField("TypeId", BindingFlags.Public | BindingFlags.Static);
					// IsLiteral accepts only const fields, so a static readonly TypeId is not
					// registered. If two classes declare the same id, the one scanned last wins.
					if (typeof(IMessage).IsAssignableFrom(type) && !type.IsAbstract && typeId != null && typeId.IsLiteral)
					{
						messageTypes[(int)typeId.GetRawConstantValue()] = type;
					}
				}
			}

			Type messageType;
			// The first four bytes are read as an Int32 in the machine's byte order. Anything
			// shorter than four bytes, or an unregistered id, gives null.
			if (dataStream.Length < 4 || !messageTypes.TryGetValue(BitConverter.ToInt32(dataStream, 0), out messageType))
			{
				return null;
			}

			try
			{
				// Activator.CreateInstance needs a parameterless constructor on the message class.
				IMessage message = (IMessage)Activator.CreateInstance(messageType);
				message.ParseDataStream(dataStream);
				return message;
			}
			catch (Exception exception) when (exception is ArgumentException || exception is FormatException)
			{
				// a datagram shorter than its layout, or with broken text in it
				return null;
			}
		}

		private static int GetCount(IMessage message)
		{
			foreach (string countFieldName in countFieldNames)
			{
				// The names are tried in array order, and only a public int field counts. The
				// first match gives the count.
				FieldInfo countField = message.GetType().GetField(countFieldName);
				if (countField != null && countField.FieldType == typeof(int))
				{
					return (int)countField.GetValue(message);
				}
			}
			// A count of 1 makes the message complete its collection on its own.
			return 1;
		}

		private static bool Find<T>(out T found) where T : UnityEngine.Object
		{
			// FindObjectOfType returns null when no active object of that type is in the loaded
			// scenes, so the case guards that use Find drop the message in other scenes.
			found = UnityEngine.Object.FindObjectOfType<T>();
			return found != null;
		}

		/// <summary>
		/// A type with no case here, or whose controller is not in the current scene, is dropped.
		/// </summary>
		private static void HandOn(int type, List<IMessage> messages, bool awaited)
		{
			switch (type)
			{
				case ChannelDataResponse.TypeId:
					foreach (ChannelDataResponse m in messages)
					{
						// Each message replaces the current channel. Only BuildingArea and House
						// load a scene, by build index 2 or 3, but loading is cleared for any
						// channel type.
						GameManager.CurrentChannel = new Channel.Channel { Id = m.ChannelId, ChannelTypeId = m.ChannelTypeId, ChannelType = (ChannelType)m.ChannelTypeId, ReferenceId = m.ChannelReferenceId };
						if (GameManager.CurrentChannel.ChannelType == ChannelType.BuildingArea)
						{
							SceneManager.LoadScene(2);
						}
						else if (GameManager.CurrentChannel.ChannelType == ChannelType.House)
						{
							SceneManager.LoadScene(3);
						}
						Loader.Controller.SetLoading(false);
					}
					break;

				// When the database does not exist, no case matches and the message is dropped.
				// The whole item list is replaced in one call, which also raises OnUpdateDatabase.
				case CharacterItemsResponse.TypeId when GameManager.CurrentItemDatabase != null:
					GameManager.CurrentItemDatabase.SetItems(messages.Cast<CharacterItemsResponse>()
						.Select(m => new Item { Id = m.ItemId, Quantity = m.Quantity, Slug = ItemHelper.GetSprite(m.ItemId) }).ToList());
					break;

				case CharacterActionsResponse.TypeId when GameManager.CharacterActionManagement != null:
					foreach (CharacterActionsResponse m in messages)
					{
						// Actions are stored by slot, so a later message for the same slot
						// overwrites the earlier one.
						GameManager.CharacterActionManagement.Actions[m.Slot] = new CharacterAction { Id = m.ActionId, Slot = m.Slot, ItemId = m.ItemId };
					}
					break;

				case CharacterCreateResponse.TypeId:
					foreach (CharacterCreateResponse m in messages)
					{
						if (m.ErrorCode != 0)
						{
							CharacterDesigner.Controller designer;
							if (Find(out designer))
							{
								// An error code such as 2 builds the key
								// character_designer_error_2. When that key is missing from the
								// localization file, the key itself is shown.
								designer.DisplayErrorMessage(Localization.Manager.GetLocalizedValue("character_designer_error_" + m.ErrorCode));
							}
						}
						else if (GameManager.CanvasManager != null)
						{
							// A successful create switches from the designer canvas to the
							// character select canvas.
							GameManager.CanvasManager.HideCanvas(CanvasName.CharacterDesigner);
							GameManager.CanvasManager.ShowCanvas(CanvasName.CharacterSelect);
						}
					}
					break;

				case BuildingAreaDataResponse.TypeId when Find(out BuildingAreaController areaController):
					foreach (BuildingAreaDataResponse m in messages)
					{
						areaController.SetBuildingArea(new BuildingArea.BuildingArea { Id = m.BuildingAreaId, NorthOpen = m.NorthOpen, EastOpen = m.EastOpen, SouthOpen = m.SouthOpen, WestOpen = m.WestOpen });

						BuildingAreaLotDataRequest lotDataRequest = new BuildingAreaLotDataRequest { BuildingAreaId = m.BuildingAreaId };
						// The await is registered before the request is sent, so the lot replies
						// are collected into one set instead of arriving as single updates.
						AddAwatedResponse(BuildingAreaLotDataResponse.TypeId, lotDataRequest);
						NetworkManagement.UdpSocket.Send(lotDataRequest);
					}
					break;

				case BuildingAreaLotDataResponse.TypeId when Find(out LotController lotController):
					List<Lot> lots = messages.Cast<BuildingAreaLotDataResponse>().Select(ToLot).ToList();
					if (!awaited)
					{
						// Unawaited lot messages update existing lots in place and trigger no
						// rebuild and no further requests.
						lots.ForEach(lotController.UpdateLot);
						break;
					}

					lotController.SetLots(lots);
					lotController.BuildLots();

					// The house request uses the channel's ReferenceId, not the BuildingAreaId
					// from the lot messages.
					BuildingAreaHouseDataRequest houseDataRequest = new BuildingAreaHouseDataRequest { BuildingAreaId = GameManager.CurrentChannel.ReferenceId };
					AddAwatedResponse(BuildingAreaHouseDataResponse.TypeId, houseDataRequest);
					NetworkManagement.UdpSocket.Send(houseDataRequest);
					foreach (Lot lot in lots)
					{
						// One farm field request is sent per lot. These replies are not awaited,
						// so each field is handled as it arrives.
						NetworkManagement.UdpSocket.Send(new BuildingAreaFarmAreaFieldDataRequest { LotId = lot.Id });
					}
					break;

				case BuildingAreaFarmAreaFieldDataResponse.TypeId when Find(out FarmAreaFieldController fieldController):
					foreach (BuildingAreaFarmAreaFieldDataResponse m in messages)
					{
						FarmAreaField field = new FarmAreaField { LotId = m.LotId, X = m.FarmAreaFieldX, Y = m.FarmAreaFieldY, PlantId = m.PlantId, PlantType = (BuildingArea.PlantType)m.PlantType };
						// A shown field is replaced: UpdateFarmField only suits the field CreateFarmField has just made.
						fieldController.DestroyFarmField(field.LotId, field.X, field.Y);
						fieldController.BuildFarmAreaField(field);
					}
					break;

				case BuildingAreaHouseDataResponse.TypeId when Find(out BuildingAreaController areaController):
					List<House> houses = messages.Cast<BuildingAreaHouseDataResponse>()
						.Select(m => new House { Id = m.HouseId, LotId = m.LotId, X = m.HouseX, Y = m.HouseY }).ToList();
					if (awaited)
					{
						// An awaited set replaces all houses and rebuilds them. Single messages
						// are appended and built one by one.
						areaController.SetHouses(houses);
						areaController.BuildHouses();
					}
					else
					{
						foreach (House house in houses)
						{
							areaController.AddHouse(house);
							areaController.BuildHouse(house);
						}
					}
					break;

				case HouseRemoveResponse.TypeId when Find(out BuildingAreaController areaController):
					foreach (HouseRemoveResponse m in messages)
					{
						areaController.RemoveHouse(m.HouseId);
					}
					break;

				case ChannelWarpsResponse.TypeId when Find(out ChannelController channelController):
					List<Warp.Warp> warps = messages.Cast<ChannelWarpsResponse>().Select(m => new Warp.Warp { Id = m.WarpId, X = m.X, Y = m.Y }).ToList();
					if (awaited)
					{
						// An awaited set replaces the warp list, while single messages are
						// appended.
						channelController.SetWarps(warps);
					}
					else
					{
						warps.ForEach(channelController.AddWarp);
					}
					break;

				case PortalDataResponse.TypeId when Find(out ChannelController channelController):
					foreach (PortalDataResponse m in messages)
					{
						// A new portal is shown as a warp at its position, and
						// PortalRemoveResponse removes it again by the same warp id.
						channelController.AddWarp(new Warp.Warp { Id = m.WarpId, X = m.X, Y = m.Y });
					}
					break;

				case PortalRemoveResponse.TypeId when Find(out ChannelController channelController):
					foreach (PortalRemoveResponse m in messages)
					{
						channelController.RemoveWarp(m.WarpId);
					}
					break;

				case HouseDataResponse.TypeId when Find(out HouseController houseController):
					foreach (HouseDataResponse m in messages)
					{
						// Each message replaces the shown house, so with several messages the last
						// one wins.
						houseController.SetHouse(new House { Id = m.HouseId, LotId = m.LotId, X = m.X, Y = m.Y, InnerWidth = m.InnerWidth, InnerHeight = m.InnerHeight, CharacterId = m.CharacterId });
					}
					break;

				case HouseItemsResponse.TypeId when Find(out HouseController houseController):
					List<HouseItem> houseItems = messages.Cast<HouseItemsResponse>()
						.Select(m => new HouseItem { HouseId = m.HouseId, ItemId = m.ItemId, X = m.X, Y = m.Y, Width = m.Width, Height = m.Height }).ToList();
					if (awaited)
					{
						houseController.SetHouseItems(houseItems);
						houseController.PlaceHouseItems();
					}
					else
					{
						foreach (HouseItem houseItem in houseItems)
						{
							houseController.AddHouseItem(houseItem);
							houseController.PlaceHouseItem(houseItem);
						}
					}
					break;

				case HouseItemRemoveResponse.TypeId when Find(out HouseController houseController):
					foreach (HouseItemRemoveResponse m in messages)
					{
						// A house item is removed by its coordinates, not by its id.
						houseController.RemoveHouseItem(m.X, m.Y);
					}
					break;

				case ChannelCharactersResponse.TypeId when Find(out ChannelController channelController):
					foreach (ChannelCharactersResponse m in messages)
					{
						channelController.AddCharacter(new Character.Data
						{
							Id = m.CharacterId, Name = m.Name, X = m.X, Y = m.Y, ChannelId = m.ChannelId,
							SkinEyes = m.SkinEyes, SkinHead = m.SkinHead, SkinHair = m.SkinHair, SkinBody = m.SkinBody,
							SkinTorso = m.SkinTorso, SkinLegs = m.SkinLegs, SkinFeet = m.SkinFeet,
							CharacterActionSelectedSlot = m.CharacterActionSelectedSlot
						});
					}
					break;

				case ChannelStateResponse.TypeId when Find(out ChannelController channelController):
					foreach (ChannelStateResponse m in messages)
					{
						foreach (ChannelStateResponseSubDataStream entry in ToChannelStateEntries(m.SubDataStream))
						{
							CharacterBody characterBody;
							// The own character is skipped, and so is any character id without a
							// body in the channel controller.
							if (entry.CharacterId != GameManager.CurrentCharacterId && channelController.TryGetCharacterBody(entry.CharacterId, out characterBody))
							{
								// The int is cast to ViewDirection without a range check, so a
								// value outside 0 to 4 passes through unchanged.
								characterBody.UpdateServerPosition(entry.X, entry.Y, (ViewDirection)entry.ViewDirection);
							}
						}
					}
					break;

				case ChannelLootObjectsResponse.TypeId:
					// nothing in the client shows loot
					break;
			}
		}

		private static Lot ToLot(BuildingAreaLotDataResponse m)
		{
			return new Lot
			{
				Id = m.LotId, BuildingAreaId = m.BuildingAreaId, CharacterId = m.CharacterId,
				X = m.LotX, Y = m.LotY, Width = m.LotWidth, Height = m.LotHeight,
				Price = m.LotPrice, IsForSale = m.LotIsForSale, HousePrice = m.LotHousePrice
			};
		}

		/// <summary>
		/// The payload is whole 16-byte entries: character id, x, y and view direction.
		/// </summary>
		private static IEnumerable<ChannelStateResponseSubDataStream> ToChannelStateEntries(byte[] subDataStream)
		{
			// Example: a 40-byte payload yields entries at offsets 0 and 16. The next entry would
			// need 48 bytes, so the last 8 bytes are ignored.
			for (int offset = 0; offset + 16 <= subDataStream.Length; offset += 16)
			{
				yield return new ChannelStateResponseSubDataStream
				{
					CharacterId = BitConverter.ToInt32(subDataStream, offset),
					X = BitConverter.ToSingle(subDataStream, offset + 4),
					Y = BitConverter.ToSingle(subDataStream, offset + 8),
					ViewDirection = BitConverter.ToInt32(subDataStream, offset + 12)
				};
			}
		}

		/// <summary>
		/// The messages of one awaited type received so far; the request is kept with them.
		/// </summary>
		private class AwaitedResponse
		{
			public IMessage Request;
			/// <summary>
			/// Stays 0 unless SetAwatedResponseExpectedCount sets it.
			/// </summary>
			public int ExpectedCount;
			/// <summary>
			/// Messages are kept in arrival order and passed to HandOn in that order.
			/// </summary>
			public List<IMessage> Messages = new List<IMessage>();
		}
	}
}

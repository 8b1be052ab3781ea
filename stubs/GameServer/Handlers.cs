// Stand-in for the game's server: what it answers to each request and how it changes the world.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MessageProtocolInterface;
using Server.MessageProtocol;

namespace GameServer;

/// <summary>
/// One case per request type id; unknown ids are ignored. Called under the server's lock.
/// </summary>
public partial class Server
{
    private void Handle(IPEndPoint from, byte[] data)
    {
        World w = this.world;
        int me;
        this.clients.TryGetValue(from, out me);
        CharacterData ch = w.Character(me);
        switch (BitConverter.ToInt32(data, 0))
        {
            case CharacterSelectRequest.TypeId:
            {
                CharacterData c = w.Character(Parse<CharacterSelectRequest>(data).CharacterId);
                if (c == null) return;
                this.clients[from] = c.Id;
                this.SendList(from, c.Items, (i, n) => new CharacterItemsResponse { ItemCount = n, ItemId = i.ItemId, Quantity = i.Quantity });
                this.SendList(from, c.Actions, (a, n) => new CharacterActionsResponse { ActionCount = n, ActionId = a.ActionId, Slot = a.Slot, ItemId = a.ItemId });
                break;
            }
            case ChannelDataRequest.TypeId:
            {
                ChannelData channel = w.Channel(Parse<ChannelDataRequest>(data).ChannelId);
                if (channel == null) return;
                if (ch != null && ch.ChannelId != channel.Id)
                {
                    ch.ChannelId = channel.Id;
                    ch.X = channel.SpawnX;
                    ch.Y = channel.SpawnY;
                }
                this.Send(from, new ChannelDataResponse { ChannelId = channel.Id, ChannelTypeId = channel.TypeId, ChannelReferenceId = channel.ReferenceId });
                break;
            }
            case BuildingAreaDataRequest.TypeId:
            {
                BuildingAreaData a = w.BuildingAreas.Find(b => b.Id == Parse<BuildingAreaDataRequest>(data).BuildingAreaId);
                if (a != null)
                    this.Send(from, new BuildingAreaDataResponse { BuildingAreaId = a.Id, NorthOpen = a.NorthOpen, EastOpen = a.EastOpen, SouthOpen = a.SouthOpen, WestOpen = a.WestOpen });
                break;
            }
            case BuildingAreaLotDataRequest.TypeId:
            {
                int areaId = Parse<BuildingAreaLotDataRequest>(data).BuildingAreaId;
                this.SendList(from, w.Lots.FindAll(l => l.BuildingAreaId == areaId), LotMessage);
                break;
            }
            case BuildingAreaFarmAreaFieldDataRequest.TypeId:
            {
                int lotId = Parse<BuildingAreaFarmAreaFieldDataRequest>(data).LotId;
                this.SendList(from, w.Fields.FindAll(f => f.LotId == lotId), FieldMessage);
                break;
            }
            case LotBuyRequest.TypeId:
            {
                LotData lot = w.Lot(Parse<LotBuyRequest>(data).LotId);
                if (lot == null || ch == null) return;
                lot.CharacterId = ch.Id;
                lot.IsForSale = false;
                this.Send(from, LotMessage(lot, 1));
                break;
            }
            case LotSetHomeRequest.TypeId:
                if (ch != null) ch.HomeLotId = Parse<LotSetHomeRequest>(data).LotId;
                break;
            case BuildingAreaHouseDataRequest.TypeId:
            {
                int areaId = Parse<BuildingAreaHouseDataRequest>(data).BuildingAreaId;
                this.SendList(from, w.Houses.FindAll(h => w.Lot(h.LotId)?.BuildingAreaId == areaId), HouseMessage);
                break;
            }
            case HouseBuildRequest.TypeId:
            {
                LotData lot = w.Lot(Parse<HouseBuildRequest>(data).LotId);
                if (lot == null) return;
                HouseData house = new HouseData { Id = w.Houses.Select(h => h.Id).DefaultIfEmpty(0).Max() + 1, LotId = lot.Id, X = 2, Y = 1, InnerWidth = 10, InnerHeight = 8, CharacterId = lot.CharacterId != 0 ? lot.CharacterId : me };
                w.Houses.Add(house);
                this.Broadcast(from, ch, HouseMessage(house, 1));
                break;
            }
            case HouseRemoveRequest.TypeId:
            {
                int houseId = Parse<HouseRemoveRequest>(data).HouseId;
                if (w.Houses.RemoveAll(h => h.Id == houseId) == 0) return;
                w.HouseItems.RemoveAll(i => i.HouseId == houseId);
                this.Broadcast(from, ch, new HouseRemoveResponse { HouseId = houseId });
                break;
            }
            case ChannelWarpsRequest.TypeId:
            {
                int channelId = Parse<ChannelWarpsRequest>(data).ChannelId;
                this.SendList(from, w.Warps.FindAll(x => x.ChannelId == channelId), (x, n) => new ChannelWarpsResponse { WarpCount = n, WarpId = x.Id, ChannelId = x.TargetChannelId, X = x.X, Y = x.Y });
                break;
            }
            case HouseDataRequest.TypeId:
            {
                HouseData h = w.House(Parse<HouseDataRequest>(data).HouseId);
                if (h != null)
                    this.Send(from, new HouseDataResponse { HouseId = h.Id, LotId = h.LotId, X = h.X, Y = h.Y, InnerWidth = h.InnerWidth, InnerHeight = h.InnerHeight, CharacterId = h.CharacterId });
                break;
            }
            case HouseItemsRequest.TypeId:
            {
                int houseId = Parse<HouseItemsRequest>(data).HouseId;
                this.SendList(from, w.HouseItems.FindAll(i => i.HouseId == houseId), HouseItemMessage);
                break;
            }
            case HouseItemRemoveRequest.TypeId:
            {
                HouseItemRemoveRequest r = Parse<HouseItemRemoveRequest>(data);
                HouseItemData item = w.HouseItem(r.HouseId, r.X, r.Y, 1, 1);
                if (item == null) return;
                w.HouseItems.Remove(item);
                this.Broadcast(from, ch, new HouseItemRemoveResponse { HouseId = item.HouseId, X = item.X, Y = item.Y });
                break;
            }
            case FarmAreaFieldCropRequest.TypeId:
                this.Crop(Parse<FarmAreaFieldCropRequest>(data), me, ch);
                break;
            case ItemUseRequest.TypeId:
                this.UseItem(from, Parse<ItemUseRequest>(data), me, ch);
                break;
            case PortalDataRequest.TypeId:
            {
                int channelId = Parse<PortalDataRequest>(data).ChannelId;
                this.SendList(from, w.Portals.FindAll(p => p.ChannelId == channelId), (p, n) => new PortalDataResponse { PortalCount = n, WarpId = p.WarpId, ChannelId = p.ChannelId, X = p.X, Y = p.Y });
                break;
            }
            case PortalRemoveRequest.TypeId:
            {
                int channelId = Parse<PortalRemoveRequest>(data).ChannelId;
                PortalData portal = w.Portals.Find(p => p.ChannelId == channelId && p.CharacterId == me);
                if (portal == null) return;
                w.Portals.Remove(portal);
                this.SendToChannel(channelId, new PortalRemoveResponse { WarpId = portal.WarpId }, from);
                this.Send(from, new PortalRemoveResponse { WarpId = portal.WarpId });
                break;
            }
            case ChannelCharactersRequest.TypeId:
            {
                int channelId = Parse<ChannelCharactersRequest>(data).ChannelId;
                this.SendList(from, w.Characters.FindAll(c => c.ChannelId == channelId), (c, n) => new ChannelCharactersResponse
                {
                    CharacterCount = n, CharacterId = c.Id, Name = c.Name, X = c.X, Y = c.Y, ChannelId = c.ChannelId,
                    SkinEyes = c.SkinEyes, SkinHead = c.SkinHead, SkinHair = c.SkinHair, SkinBody = c.SkinBody,
                    SkinTorso = c.SkinTorso, SkinLegs = c.SkinLegs, SkinFeet = c.SkinFeet, CharacterActionSelectedSlot = c.SelectedSlot
                });
                break;
            }
            case ChannelStateRequest.TypeId:
            {
                int channelId = Parse<ChannelStateRequest>(data).ChannelId;
                List<CharacterData> all = w.Characters.FindAll(c => c.ChannelId == channelId);
                int chunks = (all.Count + 62) / 63;
                for (int i = 0; i < chunks; i++)
                    this.Send(from, StateMessage(channelId, i, chunks, all.Skip(i * 63).Take(63)));
                break;
            }
            case CharacterPosition.TypeId:
            {
                if (ch == null) return;
                CharacterPosition r = Parse<CharacterPosition>(data);
                ch.X = r.X;
                ch.Y = r.Y;
                ch.ViewDirection = r.ViewDirection;
                this.moved.Add(ch.Id);
                this.SendToChannel(ch.ChannelId, StateMessage(ch.ChannelId, 0, 1, new[] { ch }), from);
                break;
            }
            case ChannelLootObjectsRequest.TypeId:
            {
                int channelId = Parse<ChannelLootObjectsRequest>(data).ChannelId;
                this.SendList(from, w.Loot.FindAll(l => l.ChannelId == channelId), (l, n) => new ChannelLootObjectsResponse
                {
                    Count = n, LootObjectId = l.Id, ChannelId = l.ChannelId, LootObjectX = l.X, LootObjectY = l.Y,
                    LootTypeId = l.LootTypeId, IsLootable = l.IsLootable, TransmissionId = Guid.NewGuid()
                });
                break;
            }
            case CharacterCreateRequest.TypeId:
            {
                CharacterCreateRequest r = Parse<CharacterCreateRequest>(data);
                if (string.IsNullOrEmpty(r.CharacterName) || w.Characters.Exists(c => string.Equals(c.Name, r.CharacterName, StringComparison.OrdinalIgnoreCase)))
                {
                    this.Send(from, new CharacterCreateResponse { CharacterId = 0, ErrorCode = 1 });
                    return;
                }
                ChannelData spawn = w.Channel(1) ?? new ChannelData { Id = 1 };
                CharacterData c = new CharacterData
                {
                    Id = w.Characters.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, Name = r.CharacterName, ChannelId = spawn.Id,
                    X = spawn.SpawnX, Y = spawn.SpawnY, ViewDirection = 2, SelectedSlot = 1,
                    SkinBody = r.CharacterBody, SkinHair = r.CharacterHair, SkinEyes = r.CharacterEyes
                };
                w.Characters.Add(c);
                this.Send(from, new CharacterCreateResponse { CharacterId = c.Id, ErrorCode = 0 });
                break;
            }
        }
    }

    /// <summary>Harvest: the grown field at that in-lot tile in a lot of the sender's area, own lots first.</summary>
    private void Crop(FarmAreaFieldCropRequest r, int me, CharacterData ch)
    {
        ChannelData channel = ch == null ? null : this.world.Channel(ch.ChannelId);
        FieldData field = this.world.Fields
            .Where(f => f.X == r.FarmAreaX && f.Y == r.FarmAreaY && f.PlantType == PlantType.GROWN)
            .Where(f => channel == null || channel.TypeId != 1 || this.world.Lot(f.LotId)?.BuildingAreaId == channel.ReferenceId)
            .OrderBy(f => this.world.Lot(f.LotId)?.CharacterId == me ? 0 : 1)
            .FirstOrDefault();
        if (field != null) this.world.Fields.Remove(field);
    }

    /// <summary>A tool or seed on a lot tile (LotId > 0), or furniture placed in the sender's house (LotId 0) on free tiles.</summary>
    private void UseItem(IPEndPoint from, ItemUseRequest r, int me, CharacterData ch)
    {
        ItemRule rule = this.world.Rule(r.ItemId);
        if (rule == null) return;
        if (r.LotId > 0)
        {
            if (rule.Field == null || this.world.Lot(r.LotId) == null) return;
            FieldData field = this.world.Field(r.LotId, r.X, r.Y);
            if (rule.Field == PlantType.BLANK && field == null)
                this.world.Fields.Add(field = new FieldData { LotId = r.LotId, X = r.X, Y = r.Y, PlantType = PlantType.BLANK });
            else if (rule.Field == PlantType.SEEDS && field?.PlantType == PlantType.BLANK)
            {
                field.PlantType = PlantType.SEEDS;
                field.PlantId = rule.PlantId;
            }
            else if (rule.Field == PlantType.WATER && field?.PlantType == PlantType.SEEDS)
                field.PlantType = PlantType.WATER;
            else return;
            this.Broadcast(from, ch, FieldMessage(field, 1));
            return;
        }
        ChannelData channel = ch == null ? null : this.world.Channel(ch.ChannelId);
        if (rule.Width <= 0 || channel == null || channel.TypeId != 2) return;
        // One piece a tile: refused when its tiles meet another item's.
        if (this.world.HouseItem(channel.ReferenceId, r.X, r.Y, rule.Width, rule.Height) != null) return;
        HouseItemData item = new HouseItemData { HouseId = channel.ReferenceId, ItemId = r.ItemId, X = r.X, Y = r.Y, Width = rule.Width, Height = rule.Height };
        this.world.HouseItems.Add(item);
        this.Broadcast(from, ch, HouseItemMessage(item, 1));
    }

    /// <summary>To every client in the sender's channel, and to the sender in any case.</summary>
    private void Broadcast(IPEndPoint from, CharacterData ch, IMessage message)
    {
        if (ch != null) this.SendToChannel(ch.ChannelId, message, from);
        this.Send(from, message);
    }

    private static IMessage LotMessage(LotData l, int n)
    {
        return new BuildingAreaLotDataResponse
        {
            LotCount = n, LotId = l.Id, BuildingAreaId = l.BuildingAreaId, CharacterId = l.CharacterId, LotX = l.X, LotY = l.Y,
            LotWidth = l.Width, LotHeight = l.Height, LotPrice = l.Price, LotIsForSale = l.IsForSale, LotHousePrice = l.HousePrice,
            TransmissionId = Guid.NewGuid()
        };
    }

    private static IMessage FieldMessage(FieldData f, int n)
    {
        return new BuildingAreaFarmAreaFieldDataResponse
        {
            FarmAreaFieldCount = n, LotId = f.LotId, FarmAreaFieldX = f.X, FarmAreaFieldY = f.Y, PlantId = f.PlantId,
            PlantType = (int)f.PlantType, TransmissionId = Guid.NewGuid()
        };
    }

    private static IMessage HouseMessage(HouseData h, int n)
    {
        return new BuildingAreaHouseDataResponse { HouseCount = n, HouseId = h.Id, LotId = h.LotId, HouseX = h.X, HouseY = h.Y, TransmissionId = Guid.NewGuid() };
    }

    private static IMessage HouseItemMessage(HouseItemData i, int n)
    {
        return new HouseItemsResponse { HouseItemCount = n, HouseId = i.HouseId, ItemId = i.ItemId, X = i.X, Y = i.Y, Width = i.Width, Height = i.Height };
    }

    /// <summary>16-byte entries: CharacterId, X, Y, ViewDirection.</summary>
    private static IMessage StateMessage(int channelId, int index, int count, IEnumerable<CharacterData> characters)
    {
        List<byte> bytes = new List<byte>();
        foreach (CharacterData c in characters)
        {
            bytes.AddRange(BitConverter.GetBytes(c.Id));
            bytes.AddRange(BitConverter.GetBytes(c.X));
            bytes.AddRange(BitConverter.GetBytes(c.Y));
            bytes.AddRange(BitConverter.GetBytes(c.ViewDirection));
        }
        return new ChannelStateResponse { ChannelId = channelId, ChannelStateIndex = index, ChannelStateCount = count, SubDataStream = bytes.ToArray() };
    }
}

// Stand-in for the game's server: the world it keeps in memory, as world.json describes it.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>
/// A farm field's state; the values are the protocol's PlantType.
/// </summary>
public enum PlantType { BLANK, SEEDS, WATER, GROWN }

/// <summary>
/// Everything the server knows, loaded from world.json; each Server gets its own copy.
/// </summary>
public class World
{
    public List<BuildingAreaData> BuildingAreas = new List<BuildingAreaData>();
    public List<ChannelData> Channels = new List<ChannelData>();
    public List<LotData> Lots = new List<LotData>();
    public List<FieldData> Fields = new List<FieldData>();
    public List<HouseData> Houses = new List<HouseData>();
    public List<HouseItemData> HouseItems = new List<HouseItemData>();
    public List<WarpData> Warps = new List<WarpData>();
    public List<PortalData> Portals = new List<PortalData>();
    public List<LootData> Loot = new List<LootData>();
    public List<CharacterData> Characters = new List<CharacterData>();
    public List<ItemRule> ItemRules = new List<ItemRule>();

    public static World Load(string path)
    {
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip };
        options.Converters.Add(new JsonStringEnumConverter());
        return JsonSerializer.Deserialize<World>(File.ReadAllText(path), options);
    }

    public ChannelData Channel(int id) { return this.Channels.Find(c => c.Id == id); }
    public CharacterData Character(int id) { return this.Characters.Find(c => c.Id == id); }
    public LotData Lot(int id) { return this.Lots.Find(l => l.Id == id); }
    public HouseData House(int id) { return this.Houses.Find(h => h.Id == id); }
    public ItemRule Rule(int itemId) { return this.ItemRules.Find(r => r.ItemId == itemId); }
    public FieldData Field(int lotId, int x, int y) { return this.Fields.Find(f => f.LotId == lotId && f.X == x && f.Y == y); }
    /// <summary>The first item of the house whose tiles meet the tiles x..x+width-1, y..y+height-1.</summary>
    public HouseItemData HouseItem(int houseId, int x, int y, int width, int height) { return this.HouseItems.Find(i => i.HouseId == houseId && x < i.X + i.Width && i.X < x + width && y < i.Y + i.Height && i.Y < y + height); }
}

/// <summary>A building area and which of its sides are open.</summary>
public class BuildingAreaData { public int Id; public bool NorthOpen, EastOpen, SouthOpen, WestOpen; }

/// <summary>A channel: TypeId 1 building area, 2 house; ReferenceId is that area's or house's id.</summary>
public class ChannelData { public int Id, TypeId, ReferenceId; public float SpawnX, SpawnY; }

/// <summary>A lot in tiles of its building area; CharacterId 0 = nobody's.</summary>
public class LotData { public int Id, BuildingAreaId, CharacterId, X, Y, Width, Height, Price, HousePrice; public bool IsForSale; }

/// <summary>A farm field at an in-lot tile (1-based).</summary>
public class FieldData { public int LotId, X, Y, PlantId; public PlantType PlantType; }

/// <summary>A house standing on a lot.</summary>
public class HouseData { public int Id, LotId, X, Y, InnerWidth, InnerHeight, CharacterId; }

/// <summary>A furniture item placed in a house, at its top-left tile.</summary>
public class HouseItemData { public int HouseId, ItemId, X, Y, Width, Height; }

/// <summary>A fixed warp standing in ChannelId that leads to TargetChannelId.</summary>
public class WarpData { public int Id, ChannelId, TargetChannelId; public float X, Y; }

/// <summary>A character's own portal (a warp) standing in ChannelId.</summary>
public class PortalData { public int WarpId, CharacterId, ChannelId; public float X, Y; }

/// <summary>A loot object lying in a channel.</summary>
public class LootData { public int Id, ChannelId, X, Y, LootTypeId; public bool IsLootable; }

/// <summary>What an item does: sets a field (Field, PlantId for seeds) or is furniture of Width x Height.</summary>
public class ItemRule { public int ItemId, PlantId, Width, Height; public PlantType? Field; }

/// <summary>An item stack a character holds.</summary>
public class ItemStack { public int ItemId, Quantity; }

/// <summary>An entry of a character's action bar.</summary>
public class ActionEntry { public int ActionId, Slot, ItemId; }

/// <summary>A character: looks, where it is, what it holds.</summary>
public class CharacterData
{
    public int Id, ChannelId, ViewDirection, HomeLotId, SelectedSlot;
    public string Name;
    public float X, Y;
    public int SkinEyes, SkinHead, SkinHair, SkinBody, SkinTorso, SkinLegs, SkinFeet;
    public List<ItemStack> Items = new List<ItemStack>();
    public List<ActionEntry> Actions = new List<ActionEntry>();
}

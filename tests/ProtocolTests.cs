/*
 * Checks the byte encoding of the message classes. RoundTrip serializes a message, checks its type
 * id at the start, parses the bytes into a fresh instance, compares every public instance field by
 * reflection, and then requires the re-encoded bytes to be identical. The round-trip facts feed it
 * one instance of each message. The remaining tests pin exact layouts: UTF-8 length prefixes for
 * names, fixed offsets in four responses, and the 1008-byte cap on the channel state payload.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Authentication.AuthenticationMessageProtocol;
using MessageProtocolInterface;
using Server.MessageProtocol;
using Server.MessageProtocol.Data;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every message comes back from its own bytes, and the byte layouts that the protocol's
    /// comments state hold.
    /// </summary>
    public class ProtocolTests
    {
        // Parses the message's bytes into a new one and compares every public field. The values
        // differ from each other, so a swapped offset shows.
        private static T RoundTrip<T>(T message) where T : IMessage, new()
        {
            byte[] tStream = message.GetDataStream();
            // Every stream must start with its type id as a 32-bit int.
            Assert.Equal(message.GetTypeId(), BitConverter.ToInt32(tStream, 0));

            // The copy starts from default values, so a field the parser skips stays default and
            // fails the compare.
            T tCopy = new T();
            tCopy.ParseDataStream(tStream);
            // Only public instance fields are compared; properties are not.
            foreach (FieldInfo tField in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                Assert.Equal(tField.GetValue(message), tField.GetValue(tCopy));
            // Byte equality also covers bytes that no field maps to, such as length prefixes.
            Assert.Equal(tStream, tCopy.GetDataStream());
            return tCopy;
        }

        /// <summary>
        /// Every field gets a different value, and LotHousePrice's four bytes differ from each
        /// other, so a wrong offset or byte order shows in FixedLayoutsHoldTheirOffsets.
        /// </summary>
        private static BuildingAreaLotDataResponse Lot() => new BuildingAreaLotDataResponse
        {
            LotCount = 2, LotId = 3, BuildingAreaId = 4, CharacterId = 5, LotX = 6, LotY = 7, LotWidth = 8,
            LotHeight = 9, LotPrice = 10, LotIsForSale = true, LotHousePrice = 0x01020304, TransmissionId = Guid.NewGuid()
        };

        [Fact]
        public void BuildingAreaMessagesRoundTrip()
        {
            RoundTrip(new BuildingAreaDataRequest { BuildingAreaId = 7 });
            // Each pass sets exactly one of the four flags, so a flag written to a neighbour's
            // slot fails.
            for (int i = 0; i < 4; i++)
                RoundTrip(new BuildingAreaDataResponse { BuildingAreaId = 7, NorthOpen = i == 0, EastOpen = i == 1, SouthOpen = i == 2, WestOpen = i == 3 });
            RoundTrip(new BuildingAreaLotDataRequest { BuildingAreaId = 7 });
            RoundTrip(Lot());
            RoundTrip(new BuildingAreaFarmAreaFieldDataRequest { LotId = 3 });
            RoundTrip(new BuildingAreaFarmAreaFieldDataResponse
            {
                FarmAreaFieldCount = 2, LotId = 3, FarmAreaFieldX = 4, FarmAreaFieldY = 5, PlantId = 6, PlantType = 7,
                TransmissionId = Guid.NewGuid()
            });
            RoundTrip(new BuildingAreaHouseDataRequest { BuildingAreaId = 7 });
            RoundTrip(new BuildingAreaHouseDataResponse { HouseCount = 2, HouseId = 3, LotId = 4, HouseX = 5, HouseY = 6, TransmissionId = Guid.NewGuid() });
        }

        [Fact]
        public void ChannelMessagesRoundTrip()
        {
            RoundTrip(new ChannelDataRequest { ChannelId = 3 });
            RoundTrip(new ChannelDataResponse { ChannelId = 3, ChannelTypeId = 2, ChannelReferenceId = 9 });
            RoundTrip(new ChannelWarpsRequest { ChannelId = 3 });
            RoundTrip(new ChannelCharactersRequest { ChannelId = 3 });
            RoundTrip(new ChannelStateRequest { ChannelId = 3 });
            // 32 patterned bytes, well under the 1008-byte cap tested below.
            RoundTrip(new ChannelStateResponse { ChannelId = 3, ChannelStateIndex = 1, ChannelStateCount = 2, SubDataStream = Bytes(32) });
            RoundTrip(new ChannelLootObjectsRequest { ChannelId = 3 });
            RoundTrip(new ChannelLootObjectsResponse
            {
                Count = 2, LootObjectId = 3, ChannelId = 4, LootObjectX = 5, LootObjectY = 6, LootTypeId = 7, IsLootable = true,
                TransmissionId = Guid.NewGuid()
            });
            RoundTrip(new ChannelMerchantRequest { ChannelId = 3 });
            // 1.5 and -2.25 are exact in binary floating point, so the float compares cannot fail
            // on rounding.
            RoundTrip(new ChannelMerchantResponse
            {
                MerchantCount = 2, MerchantId = 3, MerchantX = 1.5f, MerchantY = -2.25f, ChannelId = 4, ViewDirection = 2,
                DefaultBuyPricePercent = 80, Currency = Currency.Rubies
            });
            RoundTrip(new ChannelNpcRequest { ChannelId = 3 });
            RoundTrip(new ChannelNpcResponse { NpcCount = 2, NpcId = 3, NpcX = 1.5f, NpcY = -2.25f, ChannelId = 4, ViewDirection = 3 });
        }

        [Fact]
        public void SessionMessageRoundTrips()
        {
            RoundTrip(new UserSessionValidateResponse { UserId = 5, ErrorCode = UserSessionValidateResponseError.SessionExpired, SessionId = Guid.NewGuid() });
        }

        [Fact]
        public void NewMessagesRoundTrip()
        {
            RoundTrip(new CharacterCreateRequest { CharacterName = "Anna", CharacterBody = 2, CharacterHair = 3, CharacterEyes = 4 });
            RoundTrip(new CharacterCreateResponse { CharacterId = 5, ErrorCode = 1 });
            RoundTrip(new CharacterSelectRequest { CharacterId = 5 });
            RoundTrip(new CharacterItemsResponse { ItemCount = 2, ItemId = 3, Quantity = 4 });
            RoundTrip(new CharacterActionsResponse { ActionCount = 2, ActionId = 3, Slot = 4, ItemId = 5 });
            RoundTrip(new LotBuyRequest { LotId = 3 });
            RoundTrip(new LotSetHomeRequest { LotId = 3 });
            RoundTrip(new HouseBuildRequest { LotId = 3 });
            RoundTrip(new HouseRemoveRequest { HouseId = 4 });
            RoundTrip(new ChannelWarpsResponse { WarpCount = 2, WarpId = 3, ChannelId = 4, X = 1.5f, Y = -2.25f });
            RoundTrip(new HouseRemoveResponse { HouseId = 4 });
            RoundTrip(new HouseDataRequest { HouseId = 4 });
            RoundTrip(new HouseDataResponse { HouseId = 2, LotId = 3, X = 4, Y = 5, InnerWidth = 6, InnerHeight = 7, CharacterId = 8 });
            RoundTrip(new HouseItemsRequest { HouseId = 4 });
            RoundTrip(new HouseItemsResponse { HouseItemCount = 2, HouseId = 3, ItemId = 4, X = 5, Y = 6, Width = 7, Height = 8 });
            RoundTrip(new HouseItemRemoveRequest { HouseId = 2, X = 3, Y = 4 });
            RoundTrip(new HouseItemRemoveResponse { HouseId = 2, X = 3, Y = 4 });
            RoundTrip(new FarmAreaFieldCropRequest { FarmAreaX = 2, FarmAreaY = 3 });
            RoundTrip(new ItemUseRequest { ItemId = 2, LotId = 3, X = 4, Y = 5 });
            RoundTrip(new PortalDataRequest { ChannelId = 3 });
            RoundTrip(new PortalDataResponse { PortalCount = 2, WarpId = 3, ChannelId = 4, X = 1.5f, Y = -2.25f });
            RoundTrip(new PortalRemoveRequest { ChannelId = 3 });
            RoundTrip(new PortalRemoveResponse { WarpId = 3 });
            RoundTrip(Character("Anna"));
            RoundTrip(new CharacterPosition { X = 1.5f, Y = -2.25f, ViewDirection = 4 });
        }

        private static ChannelCharactersResponse Character(string name) => new ChannelCharactersResponse
        {
            CharacterCount = 2, CharacterId = 3, Name = name, X = 1.5f, Y = -2.25f, ChannelId = 4, SkinEyes = 5, SkinHead = 6,
            SkinHair = 7, SkinBody = 8, SkinTorso = 9, SkinLegs = 10, SkinFeet = 11, CharacterActionSelectedSlot = 12
        };

        [Fact]
        public void NonAsciiStringRoundTripsWithItsUtf8ByteCount()
        {
            // "Jörg" is 4 characters but 5 UTF-8 bytes.
            byte[] tStream = RoundTrip(new CharacterCreateRequest { CharacterName = "Jörg", CharacterBody = 2 }).GetDataStream();
            // The UTF-8 byte count 5, not the character count 4, is written after the type id at
            // offset 4, with the name's bytes from offset 8.
            Assert.Equal(5, BitConverter.ToInt32(tStream, 4));
            Assert.Equal("Jörg", Encoding.UTF8.GetString(tStream, 8, 5));

            tStream = RoundTrip(Character("Jörg")).GetDataStream();
            // In the characters response, the name's byte count sits at offset 12.
            Assert.Equal(5, BitConverter.ToInt32(tStream, 12));
        }

        [Fact]
        public void FixedLayoutsHoldTheirOffsets()
        {
            BuildingAreaLotDataResponse tLot = Lot();
            byte[] tStream = tLot.GetDataStream();
            // 81 bytes: LotHousePrice is at 41, and 45 + 36 = 81, so the GUID's 36-character text
            // ends the stream.
            Assert.Equal(81, tStream.Length);
            Assert.Equal(0x01020304, BitConverter.ToInt32(tStream, 41));
            // The GUID travels as its 36-character text in UTF-8, not as 16 raw bytes.
            Assert.Equal(tLot.TransmissionId.ToString(), Encoding.UTF8.GetString(tStream, 45, 36));

            tStream = new ChannelLootObjectsResponse { IsLootable = true, TransmissionId = Guid.NewGuid() }.GetDataStream();
            // IsLootable is a single bool byte at offset 28.
            Assert.True(BitConverter.ToBoolean(tStream, 28));

            // Merchant and NPC positions are floats at 12 and 16.
            foreach (byte[] tFloats in new[]
            {
                new ChannelMerchantResponse { MerchantX = 1.5f, MerchantY = -2.25f }.GetDataStream(),
                new ChannelNpcResponse { NpcX = 1.5f, NpcY = -2.25f }.GetDataStream()
            })
            {
                Assert.Equal(1.5f, BitConverter.ToSingle(tFloats, 12));
                Assert.Equal(-2.25f, BitConverter.ToSingle(tFloats, 16));
            }
        }

        [Fact]
        public void ChannelStatePayloadIsCutTo1008Bytes()
        {
            byte[] tPayload = Bytes(1100);
            byte[] tStream = new ChannelStateResponse { ChannelId = 3, SubDataStream = tPayload }.GetDataStream();
            // A 16-byte header plus the payload cut to 1008 bytes; the other 92 of the 1100 are
            // dropped.
            Assert.Equal(16 + 1008, tStream.Length);
            Assert.Equal(tPayload[..1008], tStream[16..]);

            ChannelStateResponse tParsed = new ChannelStateResponse();
            // Parsing a stream that carries all 1100 payload bytes still keeps only the first
            // 1008.
            tParsed.ParseDataStream(tStream[..16].Concat(tPayload).ToArray());
            Assert.Equal(1008, tParsed.SubDataStream.Length);
            Assert.Equal(tPayload[..1008], tParsed.SubDataStream);
        }

        /// <summary>
        /// Byte i holds i * 7 wrapped to 0..255, so i = 37 gives 259, stored as 3; neighbouring
        /// bytes always differ by 7 modulo 256, so a shifted slice fails.
        /// </summary>
        private static byte[] Bytes(int length) => Enumerable.Range(1, length).Select(i => (byte) (i * 7)).ToArray();
    }
}

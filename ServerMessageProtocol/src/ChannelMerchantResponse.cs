/*
 * Reply with type id 143 carrying one merchant entry: a count, the merchant id, float X and Y, a
 * channel id, a view direction, a default buy price percent and a Currency value. Every field
 * takes four bytes, so the stream has nine four-byte slots, 36 bytes in all, with the type id in
 * the first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;
using Server.MessageProtocol.Data;

namespace Server.MessageProtocol
{
    public class ChannelMerchantResponse : IMessage
    {
        public const int TypeId = 143;

        public int MerchantCount;

        public int MerchantId;
        public float MerchantX;
        public float MerchantY;
        public int ChannelId;
        public int ViewDirection;
        public int DefaultBuyPricePercent;
        public Currency Currency;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(MerchantCount));
            tBuffer.AddRange(BitConverter.GetBytes(MerchantId));
            // Floats are written in their four-byte single-precision form and read back with
            // ToSingle, so positions keep their fractional parts.
            tBuffer.AddRange(BitConverter.GetBytes(MerchantX));
            tBuffer.AddRange(BitConverter.GetBytes(MerchantY));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));
            tBuffer.AddRange(BitConverter.GetBytes(ViewDirection));
            tBuffer.AddRange(BitConverter.GetBytes(DefaultBuyPricePercent));
            // Currency is sent as its underlying int. Parsing casts whatever int arrives back to
            // Currency, whether or not that value names a defined member.
            tBuffer.AddRange(BitConverter.GetBytes((int) Currency));
            
            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            MerchantCount = BitConverter.ToInt32(dataStream, 4);
            MerchantId = BitConverter.ToInt32(dataStream, 8);
            MerchantX = BitConverter.ToSingle(dataStream, 12);
            MerchantY = BitConverter.ToSingle(dataStream, 16);
            ChannelId = BitConverter.ToInt32(dataStream, 20);
            ViewDirection = BitConverter.ToInt32(dataStream, 24);
            DefaultBuyPricePercent = BitConverter.ToInt32(dataStream, 28);
            Currency = (Currency) BitConverter.ToInt32(dataStream, 32);
        }
    }
}

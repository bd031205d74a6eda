/*
 * Wire format of every EZNetwork data message: three packed unsigned integers for protocol,
 * command and connection id, then the payload bytes with a length prefix. Serialize and
 * Deserialize must keep the same field order.
 */
using UnityEngine;
using UnityEngine.Networking;
using EasyNetwork.Constants;

namespace EasyNetwork
{
    public class EZNetworkMessage:MessageBase
    {
        /// <summary>
        /// A message is broadcast unless a protocol is set.
        /// </summary>
        public uint protocol = EZProtocols.BROADCAST_ALL;

        public uint command;
        public uint connectionId;

        private byte[] _data;

        public EZNetworkMessage() { }

        public byte[] Data
        {
            get
            {
                return _data;
            }
            // The setter is internal, so only library code replaces the payload, as EZConnection
            // does when reassembling.
            internal set
            {
                _data = value;
            }
        }

        public EZNetworkMessage Clone()
        {
            // The copy shares the same byte array as the original.
            return new EZNetworkMessage
            {
                Data = _data,
                protocol = protocol,
                command = command,
                connectionId = connectionId
            };
        }
        public override void Deserialize(NetworkReader reader)
        {
            protocol = reader.ReadPackedUInt32();
            command = reader.ReadPackedUInt32();
            connectionId = reader.ReadPackedUInt32();
            Data = reader.ReadBytesAndSize();
        }
        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32(protocol);
            writer.WritePackedUInt32(command);
            writer.WritePackedUInt32(connectionId);
            // WriteBytesFull writes the length before the bytes, which is what ReadBytesAndSize in
            // Deserialize expects.
            writer.WriteBytesFull(Data);
        }
    }
}

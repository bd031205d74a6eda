/*
 * Holds the per-peer state: its UNET connection, a dictionary of named properties, and a receive
 * buffer that rebuilds payloads sent in several chunks. ProcessNetworkMessage is given each
 * incoming message with its type and returns the full message only when it is complete. A header
 * allocates the buffer, packets fill it, and the executor hands it back. The static property
 * helpers move property dictionaries between EZNetwork.Connections and serialized byte arrays, and
 * changes are announced through EZNetwork.Post.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using EasyNetwork.Utils;
using EasyNetwork.Framework;
using EasyNetwork.Constants;

namespace EasyNetwork
{
    public class EZConnection
    {
        private Dictionary<string, object> _connectionProperties;
        /// <summary>
        /// Reassembly buffer sized by the last header; bufferPacket counts the chunks already
        /// copied, and multiplied by ReceiveBufferSize it gives the offset of the next chunk.
        /// </summary>
        byte[] _buffer;
        int bufferPacket = 0;
        float _downloadPercentage = 0f;

        public EZConnection(NetworkConnection _conn)
        {
            conn = _conn;
            _connectionProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Builds a bare NetworkConnection that carries only the id, for a peer known solely by the
        /// id in a message.
        /// </summary>
        public EZConnection(int connectionId)
        {
            conn = new NetworkConnection();
            conn.connectionId = connectionId;
            _connectionProperties = new Dictionary<string, object>();
        }

        public Dictionary<string, object> ConnectionProperties
        {
            get
            {
                // Returns a copy, so callers cannot change the stored properties through it.
                return new Dictionary<string, object>(_connectionProperties);
            }
        }

        public int connectionId
        {
            get
            {
                return conn.connectionId;
            }
        }

        public NetworkConnection conn { get; private set; }

        public float DownloadPercentage
        {
            get
            {
                return _downloadPercentage;
            }
        }

        public EZNetworkMessage ProcessNetworkMessage(EZNetworkMessage networkMessage, short messageType)
        {
            byte[] networkData = networkMessage.Data;
            // Every chunk before the last is taken to be ReceiveBufferSize bytes long, so chunk n
            // starts at n * ReceiveBufferSize.
            int pos = bufferPacket * EZNetwork.ReceiveBufferSize;
            switch (messageType)
            {
                case EZNetworkListener.MESSAGE_HEADER:
                    // The header's data is the serialized total length; the buffer, counter and
                    // progress are reset, and nothing is passed on yet.
                    _buffer = new byte[retrieveBufferSize(networkData)];
                    bufferPacket = 0;
                    _downloadPercentage = 0f;
                    return null;
                case EZNetworkListener.MESSAGE_PACKET:
                    networkData.CopyTo(_buffer, pos);
                    bufferPacket++;
                    // Example with ReceiveBufferSize 1024 and a 2500-byte total: the first packet
                    // gives 1024/2500, about 0.41, and the second gives 2048/2500, about 0.82. The
                    // 452-byte executor chunk at offset 2048 then brings it to 1.0.
                    _downloadPercentage = (pos + networkData.Length) / (float)_buffer.Length;
                    return null;
                case EZNetworkListener.MESSAGE_EXECUTOR:
                    networkData.CopyTo(_buffer, pos);
                    _downloadPercentage = (pos + networkData.Length) / (float)_buffer.Length;
                    // The whole buffer becomes the message data and an empty buffer is left
                    // behind; bufferPacket is not advanced here and is reset by the next header.
                    networkMessage.Data = _buffer;
                    _buffer = new byte[] { };
                    return networkMessage;
                default:
                    // Plain MESSAGE and any other type fit in a single chunk and pass through
                    // unchanged.
                    return networkMessage;
            }
        }

        private int retrieveBufferSize(byte[] packet)
        {
            // Expects the packet to deserialize to a boxed int; any other type makes the cast
            // throw.
            return (int)IO.ByteArrayToObject(packet);
        }

        #region connection_properties
        public void AddProperty(string name, object obj, bool force = false)
        {
            uint command = EZCommands.PROPERTY_CHANGE;
            // Only types marked serializable are accepted, since the name and value pair is sent
            // through IO.ObjectToByteArray.
            if (obj.GetType().IsSerializable)
            {
                // With force, the value is stored locally at once and sent with the forced
                // command. Without it, the local dictionary is left untouched and the value is
                // only posted.
                if (force)
                {
                    _connectionProperties[name] = obj;
                    command = EZCommands.PROPERTY_CHANGE_FORCED;
                }

                ArrayList keyAndValue = new ArrayList();
                keyAndValue.Add(name);
                keyAndValue.Add(obj);
                EZNetwork.Post(command, IO.ObjectToByteArray(keyAndValue), connectionId);
                
            }
            else
            {
                throw new System.FormatException("Please make sure your object is serializable before adding it as a property.");
            }
        }

        public void SetProperty(string name, object obj)
        {
            AddProperty(name, obj, false);
        }

        public void ForceProperty(string name, object obj)
        {
            AddProperty(name, obj, true);
        }

        public object GetProperty(string name)
        {
            object obj = null;
            if (!_connectionProperties.TryGetValue(name, out obj))
            {
                // A missing name is stored with a null value, so after the first lookup the key
                // appears in ConnectionProperties; the result is null either way.
                _connectionProperties[name] = null;
            }
            return obj;
        }

        public void ApplyProperty(string name, object obj)
        {
            _connectionProperties[name] = obj;
        }

        public static void ApplyPropertyChange(byte[] data, int connectionId)
        {
            // A change for an id that is not in EZNetwork.Connections is dropped without raising
            // an event.
            var conn = EZNetwork.RetrieveConnection(connectionId);
            if (conn != null)
            {
                // The data must be a serialized ArrayList holding the name and then the value, as
                // AddProperty builds it.
                ArrayList keyAndValue = (ArrayList)(IO.ByteArrayToObject(data));
                var key = (string)keyAndValue[0];
                var value = keyAndValue[1];
                conn.ApplyProperty(key, value);
                EZNetwork.myNetwork.FireOnPropertyChangeEvent(connectionId, key, value);
            }
        }

        public static byte[] GetAllProperties()
        {
            Dictionary<int, Dictionary<string, object>> dictHolder = new Dictionary<int, Dictionary<string, object>>();
            foreach(int id in EZNetwork.ConnectionKeys)
            {
                // Holds the live dictionaries rather than copies; they are only read while being
                // serialized.
                dictHolder[id] = EZNetwork.Connections[id]._connectionProperties;
            }
            return IO.ObjectToByteArray(dictHolder);
        }

        public static void SetAllProperties(byte[] data)
        {
            Dictionary<int, Dictionary<string, object>> dictHolder = (Dictionary<int, Dictionary<string, object>>)IO.ByteArrayToObject(data);
            if (dictHolder.Count > 0)
            {
                foreach(int id in dictHolder.Keys)
                {
                    // Each id must already be in EZNetwork.Connections, otherwise the indexer
                    // throws KeyNotFoundException; the received dictionary replaces the old one
                    // whole.
                    EZNetwork.Connections[id]._connectionProperties = dictHolder[id];
                }
            }
        }
        #endregion
    }
}

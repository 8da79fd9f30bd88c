using System;
using System.Collections.Generic;
using Ixmebex.A5Wrapper;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Ixmebex.ThreadSafe_Libraries;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides an interface to Lodestar binary commands and port
    /// configurations to send/receive binary data from companion
    /// subsea units using Lodestar port configurations.
    /// </summary>
    public class PassThroughBin_Parser
    {
        /// <summary>
        /// Contains the information regarding the Pass Through fields of the binary pack.
        /// Each Tuple consists of the field offset, second is the to byte size of the data type
        /// and the third is the datatype itself.
        /// </summary>
        private static readonly Tuple<Int32, Int32, string>[] s_pack = new List<Tuple<Int32, Int32, string>>
        {
            new Tuple<Int32, Int32, string>(0, 2, "uint16"),    // Port ID 1
            new Tuple<Int32, Int32, string> (2, 2, "uint16"),   // Port ID 2
            new Tuple<Int32, Int32, string> (4, Int32.MaxValue, "Byte[]"), // Payload
        }.ToArray();


        /// <summary>
        /// Decodes the binary data in TelegramWrapper object into a physical values
        /// that is stored in TelegramParser object
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="tp"></param>
        /// <returns></returns>
        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            // The whole message body is read from this buffer; the layout in s_pack gives two
            // 16-bit port IDs followed by the payload.
            Byte[] data = tw.m_data;
            Boolean success = true;

            try
            {
                for (int idx = 0; idx < s_pack.Length; idx++)
                {
                    Tuple<int, int, string> field = s_pack[idx];
                    List<Byte> fieldData;
                    // Int32.MaxValue marks the open-ended payload field, which takes every byte
                    // from its offset to the end of the buffer.
                    if (field.Item2 == int.MaxValue)
                    {
                        // A buffer shorter than 4 bytes gives a negative length here; that case
                        // ends in either a null result or an exception, and both make the decode
                        // fail.
                        fieldData = UtilFunctions.ByteArrayToList(data, field.Item1, data.Length - field.Item1);
                    }
                    else
                    {
                        fieldData = UtilFunctions.ByteArrayToList(data, field.Item1, field.Item2);
                    }
                    // A null slice stops the loop at once, so later fields keep whatever values
                    // they held before this call.
                    if (fieldData != null)
                    {
                        // ParamList is indexed by the position in s_pack, so tp must list its
                        // parameters in the same order as the fields above.
                        tp.ParamList[idx].m_sValue = UtilFunctions.DecodeHelper(fieldData, field.Item3);
                        tp.ParamList[idx].m_byValue = fieldData;
                        tp.ParamList[idx].m_bSet = true;
                    }
                    else
                    {
                        success = false;
                        break;
                    }
                }
            }
            catch
            {
                // Any exception, such as tp having fewer parameters than s_pack has fields, is
                // reported only as a false return.
                success = false;
            }

            if(success)
            {                                
                // Listeners are matched on the "SourcePort" and "DestinationPort" parameters, so
                // tp must contain parameters under those names.
                FireDataToListeners(new PassThroughMessagedParsedData(tp, tw, tp.U16GetParam("SourcePort"), tp.U16GetParam("DestinationPort")));
            }

            return success;
        }

        /// <summary>
        /// Lodestar message listeners. This dictionary is used
        /// to protect concurrent access of the message listeners. 
        /// </summary>
        
        internal static ConcurrentCollection<PassThroughMessageListeners> m_masterLodestarMessageListeners 
            = new ConcurrentCollection<PassThroughMessageListeners>();


        /// <summary>
        /// Registers a queue for one source/destination port pair. A null queue is ignored, and a
        /// queue already registered for the pair is not added a second time.
        /// </summary>
        public static void AddDataListener(BlockingCollection<PassThroughMessagedParsedData> listener, UInt16 nSourcePort, UInt16 nDestinationPort)
        {
            if(listener == null)
            {
                return;
            }

            try
            {
                // A find followed by an add is not atomic, so two concurrent first registrations
                // for the same pair can create two entries. Only the first of them is ever found.
                PassThroughMessageListeners listenerObj = FindListener(nSourcePort, nDestinationPort);

                if (listenerObj == null)
                {
                    m_masterLodestarMessageListeners.Add(
                        new PassThroughMessageListeners(nSourcePort, nDestinationPort, listener));
                }
                else
                {
                    if (listenerObj.ReceiveQueueHandlers.Contains(listener) == false)
                    {
                        listenerObj.ReceiveQueueHandlers.Add(listener);                        
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the first entry whose source and destination both match, or null when there is
        /// none. The ports are widened from UInt16 to UInt32.
        /// </summary>
        internal static PassThroughMessageListeners FindListener(UInt32 nSourceId, UInt32 nDestinationPort)
        {
            PassThroughMessageListeners found = null;
            foreach (PassThroughMessageListeners message in m_masterLodestarMessageListeners)
            {
                if (message.FilterDestinationId == nDestinationPort && message.FilterSourceId == nSourceId)
                {
                    found = message;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Removes one queue from a port pair. When the pair has no queues left, the whole entry is
        /// dropped.
        /// </summary>
        public static void RemoveDataListener(BlockingCollection<PassThroughMessagedParsedData> listener, 
            UInt16 nSourcePort, UInt16 nDestinationPort)
        {
            if (listener == null)
            {
                return;
            }

            try
            {
                PassThroughMessageListeners listeners = FindListener(nSourcePort, nDestinationPort);

                if (listeners != null)
                {
                    if (listeners.ReceiveQueueHandlers.Contains(listener) == true)
                    {
                        listeners.ReceiveQueueHandlers.Remove(listener);
                    }
                    // The emptiness check runs even if this queue was never registered, so an
                    // entry that is already empty is also cleaned up here.
                    if (listeners.ReceiveQueueHandlers.IsEmpty == true)
                    {
                        m_masterLodestarMessageListeners.Remove(listeners);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only queues registered for this exact port pair receive the message. With no match, the
        /// message is dropped.
        /// </summary>
        private static void FireDataToListeners(PassThroughMessagedParsedData lodestarParserData)
        {
            PassThroughMessageListeners listener = FindListener(lodestarParserData.SourcePort, lodestarParserData.DestinationPort);

            if (listener != null)
            {
                // The handlers are copied to an array so that queues added or removed during
                // delivery do not disturb the iteration.
                Parallel.ForEach(listener.ReceiveQueueHandlers.ToArray(), publish =>
                {
                    // BlockingCollection.Add blocks while a bounded queue is full and throws once
                    // the queue is marked complete. Such an exception escapes to the Decode caller
                    // as an AggregateException.
                    publish.Key.Add(lodestarParserData);                    
                });
            }
        }
    }

    /// <summary>
    /// One entry per source/destination port pair, holding every queue subscribed to that pair.
    /// </summary>
    internal class PassThroughMessageListeners
    {
        internal uint FilterSourceId { get; }
        internal uint FilterDestinationId { get; }

        /// <summary>
        /// Queue used by an upper layer, such as the GlobalAPI, to receive
        /// parsed Lodestar telegrams.
        /// </summary>
        
        internal ConcurrentCollection<BlockingCollection<PassThroughMessagedParsedData>> ReceiveQueueHandlers { get; }

        /// <summary>
        /// Constructor for the LodestarParser object
        /// </summary>
        /// <param name="nSourceId"> Lodestar Source ID to filter with. Only messages 
        /// with matching destiation ID will be validated. </param>
        /// <param name="nDestinationId"> Lodestar Destination ID for this LS Service.
        /// Only messages with matching destination ID will be validated. </param>
        /// <param name="receiveLodestarMsgQueue"> Blocking collection queue object
        /// for parsed Lodestar messages to be posted to. </param>
        
        internal PassThroughMessageListeners(UInt32 nSourceId, UInt32 nDestinationId, BlockingCollection<PassThroughMessagedParsedData> receiveLodestarMsgQueue)
        {
            ReceiveQueueHandlers = new ConcurrentCollection<BlockingCollection<PassThroughMessagedParsedData>>();

            FilterSourceId = nSourceId;
            FilterDestinationId = nDestinationId;

            // The first queue is added at construction, so a new entry is never empty.
            ReceiveQueueHandlers.Add(receiveLodestarMsgQueue);
        }
    }
}

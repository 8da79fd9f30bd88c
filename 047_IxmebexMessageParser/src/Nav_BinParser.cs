/*
 * Decodes a fixed 46-byte binary navigation record into the string values of a caller's
 * TelegramParser, then notifies subscribers. Decode cuts the payload at fixed offsets and turns
 * each slice into text through UtilFunctions.DecodeHelper. It writes each result into ParamList by
 * index, marks every entry set, and stamps a running message number when the parser implements
 * IProcessNavMessage. The event and the counter are static, so every instance shares them and a
 * subscriber hears about records decoded by any instance.
 */
namespace Ixmebex.MessageParser
{
	public class Nav_BinParser
	{
		#region Member Variables

		/// <summary>
		/// Shared across instances and post-incremented, so the first decoded record is numbered 0,
		/// the next 1.
		/// </summary>
		static long s_messageCounter;

		#endregion
		#region Public Access Methods

		public bool Decode(ref A5Wrapper.TelegramWrapper tw, ref TelegramParser tp)
		{
			var data = tw.m_data;
			bool success;
			try
			{
				// Layout is one 6-byte field, three 4-byte fields, then fourteen 2-byte fields: 6
				// + 12 + 28 = 46 bytes. Any other length fails without touching ParamList.
				if (data.Length == 46)
				{
					// Indices are positional, so tp.ParamList must hold at least 18 entries in
					// this order. Otherwise the index throws, the catch returns false, and entries
					// already written keep their new values.
					tp.ParamList[0].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 0, 6), "uint48", 1, false);
					tp.ParamList[1].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 6, 4), "int32", 1, false);
					tp.ParamList[2].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 10, 4), "int32", 1, false);
					tp.ParamList[3].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 14, 4), "int32", 1, false);
					tp.ParamList[4].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 18, 2), "uint16", 1.0, false);
					tp.ParamList[5].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 20, 2), "int16", 1, false);
					tp.ParamList[6].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 22, 2), "int16", 1, false);
					tp.ParamList[7].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 24, 2), "uint16", 1.0, false);
					tp.ParamList[8].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 26, 2), "int16", 1, false);
					tp.ParamList[9].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 28, 2), "int16", 1, false);
					tp.ParamList[10].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 30, 2), "int16", 1, false);
					tp.ParamList[11].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 32, 2), "int16", 1, false);
					tp.ParamList[12].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 34, 2), "int16", 1, false);
					tp.ParamList[13].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 36, 2), "int16", 1, false);
					tp.ParamList[14].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 38, 2), "int16", 1, false);
					tp.ParamList[15].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 40, 2), "int16", 1, false);
					tp.ParamList[16].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 42, 2), "int16", 1, false);
					tp.ParamList[17].m_sValue = UtilFunctions.DecodeHelper(UtilFunctions.ByteArrayToList(data, 44, 2), "int16", 1, false);
					success = true;
					UtilFunctions.SetAllTrue(tp);
					if (tp is IProcessNavMessage)
						(tp as IProcessNavMessage).MessageCounter = s_messageCounter++;					
				}
				else
					success = false;
			}
			catch
			{
				success = false;
			}
			// The event fires outside the try, so an exception thrown by a subscriber reaches the
			// caller of Decode.
			if (success)
				FireDecodeEventHandler(tp, tw);
			return success;
		}

		#endregion

		#region Event Function Section

		static event MessageParserDecodedDelegate DecodeEventHandler;

		public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
		{
			DecodeEventHandler += ev;
		}

		public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
		{
			if (DecodeEventHandler != null)
				DecodeEventHandler -= ev;
		}

		protected void FireDecodeEventHandler(TelegramParser tp, A5Wrapper.TelegramWrapper tw)
		{
            DecodeEventHandler?.Invoke(tp, tw);
        }

		#endregion
	}
}

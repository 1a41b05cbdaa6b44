/*
 * Holds two string key constants for saved data: the last loaded game and the player data list.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

namespace GARRETRA
{
	public class SerializationDataDictionary
	{
		public const string LastLoadedGame = "last_loaded_game";
		public const string PlayerDataList = "player_data_list";
	}
}

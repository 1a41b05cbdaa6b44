// Stand-in for the game's PHP server: its content catalogue, read from catalogue.json (seasons, arcs with their
// episodes, characters, comics, commons, mini-games, the mini-game quiz, trivia, Islamic encyclopedia, good-deed
// cards, rooms, shop items and packs, leaderboard periods, rule and rewards, and the news banner).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace GameServer
{
    internal class Catalogue
    {
        public readonly JSONObject Root;

        private Catalogue(JSONObject root)
        {
            Root = root;
        }

        public static Catalogue Load(string path)
        {
            string text;
            if (!string.IsNullOrEmpty(path))
            {
                text = File.ReadAllText(path);
            }
            else
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("catalogue.json"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
            }
            JSONObject root = new JSONObject(text);
            if (root.type != JSONObject.Type.OBJECT) throw new InvalidDataException("catalogue is not a JSON object");
            return new Catalogue(root);
        }

        public List<JSONObject> List(string name)
        {
            JSONObject list = Root.GetField(name);
            return list == null ? new List<JSONObject>() : list.list;
        }

        /// <summary>The entry of a list whose _id or client_id is the given id, else null.</summary>
        public JSONObject Find(string name, string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            foreach (JSONObject entry in List(name))
            {
                if (J.Str(entry, "_id") == id || J.Str(entry, "client_id") == id) return entry;
            }
            return null;
        }

        /// <summary>The server id (_id) of the entry of a list named by either of its ids, else the id itself.</summary>
        public string ServerId(string name, string id)
        {
            JSONObject entry = Find(name, id);
            return entry == null ? id : J.Str(entry, "_id");
        }

        public static JSONObject Episode(JSONObject arc, string id)
        {
            foreach (JSONObject episode in arc.GetField("episodes").list)
            {
                if (J.Str(episode, "client_id") == id || J.Str(episode, "_id") == id) return episode;
            }
            return null;
        }

        public static List<string> Strings(JSONObject entry, string name)
        {
            List<string> result = new List<string>();
            JSONObject list = entry.GetField(name);
            if (list != null)
            {
                foreach (JSONObject item in list.list) result.Add(item.str);
            }
            return result;
        }

        public static bool Flag(JSONObject entry, string name)
        {
            JSONObject value = entry.GetField(name);
            return value != null && value.b;
        }
    }
}

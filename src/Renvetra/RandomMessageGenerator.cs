/*
 * Next builds a random phrase from the Words list. If a ChatList is on the same GameObject, Start
 * also feeds it a new chat entry every one to five seconds for as long as the component lives.
 * ClientTester reads Next to produce its spam messages.
 */
using Renvetra.Database.Model;
using Renvetra.UI;
using System.Collections;
using System.Text;
using UnityEngine;

namespace Renvetra
{
    public class RandomMessageGenerator : MonoBehaviour
    {
        /// <summary>
        /// Public so the inspector can replace the list. Next needs at least one entry: with an
        /// empty array, Random.Range(0, 0) returns 0 and the index throws.
        /// </summary>
        public string[] Words = { "lorem", "ipsum", "dolor", "sit", "amet", "consectetur", "adipiscing", "elit", "pellentesque", "nisl",
                                              "tortor", "molestie", "ut", "fermentum", "id", "efficitur", "in", "eros", "aliquam", "sodales",
                                              "diam", "et", "sem", "condimentum", "hendrerit", "quisque", "eget", "justo", "tellus", "gravida",
                                              "dignissim", "nec", "eu", "erat", "nullam", "vitae", "maximus", "ex", "habitant", "morbi", "tristique",
                                              "senectus", "netus", "malesuada", "fames", "ac", "turpis", "egestas", "fringilla", "a", "felis",
                                              "bibendum", "quis", "velit", "tempus", "dapibus", "lacinia", "risus", "at", "orci", "finibus", "feugiat",
                                              "cras", "placerat", "euismod", "purus", "enim", "massa", "auctor", "duis", "semper", "sapien", "ultrices",
                                              "mollis", "sed", "nunc", "pulvinar", "varius", "fusce", "integer", "sollicitudin", "mattis", "etiam",
                                              "lectus", "laoreet", "aliquet", "nulla", "ante", "suspendisse", "ultricies", "iaculis", "metus", "elementum",
                                              "vel", "neque", "sagittis", "nam", "pretium", "commodo", "luctus", "phasellus", "est", "faucibus", "arcu",
                                              "nisi", "ligula", "rutrum", "ullamcorper", "leo", "vehicula", "non", "curabitur", "libero", "congue", "augue",
                                              "viverra", "lacus", "donec", "lobortis", "magna", "volutpat", "proin", "odio", "facilisis", "maecenas",
                                              "interdum", "urna", "tincidunt", "suscipit", "vivamus", "porttitor", "tempor", "eleifend", "scelerisque", "mi",
                                              "porta", "rhoncus", "vulputate", "facilisi", "posuere", "mauris", "vestibulum", "dui", "cursus", "dictum", "praesent",
                                              "aenean", "convallis", "blandit", "quam", "ornare" };

        /// <summary>
        /// Builds a fresh phrase on every read; nothing is cached between calls.
        /// </summary>
        public string Next
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The integer maximum is exclusive, giving 1 to 9 words. Words may repeat. For
                // example, wCount 3 could give "sit amet sit " with a trailing space.
                int wCount = Random.Range(1, 10);
                for (int j = 0; j < wCount; j++)
                {
                    sb.AppendFormat("{0} ", Words[Random.Range(0, Words.Length)]);
                }
                return sb.ToString();
            }
        }

        private IEnumerator Start()
        {
            // Without a ChatList on this object, GetComponent returns null and the coroutine ends
            // at once, so Next still works as a plain generator.
            ChatList chatList = GetComponent<ChatList>();
            Debug.Log(chatList);
            
            if(chatList == null) yield break;

            // Ends only when Unity stops the coroutine, for example when this component or its
            // GameObject is destroyed or deactivated.
            while(true)
            {
                // Integer Random.Range(0, 1) always returns 0, so every generated entry carries
                // user id 0.
                chatList.Insert(new Chat((byte)Random.Range(0,1), Next));

                // The float overload includes both ends, so the wait is anywhere from 1 to 5
                // seconds.
                yield return new WaitForSeconds(Random.Range(1f,5f));
            }
        }
    }
}

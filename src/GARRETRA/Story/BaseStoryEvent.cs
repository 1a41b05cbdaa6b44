/*
 * Base for story steps, each exposing its work as an IEnumerator from ExecuteEvent.
 */
using UnityEngine;
using System.Collections;

namespace GARRETRA.Story
{
    public abstract class BaseStoryEvent : MonoBehaviour
    {
        public abstract IEnumerator ExecuteEvent();
    }
}
